/*
 * Declares plain data records for a discrete I/O module: per-channel configuration, channel state,
 * event records, time-stamped status records and GOOSE subscriber settings. TDIOConfig nests the
 * control block and the TU, TS, setpoint and GOOSE sub-configurations, so one value carries every
 * kind of settings at once. The structs hold fields only and share no state. The enums EventID and
 * TDIOID supply fixed numeric codes.
 */
using System;


namespace DIO
{
    /// <summary>
    /// Values are assigned explicitly, so casting to or from the underlying int gives stable codes
    /// regardless of member order.
    /// </summary>
    public enum EventID
    {
        /// <summary>
        /// Информационные сообщения
        /// </summary>
        Reset = 0,
        On = 1,
        Off = 2,
        FwUpdate = 3,
        SettingsChange = 4,
        /// <summary>
        /// Ошибки
        /// </summary>
        AuthErr = 5,
        AuthBlock = 6,
        /// <summary>
        /// Unknown event (external)
        /// </summary>
        Unknown = 7
    }

    public struct TDIOConfig 
    {
        public TDIOControl control;
        public TTUConfig tu;
        public TTSConfig ts;
        public TSPConfig sp;
        public TGooseSubscriber go;
        /// <summary>
        /// Unlike the other kinds, logic and diagnostic are held as single 16-bit values rather
        /// than nested structs.
        /// </summary>
        public UInt16 logic;
        public UInt16 diagnostic;
    }

    public struct TDIOControl 
    {
        public TDIOID id;
        public byte enabled;	// 1 - means controled from autotest user interface and always in 2 position
        public UInt16 descrIndex;
        public string description;
    }

    public enum TDIOID
    {
        idNone = 0,
        idTU = 1,
        idTS = 2,
        idSetpoint = 3,
        idLogic = 4,
        idGOOSE = 5,
        idDiagnostic = 6
    };

    public struct TDIOState 
    {
        public int state;
        public int quality;
        public int type;	// 0-boolean 1-float
        public string description;
    };

    public	struct TDstAddress 
    {
        /// <summary>
        /// Because Addr is an array, it is null in a default-initialized struct, and assigning the
        /// struct copies only the reference, so copies share the same bytes.
        /// </summary>
        public byte[] Addr;			// It's ARRAY!
        public byte PRIORITY;
        public byte resv;	// it's for alignment only
        public UInt16 VID;
        public UInt16 APPID;
    };

    public struct TEventRec 
    {
        public UInt32 time;
        public EventID id;
        
    }

    public struct TExternalDI 
    {
        /// <summary>
        /// Each index is a byte, which limits it to 0–255.
        /// </summary>
        public byte GooseSubscriberIndex;
        public byte SPS_DataSetParameterIndex;
        public byte StVal_DataSetParameterIndex;
        public byte q_DataSetParameterIndex;
        public byte t_DataSetParameterIndex;
    }

    public struct TGooseSubscriber 
    {
        public TDstAddress DstAddress;
        public UInt16 Ied;
        public UInt16 Ld;
        public UInt16 Name;
        public UInt16 GoID;
        public UInt64 ConfRev;
        public UInt16 DatSet;
        public byte ignorVLAN;	// if VLAN == 0xFFFF
        public TExternalDI ExternalDI;
    }

    public	struct TSPConfig 
    {
        public int sourse;
        public int active;
        public int module;
        public byte mode; // 0-mimic diagram, 1-oscilloscope (Multimeter)
        public byte delay; // In seconds
        public float thershold_hi;
        public float thershold;
        public float histeresis;
    };

    public struct TTSConfig 
    {
    	public byte hw;
    	public byte hw_ts;
    	public int power_type;
    	public byte sample_period;
    	public byte sample_count;
    	public byte on_voltage;
    	public byte off_voltage;
    	public byte invert;
    	/// <summary>
    	/// This index is an int, whereas TTUConfig.extDevIndex is a byte, so moving a value from
    	/// here to there needs a narrowing cast.
    	/// </summary>
    	public int extDevIndex;	// Index of external device
    	public byte extTSIndex;	// Index in TechServVars structure
        public UInt16 dpErrTime;
        public byte dpProcess;
    };

    public struct TTSrec 
    {
        public UInt32 DIO;
        public UInt32 quality;
        public int ID;
        public int index;
        public int flagOFF;
        public int flagExtUnsync;
        public int flagExtNoTime;
        public int flagTimeBad;
        public int reserv;
	
        // Time: - at least second
        public UInt16 ms;
        /// <summary>
        /// sec is 32-bit while the preceding ms field is 16-bit, and a timestamp needs both fields
        /// read together.
        /// </summary>
        public UInt32 sec;
    };

    public	struct TTUConfig
    {
        public int mode;
        public byte index_unused;
        public byte blockDIO;
        public byte holdTime;
        public byte allowBoth;
        public byte useAutoTU;
        public UInt16 autoTU;
        public byte extDevIndex;
        public byte indexTU;
    };
}
