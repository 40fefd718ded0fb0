// Stand-in for the three-phase power meter that EnipTest talks to (the device can't be had here):
// its state, read from device.conf, and its answers to the Modbus requests the program makes.
// The newest meter layout (firmware 3.0.0.10 or later, not the panel).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace DeviceStub
{
    class Meter
    {
        class DioCfg { public byte kind, index; public string text = ""; }

        static readonly string[] Kinds = { "NONE", "TU", "TS", "SP", "LOGIC", "GOOSE", "DIAG" };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        readonly object sync = new object();

        byte devType, powerType, hardware, support61850, pwrPcbType, freqDi;
        uint serial, revision;
        readonly byte[] firmware = new byte[4];
        ushort uQuant, iQuant, KU, KI, QU, QI;
        public byte Address;
        string password;
        int angleType;
        /// <summary>
        /// Nothing here changes U, I, Phi, F or T after the constructor, so every reading derived
        /// from them stays constant for the run, unlike the real meter, which measures them.
        /// </summary>
        readonly double[] U = new double[3], I = new double[3], Phi = new double[3];
        double F, T;
        uint dio;
        readonly DioCfg[] cfg = new DioCfg[32];
        byte[] mac, ip, mask, gateway;
        string name;

        // Clocks: uptime restarts on reboot; energy grows with the monotonic clock since the last
        // reset; the meter's own time is the PC's UTC plus clockShift.
        Stopwatch uptime = Stopwatch.StartNew();
        readonly Stopwatch mono = Stopwatch.StartNew();
        double energyStart, clockShift;

        readonly List<byte[]> dioLog = new List<byte[]>();
        readonly List<byte[]> events = new List<byte[]>();
        readonly List<uint> authErrors = new List<uint>();

        // Bytes really received and sent: index 0..3 RS-485 1..3 and USB, 4 Ethernet.
        public readonly ulong[] Rx = new ulong[5], Tx = new ulong[5];
        uint tuCount;
        // Measured here: time to compute the meter values and to handle a request, in µs.
        double convAv, convMax, cycleAv, cycleMax;

        public Meter(string path)
        {
            var kv = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string l = line.Trim();
                int eq = l.IndexOf('=');
                if (l.Length == 0 || l[0] == '#' || eq < 0)
                    continue;
                kv[l.Substring(0, eq).Trim()] = l.Substring(eq + 1).Trim();
            }
            Func<string, double> num = k => double.Parse(kv[k], Inv);
            Func<string, uint> u = k => kv[k].StartsWith("0x") ? Convert.ToUInt32(kv[k].Substring(2), 16) : uint.Parse(kv[k], Inv);
            Func<string, char, byte[]> bytes = (k, sep) => Array.ConvertAll(kv[k].Split(sep), s => sep == '-' ? Convert.ToByte(s, 16) : byte.Parse(s, Inv));

            devType = (byte)u("DeviceType");
            serial = u("Serial");
            bytes("Firmware", '.').CopyTo(firmware, 0);
            revision = u("Revision");
            hardware = (byte)Math.Round(num("Hardware") * 10);
            powerType = (byte)u("PowerType");
            support61850 = (byte)u("Support61850");
            pwrPcbType = (byte)u("PowerBoard");
            freqDi = (byte)u("Freq60DiRating");
            uQuant = (ushort)u("UQuant");
            iQuant = (ushort)u("IQuant");
            KU = (ushort)u("KU"); KI = (ushort)u("KI"); QU = (ushort)u("QU"); QI = (ushort)u("QI");
            Address = (byte)u("ModbusAddress");
            password = kv["Password"];
            angleType = (int)u("AngleType");
            clockShift = num("ClockShift");
            for (int k = 0; k < 3; k++)
            {
                string p = "ABC".Substring(k, 1);
                U[k] = num("U" + p.ToLower());
                I[k] = num("I" + p.ToLower());
                Phi[k] = num("Phi" + p);
            }
            F = num("F");
            T = num("T");
            dio = u("DIO");
            for (int n = 0; n < 32; n++)
            {
                cfg[n] = new DioCfg();
                string v;
                if (!kv.TryGetValue("DIO" + (n + 1), out v))
                    continue;
                string[] f = v.Split(new[] { ',' }, 3);
                cfg[n].kind = (byte)Array.IndexOf(Kinds, f[0].Trim().ToUpper());
                cfg[n].index = byte.Parse(f[1].Trim(), Inv);
                cfg[n].text = f.Length > 2 ? f[2].Trim() : "";
            }
            mac = bytes("MAC", '-');
            ip = bytes("IP", '.');
            mask = bytes("Mask", '.');
            gateway = bytes("Gateway", '.');
            name = kv["Name"];
            AddEvent(1);    // switched on
        }

        DateTime Now { get { return DateTime.UtcNow.AddSeconds(clockShift); } }

        static uint Seconds(DateTime t) { return (uint)(t - new DateTime(1970, 1, 1)).TotalSeconds; }

        void AddEvent(ushort code)
        {
            var e = new byte[8];
            BitConverter.GetBytes(code).CopyTo(e, 0);
            BitConverter.GetBytes(Seconds(Now)).CopyTo(e, 4);
            events.Add(e);
        }

        uint Quality()
        {
            uint q = 0;
            for (int n = 0; n < 32; n++)
                if (cfg[n].kind != 0)
                    q |= 1u << n;
            return q;
        }

        // --- Measured values --------------------------------------------------------------------

        double ScaleU { get { return KU * QU / 1000.0; } }
        double ScaleI { get { return KI * QI / 1e6; } }
        double ScaleP { get { return KU * KI * QU * QI / 1e5; } }
        double KW { get { return QU * QI / 1e5; } }

        // Phasors with phase A on +Y and B lagging it by 120 degrees; each current lags its
        // voltage by its angle.
        Complex Uv(int k) { return Complex.FromPolarCoordinates(U[k], (90 - 120 * k) * Math.PI / 180); }
        Complex Iv(int k) { return Complex.FromPolarCoordinates(I[k], (90 - 120 * k - Phi[k]) * Math.PI / 180); }

        double P(int k) { return U[k] * I[k] * Math.Cos(Phi[k] * Math.PI / 180); }
        double Q(int k) { return U[k] * I[k] * Math.Sin(Phi[k] * Math.PI / 180); }
        double Psum { get { return P(0) + P(1) + P(2); } }
        double Qsum { get { return Q(0) + Q(1) + Q(2); } }

        // Zero, positive and negative sequence of three phasors.
        static Complex[] Sequences(Complex a, Complex b, Complex c)
        {
            Complex r = Complex.FromPolarCoordinates(1, 2 * Math.PI / 3);
            return new[] { (a + b + c) / 3, (a + r * b + r * r * c) / 3, (a + r * r * b + r * c) / 3 };
        }

        // Energy WP+, WP-, WQ+, WQ- in counts of K_W at a time `ago` seconds before now.
        uint[] Energy(double ago)
        {
            double h = Math.Max(0, mono.Elapsed.TotalSeconds - energyStart - ago) / 3600;
            double p = Psum * h / KW, q = Qsum * h / KW;
            return new[] { (uint)Math.Max(p, 0), (uint)Math.Max(-p, 0), (uint)Math.Max(q, 0), (uint)Math.Max(-q, 0) };
        }

        static ushort U16(double v) { return (ushort)Math.Max(0, Math.Min(65535, Math.Round(v))); }
        static ushort S16(double v) { return (ushort)(short)Math.Max(-32768, Math.Min(32767, Math.Round(v))); }

        // Meter block, register 16000: 112 registers, big-endian, 32-bit values low word first,
        // Ext1..Ext10 raw little-endian floats.
        byte[] Meters()
        {
            var sw = Stopwatch.StartNew();
            var r = new ushort[92];
            double su = ScaleU, si = ScaleI, sp = ScaleP;
            double[] s = { U[0] * I[0], U[1] * I[1], U[2] * I[2] };
            for (int k = 0; k < 3; k++)
            {
                r[k] = U16(U[k] / su);
                r[4 + k] = U16((Uv(k) - Uv((k + 1) % 3)).Magnitude / su);
                r[8 + k] = U16(I[k] / si);
                r[12 + k] = S16(P(k) / sp);
                r[16 + k] = S16(Q(k) / sp);
                r[20 + k] = U16(s[k] / sp);
            }
            r[3] = U16((U[0] + U[1] + U[2]) / 3 / su);
            r[7] = U16(((Uv(0) - Uv(1)).Magnitude + (Uv(1) - Uv(2)).Magnitude + (Uv(2) - Uv(0)).Magnitude) / 3 / su);
            r[11] = U16((I[0] + I[1] + I[2]) / 3 / si);
            r[15] = S16(Psum / sp);
            r[19] = S16(Qsum / sp);
            r[23] = U16((s[0] + s[1] + s[2]) / sp);
            // The first harmonic equals the fundamental: no harmonics.
            Array.Copy(r, 0, r, 24, 24);
            double stot = s[0] + s[1] + s[2];
            for (int k = 0; k < 4; k++)
            {
                double p = k < 3 ? P(k) : Psum, q = k < 3 ? Q(k) : Qsum, sa = k < 3 ? s[k] : stot;
                if (angleType == 2)
                    r[48 + k] = U16((Math.Atan2(q, p) * 180 / Math.PI + 360) % 360 * 100);
                else if (angleType == 1)
                    r[48 + k] = S16(p == 0 ? 0 : q / p * 1000);
                else
                    r[48 + k] = S16(sa < 0.001 ? 1000 : p / sa * 1000);
            }
            r[52] = U16(F * 1000);
            Complex[] us = Sequences(Uv(0), Uv(1), Uv(2)), iz = Sequences(Iv(0), Iv(1), Iv(2));
            for (int k = 0; k < 3; k++)
            {
                r[53 + k] = U16(us[k].Magnitude / su);
                r[58 + k] = U16(iz[k].Magnitude / si);
            }
            // Unbalance (negative over positive sequence) in percent; no distortion, THD 0.
            r[56] = U16(us[1].Magnitude == 0 ? 0 : us[2].Magnitude / us[1].Magnitude * 100 * 1000);
            r[61] = U16(iz[1].Magnitude == 0 ? 0 : iz[2].Magnitude / iz[1].Magnitude * 100 * 1000);
            uint[] e = Energy(0);
            for (int k = 0; k < 4; k++)
            {
                r[64 + 2 * k] = (ushort)e[k];
                r[65 + 2 * k] = (ushort)(e[k] >> 16);
            }
            r[72] = (ushort)dio;
            r[73] = (ushort)(dio >> 16);
            DateTime now = Now;
            uint t = Seconds(now);
            r[74] = (ushort)t;
            r[75] = (ushort)(t >> 16);
            r[76] = (ushort)now.Millisecond;
            r[77] = S16(T * 10);
            r[78] = KU; r[79] = KI; r[80] = QU; r[81] = QI;
            // Zero-sequence power 3 * U0 * conj(I0); no external module (registers 84-87 stay 0)
            // and no faults in the diagnostic word (89).
            Complex s0 = 3 * us[0] * Complex.Conjugate(iz[0]);
            r[88] = S16(s0.Real / sp);
            r[90] = S16(s0.Imaginary / sp);
            var b = new byte[224];
            for (int k = 0; k < 92; k++)
                Put16(b, 2 * k, r[k]);
            // No external devices: Ext1..Ext10 are not numbers.
            for (int k = 0; k < 10; k++)
                BitConverter.GetBytes(float.NaN).CopyTo(b, 184 + 4 * k);
            double us_ = sw.Elapsed.TotalMilliseconds * 1000;
            convAv = convAv == 0 ? us_ : convAv * 0.9 + us_ * 0.1;
            convMax = Math.Max(convMax, us_);
            return b;
        }

        static void Put16(byte[] b, int i, ushort v) { b[i] = (byte)(v >> 8); b[i + 1] = (byte)v; }

        // Info block, register 0: the numeric fields of Device.EnipInfo as little-endian memory.
        byte[] Info()
        {
            var b = new byte[24];
            b[0] = devType; b[1] = support61850; b[2] = powerType; b[3] = hardware;
            BitConverter.GetBytes(serial).CopyTo(b, 4);
            firmware.CopyTo(b, 8);
            BitConverter.GetBytes(revision).CopyTo(b, 12);
            b[18] = pwrPcbType; b[19] = freqDi;
            BitConverter.GetBytes(uQuant).CopyTo(b, 20);
            BitConverter.GetBytes(iQuant).CopyTo(b, 22);
            return b;
        }

        // Transform coefficients, register 60011: the same scales as the ratios give, units V, A, W.
        byte[] Coeffs()
        {
            var b = new byte[18];
            double[] c = { ScaleU, ScaleI, ScaleP };
            for (int k = 0; k < 3; k++)
            {
                byte[] f = BitConverter.GetBytes((float)c[k]);
                Array.Reverse(f);
                f.CopyTo(b, 4 * k);
            }
            return b;
        }

        // Statistics, register 41000: little-endian memory sent as big-endian registers.
        byte[] Statistic()
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            for (int k = 0; k < 4; k++) w.Write(Rx[k]);
            for (int k = 0; k < 4; k++) w.Write(Tx[k]);
            w.Write(Rx[4]); w.Write(Tx[4]);
            w.Write((uint)uptime.Elapsed.TotalSeconds);
            w.Write(0u);
            // DiCount: no TS has changed (states come from the file); DoCount: TU commands done.
            w.Write(0u);
            w.Write(tuCount);
            w.Write(U16(convAv * 10)); w.Write(U16(convMax * 10));
            w.Write(U16(cycleAv / 5)); w.Write(U16(cycleMax / 5));
            w.Write(0u);                // ADC errors
            w.Write((ushort)0);         // authorization block time: never blocked
            w.Write((ushort)0);         // no external devices
            w.Write(new byte[20]);
            w.Write(0u);
            byte[] b = m.ToArray();
            for (int k = 0; k < b.Length; k += 2)
            {
                byte x = b[k]; b[k] = b[k + 1]; b[k + 1] = x;
            }
            return b;
        }

        byte[] Vectors()
        {
            var b = new byte[24];
            for (int k = 0; k < 3; k++)
            {
                Complex u = Uv(k) / ScaleU, i = Iv(k) / ScaleI;
                Put16(b, 8 * k, S16(u.Real)); Put16(b, 8 * k + 2, S16(u.Imaginary));
                Put16(b, 8 * k + 4, S16(i.Real)); Put16(b, 8 * k + 6, S16(i.Imaginary));
            }
            return b;
        }

        // ADC samples: 80 points 0.5 ms apart; a nominal value peaks at half the ADC range.
        byte[] Samples(int ch)
        {
            int k = ch % 3;
            double[] nomU = { 10, 57.7, 20, 127, 40, 220, 168, 230, 80, 400 };
            double nom = 220;
            for (int n = 0; n < nomU.Length; n += 2)
                if (nomU[n] == uQuant) nom = nomU[n + 1];
            Complex v = ch < 3 ? Uv(k) / KU / nom : Iv(k) / KI / (iQuant / 200.0);
            var b = new byte[160];
            for (int n = 0; n < 80; n++)
                Put16(b, 2 * n, S16(16384 * v.Magnitude * Math.Sin(2 * Math.PI * F * n * 0.0005 + v.Phase)));
            return b;
        }

        // Function 102: the counters as they stood at the start of this half hour, day and month,
        // and now, each with its time.
        byte[] Energy102()
        {
            DateTime now = Now;
            DateTime[] at = { now.Date.AddMinutes(now.Hour * 60 + now.Minute / 30 * 30), now.Date, new DateTime(now.Year, now.Month, 1), now };
            var b = new byte[80];
            for (int k = 0; k < 4; k++)
            {
                uint[] e = Energy((now - at[k]).TotalSeconds);
                for (int j = 0; j < 4; j++)
                    BitConverter.GetBytes(e[j]).CopyTo(b, 20 * k + 4 * j);
                BitConverter.GetBytes(Seconds(at[k])).CopyTo(b, 20 * k + 16);
            }
            return b;
        }

        // DIO configuration record (file 2): id, enabled, description index, then the block of its
        // kind as DIOMethods.SetDIOCfg reads it.
        byte[] DioConfig(int n)
        {
            var b = new byte[36];
            DioCfg c = cfg[n];
            b[0] = c.kind;
            b[1] = (byte)(c.kind != 0 ? 1 : 0);
            b[2] = (byte)(c.text.Length > 0 ? n + 1 : 0);
            switch (c.kind)
            {
                case 1: b[4] = 1; b[5] = c.index; b[13] = c.index; break;  // mode internal, TU number
                case 2: b[4] = 1; b[5] = c.index; break;                   // hardware TS, DC
                case 3: b[4] = c.index; break;                             // setpoint source
                case 4: case 6: b[4] = c.index; break;                     // logic, diagnostic
                case 5: b[4 + 27] = c.index; break;                        // GOOSE subscriber
            }
            return b;
        }

        // --- Requests -------------------------------------------------------------------------

        static byte[] Frame(byte[] head, byte[] data)
        {
            var f = new byte[head.Length + data.Length + 2];
            head.CopyTo(f, 0);
            data.CopyTo(f, head.Length);
            ushort crc = Crc(f, f.Length - 2);
            f[f.Length - 2] = (byte)crc;
            f[f.Length - 1] = (byte)(crc >> 8);
            return f;
        }

        public static ushort Crc(byte[] b, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= b[i];
                for (int j = 0; j < 8; j++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        byte[] Error(byte func, byte code) { return Frame(new[] { Address, (byte)(func | 0x80), code }, new byte[0]); }

        byte[] Echo(byte[] req) { return Frame(new[] { Address, req[1], req[2], req[3], req[4], req[5] }, new byte[0]); }

        // One whole request frame (CRC checked by the caller); the reply frame, or null for none.
        public byte[] Handle(byte[] req, Session s)
        {
            lock (sync)
            {
                var sw = Stopwatch.StartNew();
                byte[] reply = Answer(req, s);
                double us_ = sw.Elapsed.TotalMilliseconds * 1000;
                cycleAv = cycleAv == 0 ? us_ : cycleAv * 0.9 + us_ * 0.1;
                cycleMax = Math.Max(cycleMax, us_);
                return reply;
            }
        }

        byte[] Answer(byte[] q, Session s)
        {
            byte func = q[1];
            int reg = q[2] << 8 | q[3], cnt = q[4] << 8 | q[5];
            switch (func)
            {
                case 100:
                {
                    byte[] d = null;
                    switch (reg)
                    {
                        case 0: d = Info(); break;
                        case 16000: d = Meters(); break;
                        case 60011: d = Coeffs(); break;
                        case 40488: d = new byte[] { 0, (byte)(s.Authorized ? 1 : 0) }; break;
                        case 40515: d = new byte[] { 0, (byte)angleType }; break;
                        case 40516: d = Vectors(); break;
                        // Every TS is a DC input: no AC voltage on TS 1..8.
                        case 40480: d = new byte[16]; break;
                        case 40513:
                            uint qm = Quality();
                            d = new byte[] { (byte)(qm >> 8), (byte)qm, (byte)(qm >> 24), (byte)(qm >> 16) };
                            break;
                        case 41000: d = Statistic(); break;
                        case 40240: case 40320: case 40400: d = Samples((reg - 40240) / 80); break;
                        case 40000: case 40080: case 40160: d = Samples(3 + (reg - 40000) / 80); break;
                    }
                    if (d == null || cnt == 0 || cnt * 2 > d.Length)
                        return Error(func, 2);
                    var data = new byte[cnt * 2];
                    Array.Copy(d, data, data.Length);
                    return Frame(new[] { Address, func, (byte)data.Length }, data);
                }
                case 102:
                    return Frame(new[] { Address, func }, Energy102());
                case 3:
                    if (cnt != 1 || (reg != 60003 && reg != 60004))
                        return Error(func, 2);
                    int len = reg == 60003 ? dioLog.Count : events.Count;
                    return Frame(new[] { Address, func, (byte)2, (byte)(len >> 8), (byte)len }, new byte[0]);
                case 6:
                    if (cnt != 0x4553 || (reg != 60003 && reg != 64018))
                        return Error(func, 2);
                    if (!s.Authorized)
                        return Error(func, 1);
                    if (reg == 60003)
                        dioLog.Clear();
                    else
                    {
                        AddEvent(0);    // reboot: a reset event, uptime and the session start over
                        uptime = Stopwatch.StartNew();
                        s.Authorized = false;
                    }
                    return Echo(q);
                case 101:
                    return Write(q, reg, cnt, s);
                case 20:
                    return ReadFile(q, s);
                default:
                    return Error(func, 1);
            }
        }

        byte[] Write(byte[] q, int reg, int cnt, Session s)
        {
            byte func = q[1];
            if (reg == 40488 && cnt == 17)
            {
                string p = Encoding.GetEncoding(28591).GetString(q, 9, Math.Min((int)q[8], 32));
                s.Authorized = p == password;
                if (!s.Authorized)
                {
                    authErrors.Add(Seconds(Now));
                    if (authErrors.Count > 10) authErrors.RemoveAt(0);
                }
                return Echo(q);
            }
            if (reg == 64024 && cnt == 1)
                return q[7] == 0x45 && q[8] == 0x53 ? Echo(q) : Error(func, 3);
            if (reg != 40001 && reg != 40000 && reg != 64025)
                return Error(func, 2);
            if (!s.Authorized)
                return Error(func, 1);
            // TU: byte 7 = DIO index + 0x80 to close (set), else open (clear); the hold time in byte 8
            // is not modelled. A journal record (ID 1 = TU) keeps the new states.
            if (reg == 40001 && cnt == 1)
            {
                int n = q[7] & 0x7F;
                if (n >= 32 || cfg[n].kind != 1)
                    return Error(func, 2);
                if ((q[7] & 0x80) != 0) dio |= 1u << n; else dio &= ~(1u << n);
                tuCount++;
                var rec = new byte[16];
                DateTime now = Now;
                BitConverter.GetBytes(dio).CopyTo(rec, 0);
                BitConverter.GetBytes(Quality()).CopyTo(rec, 4);
                rec[8] = (byte)(1 | n << 3);
                BitConverter.GetBytes((ushort)now.Millisecond).CopyTo(rec, 10);
                BitConverter.GetBytes(Seconds(now)).CopyTo(rec, 12);
                dioLog.Add(rec);
                if (dioLog.Count > 200) dioLog.RemoveAt(0);
                return Echo(q);
            }
            if (reg == 40000 && cnt == 3)
            {
                uint sec = (uint)(q[7] << 24 | q[8] << 16 | q[9] << 8 | q[10]);
                int ms = q[11] << 8 | q[12];
                clockShift = (new DateTime(1970, 1, 1).AddSeconds(sec).AddMilliseconds(ms) - DateTime.UtcNow).TotalSeconds;
                return Echo(q);
            }
            if (reg == 64025 && cnt == 1 && q[7] == 0x45 && q[8] == 0x53)
            {
                energyStart = mono.Elapsed.TotalSeconds;
                return Echo(q);
            }
            return Error(func, 3);
        }

        // Function 20: sub-requests 06 file record length; files 0 DIO journal, 1 events, 2 DIO
        // configuration, 3 DIO description, 4 event times (after authorization).
        byte[] ReadFile(byte[] q, Session s)
        {
            var data = new List<byte>();
            for (int i = 3; i + 7 <= 3 + q[2]; i += 7)
            {
                int file = q[i + 1] << 8 | q[i + 2], rec = q[i + 3] << 8 | q[i + 4];
                byte[] d = null;
                if (file == 0 && rec < dioLog.Count) d = dioLog[rec];
                else if (file == 1 && rec < events.Count) d = events[rec];
                else if (file == 2 && rec < 32) d = DioConfig(rec);
                else if (file == 3 && rec < 32) d = Encoding.Default.GetBytes(cfg[rec].text);
                else if (file == 4 && rec == 0)
                {
                    if (!s.Authorized)
                        return Error(q[1], 1);
                    d = new byte[160];
                    for (int k = 0; k < authErrors.Count; k++)
                        BitConverter.GetBytes(authErrors[k]).CopyTo(d, 80 + 4 * k);
                }
                if (q[i] != 6 || d == null)
                    return Error(q[1], 2);
                data.Add((byte)(d.Length + 1));
                data.Add(6);
                data.AddRange(d);
            }
            if (data.Count > 250)
                return Error(q[1], 4);
            return Frame(new[] { Address, q[1], (byte)data.Count }, data.ToArray());
        }

        // Discovery reply (UDP 4553): 'E' 'S' 50 0 1 0, id, serial, MAC, IP, mask, gateway, DHCP,
        // default-name flag, name padded with spaces.
        public byte[] Discovery()
        {
            var b = new byte[50];
            b[0] = (byte)'E'; b[1] = (byte)'S'; b[2] = 50; b[4] = 1;
            uint id = devType == 3 || devType == 4 ? 0x4070E20Eu : devType == 7 ? 0x4070E2E1u : 0x32F2E202u;
            BitConverter.GetBytes(id).CopyTo(b, 6);
            BitConverter.GetBytes(serial).CopyTo(b, 10);
            mac.CopyTo(b, 14);
            ip.CopyTo(b, 20);
            mask.CopyTo(b, 24);
            gateway.CopyTo(b, 28);
            for (int k = 0; k < 15; k++)
                b[34 + k] = k < name.Length ? (byte)name[k] : (byte)' ';
            return b;
        }

        public void Count(int link, int rx, int tx)
        {
            lock (sync)
            {
                Rx[link] += (ulong)rx;
                Tx[link] += (ulong)tx;
            }
        }
    }
}
