/*
 * Holds every user-visible text as public string fields and auto-properties on small per-area
 * classes, reached through the public static fields of Locale. The reflection walkers start from
 * the private Locale instance, step through those static fields into each area object, and visit
 * every string field and string property in it. ApplyDefaultStrings overwrites each visited string
 * with a numbered placeholder, and CheckDefaultStrings walks the same members testing each for
 * that placeholder prefix. The area objects are static, so changes made by the walkers are seen by
 * every later reader of Locale.X.Y.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace EnipTest {
    public class Locale {
        /// <summary>
        /// Serves only as the starting object for reflection. Locale has no instance fields, so the
        /// walkers reach the area objects through its public static fields, which Type.GetFields()
        /// without binding flags returns along with public instance fields. This field is private,
        /// so it is not returned and the walk never loops back onto it.
        /// </summary>
        private static readonly Locale instance = new Locale();

        /// <summary>
        /// Collects dotted member paths rather than values. Each string member of obj is added as
        /// root + "." + name, and every other returned field is descended into with its name
        /// appended to root. Example: with root "Locale" on the Locale instance, the Brand field
        /// leads to a nested call with root "Locale.Brand", which adds "Locale.Brand.ProgrammName"
        /// and the other names of LocaleBrand. The list is only appended to, so the caller supplies
        /// the starting list.
        /// </summary>
        private static void GetName(List<string> result, string root, object obj) {
            Type type = obj.GetType();

            // Only string-typed properties count. Auto-properties such as LocaleConfig.Cancel are
            // found here, while their private backing fields are not returned by GetFields, so
            // each property is visited once.
            foreach (PropertyInfo p in type.GetProperties()) {
                if (p.PropertyType == typeof(string))
                    result.Add(root + "." + p.Name);
            }

            foreach (FieldInfo f in type.GetFields()) {
                // Fields are matched by full type name and properties by typeof(string); both
                // select the same type. The else branch tests ReflectedType, the class being
                // walked, and GetFields() returns public fields only, so for the classes here
                // every non-string field is descended into. Its value is read with GetValue, which
                // ignores obj for Locale's static fields.
                if (f.FieldType.FullName == "System.String")
                    result.Add(root + "." + f.Name);
                else if (f.ReflectedType.IsClass && f.IsPublic) {
                    GetName(result, root + "." + f.Name, f.GetValue(obj));
                }
            }
        }

        /// <summary>
        /// Same traversal as GetName, but it writes instead of collecting. Each string property and
        /// field receives "DEFAULT_STRING_" followed by a counter passed by ref, so numbering
        /// continues across nested objects. Example: if the first visited string becomes
        /// DEFAULT_STRING_0, the next one, in the same object or a deeper one, becomes
        /// DEFAULT_STRING_1. Within one object, properties are numbered before fields.
        /// </summary>
        private static void ApplyString(ref int index, string root, object obj) {
            Type type = obj.GetType();

            foreach (PropertyInfo p in type.GetProperties()) {
                if (p.PropertyType == typeof(string))
                    p.SetValue(obj, String.Format("DEFAULT_STRING_{0}", index++), null);
            }

            foreach (FieldInfo f in type.GetFields()) {
                if (f.FieldType.FullName == "System.String")
                    f.SetValue(obj, String.Format("DEFAULT_STRING_{0}", index++));
                else if (f.ReflectedType.IsClass && f.IsPublic) {
                    // The field's current value becomes the next obj, so it must be non-null:
                    // GetType is called on it first.
                    ApplyString(ref index, root + "." + f.Name, f.GetValue(obj));
                }
            }
        }

        /// <summary>
        /// Numbering starts at 0 on each call, so repeated calls give the same placeholders as long
        /// as member order is unchanged. The built-in texts of every area object are replaced, and
        /// nothing in this class restores them.
        /// </summary>
        public static void ApplyDefaultStrings() {
            int index = 0;
            ApplyString(ref index, "Locale", instance);
        }

        /// <summary>
        /// Visits members in the same order as ApplyString and reads each string, testing whether
        /// it starts with the placeholder prefix. ToString is called on each value read, so every
        /// visited string must be non-null when this runs.
        /// </summary>
        private static void CheckString(ref int index, string root, object obj) {
            Type type = obj.GetType();

            foreach (PropertyInfo p in type.GetProperties()) {
                if (p.PropertyType == typeof(string)) {
                    if (p.GetValue(obj, null).ToString().StartsWith("DEFAULT_STRING")) {
                    }
                }
            }

            foreach (FieldInfo f in type.GetFields()) {
                if (f.FieldType.FullName == "System.String") {
                    if (f.GetValue(obj).ToString().StartsWith("DEFAULT_STRING")) {
                    }
                }
                else if (f.ReflectedType.IsClass && f.IsPublic) {
                    CheckString(ref index, root + "." + f.Name, f.GetValue(obj));
                }
            }
        }

        /// <summary>
        /// The counter starts at 0, as in ApplyDefaultStrings, so both walks begin from the same
        /// state.
        /// </summary>
        public static void CheckDefaultStrings() {
            int index = 0;
            CheckString(ref index, "Locale", instance);
        }

        /// <summary>
        /// Uses the current thread's culture, not its UI culture. A two-letter code of "ru" gives
        /// the Russian language name; every other culture gives "English". The Russian result
        /// equals the default of LocaleConfig.LanguageRU, so the two match while that field is
        /// unchanged.
        /// </summary>
        public static string GetDefaultLanguage() {
            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == "ru")
                return "Русский";
            else
                return "English";
        }

        /// <summary>
        /// Each area object is created once during Locale's static initialization and shared
        /// program-wide. These fields are public and not readonly, so a whole area object can be
        /// replaced, and the walkers then visit the replacement.
        /// </summary>
        public static LocaleBrand Brand = new LocaleBrand();
        public static LocaleConfig Config = new LocaleConfig();
        public static LocaleMainForm MainForm = new LocaleMainForm();
        public static LocaleMetersTable MetersTable = new LocaleMetersTable();
        public static LocaleGraph Graph = new LocaleGraph();
        public static LocaleDIOTable DIOTable = new LocaleDIOTable();
        public static LocaleLogs Logs = new LocaleLogs();
        public static LocaleDiagnostic Diag = new LocaleDiagnostic();
        public static LocaleErrors Errors = new LocaleErrors();
        public static LocaleDevice Device = new LocaleDevice();
        public static LocaleIO IO = new LocaleIO();
        public static LocaleUnits Units = new LocaleUnits();
    }

    /// <summary>
    /// Program title and display names of the device variants. All are plain fields, so the walkers
    /// reach them through GetFields.
    /// </summary>
    public class LocaleBrand {
        public string ProgrammName = "Enip Test";

        public string DeviceShortName = "ЭНИП-2";
        public string DeviceName2M = "ЭНИП-2 (V2)";
        public string DeviceNameKP = "ЭНИП-2 КП";
        public string DeviceName2Eth = "ЭНИП-2 (V2) 2-Ethernet";
        public string DeviceNameSFP = "ЭНИП-2 (V2) SFP";
        public string DeviceNamePanel = "ЭНИП-2 (V2) Панель";
        public string DeviceNameEnmv = "ЭНМВ";
    }
    /// <summary>
    /// Settings dialog texts: the header, language choice, password label and restart note. It also
    /// holds the connection group with interface, network, port, speed, parity and address labels,
    /// the two extra-timeout labels, and messages for a failed save and for finding no active
    /// network connection.
    /// </summary>
    public class LocaleConfig {
        public string FormHeader = "Настройки";

        public string LanguageRU = "Русский";

        public string RequiresRestart = "(требуется перезапуск)";

        /// <summary>
        /// Auto-properties with initializers get their defaults at construction like the fields;
        /// ApplyString replaces them through the setter.
        /// </summary>
        public string Cancel { get; set; } = "Отмена";
        public string LbLanguage { get; set; } = "Язык / Language";
        public string LbPass { get; set; } = "Пароль для сервисных команд";

        public string GbConnection { get; set; } = "Соединение";
        public string LbInterface { get; set; } = "Интерфейс";
        public string RbCOM { get; set; } = "COM-порт";
        public string LbSearchDevices { get; set; } = "Искать устройства в локальной сети";
        public string LbNetworkInterface { get; set; } = "Сетевое подключение";
        public string LbNetworkConnectionType { get; set; } = "Тип подключения";
        public string LbCOMName { get; set; } = "Порт";
        public string LbCOMSpeed { get; set; } = "Скорость";
        public string LbCOMParity { get; set; } = "Четность";
        public string LbAddress { get; set; } = "Адрес";
        /// <summary>
        /// These labels name extra receive and Modbus timeouts in milliseconds. ComTransport adds
        /// Config.addTimeout and Config.modbusTimeout, in the same unit, on top of its computed
        /// timeouts.
        /// </summary>
        public string LbRxTimeout { get; set; } = "Дополнительный таймаут приема, мс";
        public string LbModbusTimeout { get; set; } = "Дополнительный таймаут modbus, мс";

        public string SaveFiled = "Не удалось сохранить настройки";
        public string NoActiveNetworkInterfaces = "Не обнаружено активных сетевых подключений";
    }
    /// <summary>
    /// Main window texts: connection status lines, start and stop buttons, and tab captions. It
    /// also holds the output command controls and their results, service buttons with their result
    /// messages, serial number, MAC and calibration groups, analog output controls, device constant
    /// labels with option lists, and energy table headers.
    /// </summary>
    public class LocaleMainForm {
        public string StatusConnected = "Статус: устройство подключено";
        public string StatusDisconnected = "Статус: устройство отключено";

        public string BtStartText { get; set; } = "Старт";
        public string BtStopText { get; set; } = "Стоп";
        public string TabMeasurements { get; set; } = "Измерения";
        public string TabEnergy { get; set; } = "Энергия";
        public string TabDIO { get; set; } = "Дискреты";
        public string TabGraph { get; set; } = "Графики";
        public string TabCommands { get; set; } = "Команды";
        public string TabLogs { get; set; } = "Журналы";
        public string TabDiagnostic { get; set; } = "Диагностика";
        public string TabInfo { get; set; } = "Описание";
        public string TabService { get; set; } = "Сервис";

        /// <summary>
        /// Short column labels for discrete outputs, discrete inputs and analog outputs.
        /// </summary>
        public string DO = "ТУ";
        public string DI = "ТC";

        public string AO = "AO";

        public string LbDIONr { get; set; } = "Номер DIO";
        public string LbTimeTU { get; set; } = "Время удержания, с";

        public string RbSetTU { get; set; } = "Замкнуть";
        public string RbResetTU { get; set; } = "Разомкнуть";

        public string TuDone = "Выполнено";

        public string BtTU { get; set; } = "Отправить ТУ";
        public string BtSyncTime { get; set; } = "Синхр. времени";
        public string BtRstEnergy { get; set; } = "Сброс энергии";
        public string BtDevReset { get; set; } = "Перезагрузка";
        public string BtReadDIOLog { get; set; } = "Считать журнал DIO";
        public string BtClearDIOLog { get; set; } = "Очистить журнал DIO";
        public string BtReadEventLog { get; set; } = "Считать журнал событий";
        public string BtExportCSV { get; set; } = "Экспорт CSV";

        public string TimeSyncError = "Синхронизация времени: ошибка";
        public string TimeSyncOK = "Синхронизация времени: выполнена";
        public string UsbComError = "Не удалось переключить устройство в режим USB-COM";
        public string UsbComOK = "Устройство переведено в режим USB-COM";
        public string ConstWriteOK = "Константы записаны";
        public string EnergyResetOK = "Счетчики энергии сброшены";
        public string ResetOK = "Команда перезагрузки отправлена. Устройство перезагружается...";

        public string CoeffDateNotSupport = "не поддерживается";
        public string CoeffDateNotSet = "не установлена";
        public string CoeffWriteOK = "Калибровочные коэффициенты записаны";
        public string LoopCoeffWriteOK = "Калибровочные коэффициенты аналоговых выходов записаны";

        public string MacWriteOK = "MAC-адрес записан";
        public string SnWriteOK = "Серийный номер записан";

        public string GbSerial { get; set; } = "Серийный номер";
        public string GbMAC { get; set; } = "MAC-адрес";

        public string GbCoeffs { get; set; } = "Калибровочные коэффициенты";
        public string GbConsts { get; set; } = "Константы";
        public string BtRead { get; set; } = "Считать";
        public string BtWrite { get; set; } = "Записать";

        public string GbLoop { get; set; } = "Аналоговые выходы";
        public string LbLoopIndex { get; set; } = "Номер выхода";
        public string LbLoopMode { get; set; } = "Режим";
        public string LbLoopsManualSetting { get; set; } = "Ручная установка выходов";
        public string LbLoopValue { get; set; } = "Значение";
        public string BtLoopSet { get; set; } = "Задать";
        public string BtLoopReset { get; set; } = "Сбросить";
        public string CbLoopSetUseCalibration { get; set; } = "Учитывать калибровку";

        public string LbCoeffDate { get; set; } = "Дата изменения:";
        public string LbNomenclature { get; set; } = "Полная кодировка:";
        public string LbNominalU { get; set; } = "Номинальное фазное напряжение, В";
        public string LbNominalI { get; set; } = "Номинальный ток, А";
        public string LbPowerType { get; set; } = "Тип питания";
        public string LbModification { get; set; } = "Модификация";
        public string LbDiRating { get; set; } = "Номинальное напряжение ТС";

        /// <summary>
        /// Supply type options, from the AC/DC range down to supply from the measuring circuit.
        /// </summary>
        public string Power220V = "~/= 110 - 220 В";
        public string Power110V = "=110 В";
        public string Power24V  = "=24 В";
        public string Power12V  = "=12 В";
        public string PowerMeasureCircuit = "От измерит. цепи";

        /// <summary>
        /// Hardware modification descriptions; each pairs a code with its RS-485 port count and any
        /// Ethernet, SFP or input/output extras.
        /// </summary>
        public string ModificationA1E0 = "A1E0 (1 порт RS-485)";
        public string ModificationMicro = "A1E0-51 (1 порт RS-485 + ТУ/ТС, 1 ток)";
        public string ModificationA2E0Nodi = "A2E0-01 (2 порта RS-485)";
        public string ModificationA2E0 = "A2E0 (2 порта RS-485 + ТУ/ТС)";
        public string ModificationA3E4 = "A3E4 (3 порта RS-485 + Ethernet + ТУ/ТС)";
        public string ModificationA2E4x2 = "A2E4x2 (2 порта RS-485 + 2 Ethernet + ТУ/ТС)";
        public string ModificationA2E4x2FX = "A2E4x2FX (2 порта RS-485 + 2 Ethernet-FX + ТУ/ТС)";
        public string ModificationA2SFP = "A2SFP (2 порта RS-485 + SFP + ТУ/ТС)";
        public string ModificationA2E0Base = "A2E0 (2 порта RS-485 - КП базовый)";
        public string ModificationA2E0Min = "A2E0 (2 порта RS-485 - КП минимальный)";

        /// <summary>
        /// Energy table period headers: 30 minutes, one day, one month, and the current value.
        /// </summary>
        public string EnergyHead30Min = "30 минут";
        public string EnergyHead1Day = "1 день";
        public string EnergyHead1Month = "1 месяц";
        public string EnergyHeadNow = "Текущая";

        public string EnergyHeadWPp = "WP+, Вт\u22C5ч";
        public string EnergyHeadWPm = "WP-, Вт\u22C5ч";
        public string EnergyHeadWQp = "WQ+, Вар\u22C5ч";
        public string EnergyHeadWQm = "WQ-, Вар\u22C5ч";
        public string EnergyHeadTimeUTC = "Время UTC";
        public string EnergyHeadTimeLocal = "Время местное";
    }
    /// <summary>
    /// Graph tab texts: names of the graph kinds (ADC samples, network usage, vector diagram), a
    /// save confirmation, the export, clear, load and save buttons, and the display option labels.
    /// </summary>
    public class LocaleGraph {
        public string ADCSamples = "Выборки АЦП";
        public string NetUsage = "Использование сети";
        public string VectorDiagram = "Векторная диаграмма";

        public string GraphSaveOK = "Данные сохранены в файл";

        public string BtExport { get; set; } = "Экспорт";
        public string BtClearGraph { get; set; } = "Очистить";
        public string BtLoadGraph { get; set; } = "Загрузить";
        public string BtSaveGraph { get; set; } = "Сохранить";

        public string LbGraphType { get; set; } = "Вид графика:";
        public string CbShowLegend { get; set; } = "Отображать легенду";
        public string CbFilterConst { get; set; } = "Фильтр постоянной составляющей";
        public string CbVectorsRotation { get; set; } = "Вращение векторов";
        public string LbUpdateTime { get; set; } = "Период обновления, мс";
    }
    /// <summary>
    /// Measurement table headers and short labels. They cover sent, received and error counters
    /// with average speed, phase, average or sum, units, two coefficient abbreviations, time stamp
    /// and shift, and the external devices heading.
    /// </summary>
    public class LocaleMetersTable {
        public string HeadTx = "отправлено";
        public string HeadRx = "принято";
        public string HeadErrors = "ошибок передачи";
        public string HeadSpeed = "средняя скорость";

        public string Phase = "Фаза";

        public string Average = "Сред./Сумм.";
        public string Units = "Ед.Изм.";

        public string Avg = "ср.";
        public string Summ = "сум.";
        public string Ku = "Кнес.";
        public string Kd = "Киск.";

        public string TimeStamp = "Метка времени";
        public string TimeShift = "Сдвиг, мс";

        public string ExtDevices = "Внешние устройства";
    }
    /// <summary>
    /// Column headers of the discrete input/output table: type, state, quality and description.
    /// </summary>
    public class LocaleDIOTable {
        public string HeadType = "Тип";
        public string HeadState = "Состояние";
        public string HeadQuality = "Качество";
        public string HeadDescription = "Описание";
    }
    /// <summary>
    /// Texts for the input log and event log views. They cover empty-log notices, column headers,
    /// one name per event kind with a fallback for unknown events, and the export confirmation.
    /// </summary>
    public class LocaleLogs {
        public string LogDioEmpty = "Журнал ТС пуст";

        public string HeadEvent = "Событие";
        public string HeadDescription = "Описание";
        public string HeadTime = "Метка времени UTC";

        public string HeadState = "Состояние ТС";
        public string HeadFlags = "Флаги ТС";

        public string LogEventsEmpty = "Журнал событий пуст";

        public string EventReset = "Перезагрузка";
        public string EventOn = "Включение";
        public string EventOff = "Выключение";
        public string EventFwUpdate = "Обновление прошивки";
        public string EventSettingsChange = "Изменение настроек";
        public string EventAuthErr = "Ошибка авторизации";
        public string EventAuthBlock = "Блокировка авторизации";
        public string EventUnknown = "Неизвестное событие";
        public string ExportOK = "Экспорт завершен!";
    }
    /// <summary>
    /// Diagnostic view texts. They cover byte and input/output counters, average and maximum
    /// conversion and cycle times, and the ADC error count. They also hold the authorization wait
    /// text, one description per hardware or link fault, and four per-device polling statuses.
    /// </summary>
    public class LocaleDiagnostic {
        public string BytesRx = "байт принято";
        public string BytesTx = "байт отправлено";

        public string TSCount = "Счетчик ТС";
        public string TUCount = "Счетчик ТУ";

        public string TimeConvAv = "Среднее время на преобразования";
        public string TimeConvMax = "Максимальное время на преобразования";

        public string TimeMainAv = "Среднее время цикла";
        public string TimeMainMax = "Максимальное время цикла";

        public string ADCErrCnt = "Ошибок АЦП";

        public string Diagnostic = "Диагностика";
        public string AuthTimeout = "Авторизация возможна через";

        /// <summary>
        /// One text per fault condition; ErrNone is the text for the state with no fault.
        /// </summary>
        public string ErrADC = "Неисправность АЦП/Отсутствие внешнего питания";
        public string ErrEth = "Неисправность микросхемы Ethernet";
        public string ErrRTC = "Неисправность внутренних часов";
        public string ErrBat = "Напряжение батареи меньше 2,5 В";
        public string ErrPass = "Превышено число попыток ввода пароля";
        public string Err2Eth = "Нарушена связь между платами CPU и 2-Ethernet";
        public string ErrSync = "Отсутствует синхронизация времени";
        public string ErrExtDev = "Ошибка опроса внешних устройств";
        public string ErrExtTU = "Неисправность внешнего ТУ";
        public string ErrLink1 = "Отсутствует Link Eth1";
        public string ErrLink2 = "Отсутствует Link Eth2";
        public string ErrKSZ = "Ошибка микросхемы KSZ8873 / KSZ8567";
        public string ErrMAX = "Ошибка микросхемы MAX4287";
        public string ErrNone = "Нет ошибок";

        /// <summary>
        /// Per-device polling results: no answer, CRC error, malformed answer, and ID mismatch.
        /// </summary>
        public string ExtNoAnswer = "не отвечает";
        public string ExtErrCRC = "ошибка CRC";
        public string ExtWrongAnswer = "некорректный ответ";
        public string ExtErrIdMismatch = "не совпадает ID";
    }
    /// <summary>
    /// Error messages grouped by operation. The groups are device info and connection,
    /// authorization, requests and answers, reset and energy reset, the protection register, and
    /// calibration read, erase and write. Further groups cover MAC and serial number, constants and
    /// analog output calibration, the USB lock, device search, output commands, phasing checks, and
    /// graph files.
    /// </summary>
    public class LocaleErrors {
        public string NoInfo = "Не удалось считать информацию об устройстве";
        public string ConnectFiled = "Не удалось подключиться к устройству";

        public string AuthSendFiled = "Не удалось отправить команду авторизации";
        public string AuthAnsFiled = "Не удалось принять ответ на команду авторизации";
        public string AuthAnsBad = "Некорректный ответ на команду авторизации";
        public string AuthBlocked = "Превышено число попыток ввода пароля, авторизация заблокирована";
        public string AuthBadPass = "Авторизация не удалась, возможно задан неправильный пароль";

        public string BadRequest = "Некорретный запрос";
        public string WrongAnsLen = "Некорретная длина ответа";
        public string IncorrectAns = "Не удалось разобрать ответ";

        public string ReqSendFiled = "Не удалось отправить запрос";
        public string AnsReadFiled = "Не удалось прочитать ответ";

        public string ResetReqFiled = "Не удалось отправить команду reset";
        public string ResetAnsFiled = "Не удалось прочитать ответ на команду reset";

        public string EnergyResetFiled = "Не удалось сбросить счетчики энергии";

        public string ProtectWriteReqFiled = "Не удалось записать защитный регистр";
        public string ProtectWriteAnsFiled = "Не удалось прочитать ответ на запись защитного регистра";

        public string CoeffReadReqFiled = "Не удалось запросить коэффициенты";
        public string CoeffReadAnsFiled = "Не удалось считать коэффициенты";

        public string CoeffFreqReadReqFiled = "Не удалось запросить коэффициент по частоте";
        public string CoeffFreqReadAnsFiled = "Не удалось считать коэффициент по частоте";

        public string CoeffEraseReqFiled = "Не удалось отправить команду стирания коэффициентов";
        public string CoeffEraseAnsFiled = "Не удалось прочитать ответ на стирание коэффициентов";

        public string CoeffWriteReqFiled = "Не удалось отправить команду записи коэффициентов";
        public string CoeffWriteAnsFiled = "Не удалось прочитать ответ на стирание коэффициентов";

        public string CoeffWriteFiled = "Не удалось записать коэффициенты U, I";
        public string CoeffFreqWriteReqFiled = "Не удалось отправить команду записи коэффициентa F";
        public string CoeffFreqWriteAnsFiled = "Не удалось прочитать ответ на запись коэффициента F";
        public string CoeffFreqWriteFiled = "Не удалось записать коэффициент F";

        public string ReadMacFiled = "Ошибка при чтении MAC-адреса";
        public string WriteMacFiled = "Ошибка при записи MAC-адреса";

        public string ReadSnFiled = "Ошибка при чтении серийного номера";
        public string SnAlreadyWrited = "Серийный номер уже записан!";
        public string WriteSnFiled = "Ошибка при записи серийного номера";

        public string ConstReadErr = "Ошибка при чтении констант";
        public string ConstWriteErr = "Ошибка при записи констант";
        public string LoopReadErr = "Ошибка при чтении калибровочных коэффициентов аналоговых выходов";
        public string LoopWriteErr = "Ошбика при записи калибровочных коэффициентов аналоговых выходов";
        public string LoopManualSetErr = "Ошбика ручной установки аналоговых выходов";
        public string ConstBadQuantU = "Некорректный квант напряжения";
        public string ConstBadQuantI = "Некорректный квант тока";
        public string ConstBadPowerType = "Некорректный тип питания";
        public string ConstBadModification = "Некорректная модификация";
        public string ConstDiRatingOldFwErr = "Задать номинальное напряжение ТС можно только начиная с прошивки 2.6.1.8";

        public string UsbBlocked = "Соединение USB заблокировано";

        public string DevicesNotFount = "Устройств не обнаружено";
        
        /// <summary>
        /// Output command errors separate a failed send, a failed answer, a rejected command, a bad
        /// address and a failed execution; TuErr is the general text.
        /// </summary>
        public string TuReqFiled = "Ошибка ТУ (Не удалось отправить запрос)";
        public string TuAnsFiled = "Ошибка ТУ (Не удалось принять ответ)";
        public string TuCmdBad = "Ошибка ТУ (Команда на принята)";
        public string TuAdrNotFound = "Ошибка ТУ (Некорректный адрес в запросе)";
        public string TuCmdFiled = "Ошибка ТУ (Не удалось выполнить ТУ)";
        public string TuErr = "Ошибка ТУ";
        public string VoltagePhasingErr = "Нарушена фазировка напряжения!";
        public string CurrentPhasingErr = "Нарушена фазировка тока!";
        
        public string LoadGrapErr = "Не удалось загрузить график!";
        public string SaveGraphErr = "Ошибка создания файла";
    }
    /// <summary>
    /// Device info view texts: the serial-not-set value, yes and no, the supply-from-circuit value,
    /// row names for device properties, and the note for a port held by another application.
    /// </summary>
    public class LocaleDevice {
        public string SerialNotSet = "Не задан";
        public string Yes = "Да";
        public string No = "Нет";

        public string PowerFromCircuit = "От измерит. цепи";

        public string DeviceCode = "Условное обозначение";
        public string SerialNumber = "Серийный номер";
        public string FirmwareVersion = "Версия firmware";
        public string HardwareVersion = "Версия hardware";
        public string IOCount = "Входы/Выходы";
        public string Support61850 = "Поддержка 61850";
        public string NominalI = "Номинальный ток";
        public string NominalU = "Номинальное напряжение";
        public string NominalF = "Номинальная частота";
        public string SupplyVoltage = "Напряжение питания";

        public string DeviceBusy = "занят другим приложением";
    }
    /// <summary>
    /// Texts used during device I/O: the error code label, USB lock notice, Modbus write, read and
    /// CRC failures, authorization results and block countdown, and row names for the device info
    /// table.
    /// </summary>
    public class LocaleIO {
        public string ErrorCode = "Код ошибки";
        public string SNNotSet = "не задан";
        public string UsbLocked = "Соединение USB заблокировано";

        public string ModbusErrWrite = "Не удалось отправить данные в устройство!";
        public string ModbusErrRead = "Не удалось прочитать данные из устройства!";
        public string ModbusErrCRC = "Ошибка CRC!";

        public string AuthFiled = "Авторизация не удалась!";
        public string AuthErrPass = "Введен неправильный пароль!";
        public string AuthErrTryCount = "Превышено число попыток ввода пароля, авторизация заблокирована!";
        public string AuthBlockElasped = "До окончания блокировки";

        public string SerialNumber = "Серийный номер";

        /// <summary>
        /// ComTransport.UpdateDeviceList shows InfoReadMsg with "..." appended while Device.GetInfo
        /// runs, then clears the status.
        /// </summary>
        public string InfoReadMsg = "Чтение информации об устройстве";
        public string InfoReadErr = "Ошибка при чтении информации об устройстве";

        public string InfoYes = "да";
        public string InfoNo = "нет";

        public string InfoID = "Условное обозначение";
        public string InfoSN = "Серийный номер";
        public string InfoFW = "Версия firmware";
        public string InfoHW = "Версия hardware";
        public string InfoSupport61850 = "Поддержка IEC61850-8-1";
        public string InfoNominalI = "Номинальный ток";
        public string InfoNominalU = "Номинальное напряжение";
        public string InfoNominalF = "Номинальная частота";
        public string InfoKI = "Коэффициент трансформации по току";
        public string InfoKU = "Коэффициент трансформации по напряжению";
        public string InfoWQ = "Вес кванта энергии";
        public string InfoSupplyVoltage = "Напряжение питания";
        public string InfoUnitI = "Единица измерения тока";
        public string InfoUnitU = "Единица измерения напряжения";
        public string InfoUnitP = "Единица измерения мощности";
    }
    /// <summary>
    /// Unit symbols and prefixes: frequency, voltage and current, active, reactive and apparent
    /// power, two data rates, microseconds, time units from seconds to days, and prefixes from kilo
    /// to tera.
    /// </summary>
    public class LocaleUnits {
        public string Hz = "Гц";
        public string V  = "В";
        public string A  = "А";
        
        public string Watt = "Вт";
        public string Var = "Вар";
        public string VA = "ВА";

        public string kbps = "кбит/с";
        public string Bps  = "байт/с";

        public string Microsecond = "мкс";

        public string Second = "c";
        public string Minute = "м";
        public string Hour = "ч";
        public string Day = "д";

        /// <summary>
        /// Prefixes are kept apart from the unit symbols; PrefixKilo followed by Watt gives the
        /// kilowatt symbol.
        /// </summary>
        public string PrefixKilo = "к";
        public string PrefixMega = "М";
        public string PrefixGiga = "Г";
        public string PrefixTera = "Т";
    }
}
