using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using HidSharp;

namespace EnipTest
{
    /// <summary>
    /// Modbus over the meter's USB HID interface. Each report carries, after report id 0, a length
    /// byte and that many bytes of the frame; a longer frame continues in the next report. The
    /// global USB mutex is held while a device is open.
    /// </summary>
    public class UsbTransport : ITransport
    {
        private const string MutexName = "ESGLOBALUSBMUTEX";

        private HidStream stream;
        private ManualResetEvent releaseMutex;
        private int ReadTimeout = 500;
        private readonly int ReadTimeoutDefault = 500;

        /// <summary>
        /// True when no other program holds the named mutex.
        /// </summary>
        public bool CheckMutex(string name)
        {
            using (Mutex mutex = new Mutex(false, name))
            {
                try
                {
                    if (!mutex.WaitOne(0))
                        return false;
                }
                catch (AbandonedMutexException)
                {
                }
                mutex.ReleaseMutex();
                return true;
            }
        }

        /// <summary>
        /// The mutex is taken and given back on a thread of its own, since Open and Close may run
        /// on different threads and a mutex is released only by its owner.
        /// </summary>
        private bool TakeMutex()
        {
            bool taken = false;
            ManualResetEvent release = new ManualResetEvent(false);
            ManualResetEvent tried = new ManualResetEvent(false);
            Thread holder = new Thread(() =>
            {
                using (Mutex mutex = new Mutex(false, MutexName))
                {
                    try
                    {
                        taken = mutex.WaitOne(0);
                    }
                    catch (AbandonedMutexException)
                    {
                        taken = true;
                    }
                    tried.Set();
                    if (!taken)
                        return;
                    release.WaitOne();
                    mutex.ReleaseMutex();
                }
            });
            holder.IsBackground = true;
            holder.Start();
            tried.WaitOne();
            if (taken)
                releaseMutex = release;
            return taken;
        }

        private static IEnumerable<HidDevice> FindDevices()
        {
            return DeviceList.Local.GetHidDevices(Device.VendorId)
                .Where(d => Device.PidList.Contains((Device.PID)d.ProductID));
        }

        public bool Open(string path)
        {
            Close();
            HidDevice device = FindDevices().FirstOrDefault(d => d.DevicePath == path);
            if (device == null || !TakeMutex())
                return false;
            if (!device.TryOpen(out stream))
            {
                stream = null;
                Close();
                return false;
            }
            return true;
        }

        public void Close()
        {
            lock (this)
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (releaseMutex != null)
                {
                    releaseMutex.Set();
                    releaseMutex = null;
                }
            }
        }

        public string[] UpdateDeviceList()
        {
            Device.Paths = null;
            Device.IDs = null;
            Device.Infos = null;
            Device.InfoTables = null;

            if (!CheckMutex(MutexName))
                return null;

            List<string> disps = new List<string>();
            List<string> paths = new List<string>();
            List<Device.PID> ids = new List<Device.PID>();
            List<Device.EnipInfo> infos = new List<Device.EnipInfo>();
            List<DataTable> tables = new List<DataTable>();

            foreach (HidDevice hid in FindDevices().ToArray())
            {
                if (!Open(hid.DevicePath))
                    continue;
                DataTable table;
                Device.EnipInfo info;
                Device.GetInfo(out table, out info);
                Close();

                int index = Device.PidList.IndexOf((Device.PID)hid.ProductID);
                paths.Add(hid.DevicePath);
                ids.Add(Device.PidList[index]);
                infos.Add(info);
                tables.Add(table);
                disps.Add(Device.Names[index] + " S/N " + ((table.Rows.Count > 1) ? table.Rows[1][1].ToString() : "Error"));
            }

            if (disps.Count == 0)
                return null;

            Device.Paths = paths.ToArray();
            Device.IDs = ids.ToArray();
            Device.Infos = infos.ToArray();
            Device.InfoTables = tables.ToArray();
            return disps.ToArray();
        }

        public void SetReadTimeout(int ms)
        {
            ReadTimeout = ms;
        }

        public void ResetReadTimeout()
        {
            ReadTimeout = ReadTimeoutDefault;
        }

        /// <summary>
        /// Gathers input reports until the frame's CRC checks or the read timeout passes.
        /// </summary>
        public bool ReadModbus(byte[] bytes, out int count)
        {
            count = 0;
            if (stream == null)
                return false;
            byte[] report = new byte[stream.Device.GetMaxInputReportLength()];
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                while (sw.ElapsedMilliseconds < ReadTimeout)
                {
                    stream.ReadTimeout = Math.Max(1, ReadTimeout - (int)sw.ElapsedMilliseconds);
                    int len = stream.Read(report, 0, report.Length);
                    int part = Math.Min(report[1], Math.Min(len - 2, bytes.Length - count));
                    Array.Copy(report, 2, bytes, count, part);
                    count += part;
                    if (count >= 4 && Modbus.CRC(bytes, count) == 0)
                        return true;
                }
            }
            catch (Exception)
            {
            }
            count = 0;
            return false;
        }

        public bool WriteRAW(byte[] bytes, int count)
        {
            if (stream == null)
                return false;
            try
            {
                byte[] report = new byte[stream.Device.GetMaxOutputReportLength()];
                for (int sent = 0; sent < count;)
                {
                    Array.Clear(report, 0, report.Length);
                    int part = Math.Min(count - sent, report.Length - 2);
                    report[1] = (byte)part;
                    Array.Copy(bytes, sent, report, 2, part);
                    stream.Write(report);
                    sent += part;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool WriteModbus(byte[] bytes, int count)
        {
            if (count < 2 || count > 254)
                return false;

            bytes[0] = 0;
            ushort crc = Modbus.CRC(bytes, count);
            bytes[count++] = (byte)crc;
            bytes[count++] = (byte)(crc >> 8);

            return WriteRAW(bytes, count);
        }
    }
}
