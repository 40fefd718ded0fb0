/*
 * Decodes a packed byte record into a TDIOConfig. SetDIOCfg reads a four-byte header and uses its
 * id to pick one payload decoder. It copies the next fixed number of bytes into a buffer of that
 * decoder's size, so each decoder reads from offset zero. The decoders fill their structure
 * through ref in byte order, building multi-byte integers low byte first. spSource is a separate
 * name table that no method here reads.
 */
using System;


namespace DIO
{
    public class DIOMethods
    {

        /// <summary>
        /// Reads a 10-byte layout: six single-byte fields, then autoTU as two bytes low first, then
        /// extDevIndex and indexTU.
        /// </summary>
        private static void SetTUCfg(byte []data, ref TTUConfig tucfg)
        {
            int i = 0;
            tucfg.mode = data[i++];
            tucfg.index_unused = data[i++];
            tucfg.blockDIO  = data[i++];
            tucfg.holdTime  = data[i++];
            tucfg.allowBoth  = data[i++];
            tucfg.useAutoTU  = data[i++];
            tucfg.autoTU  = data[i++];
            tucfg.autoTU  |= (ushort)(data[i++] << 8);

            tucfg.extDevIndex  = data[i++];
            tucfg.indexTU = data[i++];

            // When both indexes arrive as zero, index_unused is split into a pair; for example 5
            // gives extDevIndex 2 and indexTU 1, while 0 leaves both zero.
            if (tucfg.extDevIndex == 0 && tucfg.indexTU == 0)
            {
                if (tucfg.index_unused != 0)
                {
                    tucfg.extDevIndex = (byte)(tucfg.index_unused / 2);
                    tucfg.indexTU = (byte)(tucfg.index_unused % 2);
                }
            }
            // For non-Panel devices whose softVer is below this threshold, modes 1 and 2 take
            // indexTU straight from index_unused and override any split above; with index_unused
            // 5, indexTU becomes 5 while extDevIndex can stay 2 from the split.
            if (EnipTest.Device.id != EnipTest.Device.PID.Panel && EnipTest.Device.softVer < 50331658)
            {
                if (tucfg.mode == 1 || tucfg.mode == 2)
                {
                    tucfg.indexTU = tucfg.index_unused; //for with 16 TUs
                }
            }
        }

        /// <summary>
        /// Reads a 13-byte layout: ten single-byte fields, dpErrTime as two bytes low first, then
        /// dpProcess.
        /// </summary>
        private static void SetTSCfg(byte []data, ref TTSConfig tscfg)
        {
            int i = 0;
            tscfg.hw = data[i++];
            tscfg.hw_ts = data[i++];
            tscfg.power_type = data[i++];
            tscfg.sample_period = data[i++];
            tscfg.sample_count = data[i++];
            tscfg.on_voltage = data[i++];
            tscfg.off_voltage = data[i++];
            tscfg.invert = data[i++];
            tscfg.extDevIndex = data[i++];
            tscfg.extTSIndex = data[i++];
            // Bytes are combined low byte first, so 0x10 followed by 0x02 gives 16 + 2*256 = 528.
            tscfg.dpErrTime= (ushort)((data[i] + data[i + 1] * 256)); i += 2;
            tscfg.dpProcess = data[i++];
            
        }

        /// <summary>
        /// Reads four single-byte fields followed by three 4-byte floats at offsets 4, 8 and 12, 16
        /// bytes in all.
        /// </summary>
        private static void SetSPCfg(byte[] data, ref TSPConfig spcfg)
        {
            int i = 0;
            spcfg.sourse = data[i++];
            spcfg.module = data[i++];
            spcfg.mode = data[i++];
            spcfg.delay = data[i++];
            // BitConverter decodes in the host machine's byte order, so the float values depend on
            // that order rather than on a fixed one.
            spcfg.thershold_hi = BitConverter.ToSingle(data, i); i += sizeof(System.Single); ;
            spcfg.thershold = BitConverter.ToSingle(data, i); i += sizeof(System.Single); ;
            spcfg.histeresis = BitConverter.ToSingle(data, i);

        }


        /// <summary>
        /// Reads a 32-byte layout: a 6-byte address, two single bytes, six 16-bit fields low first,
        /// a 4-byte ConfRev, a 16-bit DatSet, ignorVLAN and five index bytes.
        /// </summary>
        private static void SetGOCfg(byte[] data, ref TGooseSubscriber gocfg)
        {
            int i = 0;
            // A new array is allocated on each call, so the address stored in gocfg does not share
            // storage with the data buffer.
            byte []DstAddr = new byte[6];
            Array.Copy(data, DstAddr, DstAddr.Length); i += 6;
            gocfg.DstAddress.Addr  = DstAddr;
            gocfg.DstAddress.PRIORITY = data[i++];
            gocfg.DstAddress.resv = data[i++];
            gocfg.DstAddress.VID = data[i++];
            gocfg.DstAddress.VID |= (UInt16)(data[i++] << 8);
            gocfg.DstAddress.APPID = data[i++];
            gocfg.DstAddress.APPID |= (UInt16)(data[i++] << 8);
            gocfg.Ied = data[i++];
            gocfg.Ied |= (UInt16)(data[i++] << 8);
            gocfg.Ld = data[i++];
            gocfg.Ld |= (UInt16)(data[i++] << 8);
            gocfg.Name = data[i++];
            gocfg.Name |= (UInt16)(data[i++] << 8);
            gocfg.GoID = data[i++];
            gocfg.GoID |= (UInt16)(data[i++] << 8);

            // ConfRev starts at offset 20 and is read in host byte order through BitConverter,
            // unlike the hand-assembled 16-bit fields.
            gocfg.ConfRev = BitConverter.ToUInt32(data, i); i += sizeof(UInt32);
            gocfg.DatSet = data[i++];
            gocfg.DatSet |= (UInt16)(data[i++] << 8);

            gocfg.ignorVLAN = data[i++];

            gocfg.ExternalDI.GooseSubscriberIndex = data[i++];
            gocfg.ExternalDI.SPS_DataSetParameterIndex = data[i++];
            gocfg.ExternalDI.StVal_DataSetParameterIndex = data[i++];
            gocfg.ExternalDI.q_DataSetParameterIndex = data[i++];
            gocfg.ExternalDI.t_DataSetParameterIndex = data[i++];



        }

        /// <summary>
        /// The data array must hold the 4-byte header plus the payload for its id: 14 bytes in
        /// total for TU, 17 for TS, 20 for setpoints, 36 for GOOSE and 6 for logic or diagnostic. A
        /// shorter array makes Array.Copy or the indexing throw.
        /// </summary>
        public static void SetDIOCfg(byte[] data, ref TDIOConfig cfg)
        {
            int i = 0;
            // Each buffer length equals the number of bytes its decoder reads, so every decoder
            // starts at index 0 of its own copy.
            byte []tu = new byte[10];
            byte[] ts = new byte[13];
            byte[] sp = new byte[16];
            byte[] go = new byte[32];
            cfg.control.id = (TDIOID)data[i++];
            cfg.control.enabled = data[i++];
            cfg.control.descrIndex = (UInt16)data[i++];
            cfg.control.descrIndex |= (UInt16)(data[i++] << 8);

            // Only the member matching id is written; the other members of cfg keep whatever
            // values they held before the call.
            switch (cfg.control.id)
            {
                case TDIOID.idTU:
                    Array.Copy(data, i, tu, 0, tu.Length);
                    SetTUCfg(tu, ref cfg.tu);
                    break;
                case TDIOID.idTS:
                    Array.Copy(data, i, ts, 0, ts.Length);
                    SetTSCfg(ts, ref cfg.ts);
                    break;
                case TDIOID.idSetpoint:
                    Array.Copy(data, i, sp, 0, sp.Length);
                    SetSPCfg(sp, ref cfg.sp);
                    break;
                case TDIOID.idGOOSE:
                    Array.Copy(data, i, go, 0, go.Length);
                    SetGOCfg(go, ref cfg.go);
                    break;
                case TDIOID.idLogic:
                    // Logic and diagnostic each carry a single 16-bit value, read in place from
                    // data, low byte first.
                    cfg.logic = data[i];
                    cfg.logic |= (UInt16)(data[i + 1] << 8);
                    break;
                case TDIOID.idDiagnostic:
                    cfg.diagnostic = data[i];
                    cfg.diagnostic |= (UInt16)(data[i + 1] << 8);
                    break;
                // An unknown id leaves only the header fields set.
                default:
                    break;


            }
        }

        /// <summary>
        /// Names are looked up by position; in the inline comments, the hex value is four times the
        /// index where one is given.
        /// </summary>
        public static string []spSource = {
        /* 0    0*/	"Ua",
        /* 1    4*/	"Ub",
        /* 2    8*/	"Uc",
        /* 3    c*/	"Uav",
        /* 4   10*/	"Uab",
        /* 5   14*/	"Ubc",
        /* 6   18*/	"Uca",
        /* 7   1c*/	"Ulav", 
        /* 8   20*/	"Ia",
        /* 9   24*/	"Ib",
        /* 10  28*/	"Ic",
        /* 11  2c*/	"Iav",
        /* 12  30*/	"Pa",
        /* 13  34*/	"Pb",
        /* 14  38*/	"Pc",
        /* 15  3c*/	"Psum",
        /* 16  40*/	"Qa",
        /* 17  44*/	"Qb",
        /* 18  48*/	"Qc",
        /* 19  4c*/	"Qsum",
        /* 20  50*/	"Sa",
        /* 21  54*/	"Sb",
        /* 22  58*/	"Sc",
        /* 23  5c*/	"Ssum",

        /* 24  60*/	"U1a",
        /* 25  64*/	"U1b",
        /* 26  68*/	"U1c",
        /* 27  6c*/	"U1av",
        /* 28  70*/	"U1ab",
        /* 29  74*/	"U1bc",
        /* 30  78*/	"U1ca",
        /* 31  7c*/	"U1lav",

        /* 32  80*/	"I1a",
        /* 33  84*/	"I1b",
        /* 34  88*/	"I1c",
        /* 35  8c*/	"I1av",

        /* 36  90*/	"P1a",
        /* 37  94*/	"P1b",
        /* 38  98*/	"P1c",
        /* 39  9c*/	"P1sum",

        /* 40  a0*/	"Q1a",
        /* 41  a4*/	"Q1b",
        /* 42  a8*/	"Q1c",
        /* 43  ac*/	"Q1sum",

        /* 44  b0*/	"S1a",
        /* 45  b4*/	"S1b",
        /* 46  b8*/	"S1c",
        /* 47  bc*/ "S1sum",

        /* 48  c0*/ "COSa",
        /* 49  c4*/ "COSb",
        /* 50  c8*/ "COSc",
        /* 51  cc*/ "COSav",

        /* 52  d0*/ "F",
        /* 53  d4*/ "Up0",
        /* 54  d8*/ "Up1",
        /* 55  dc*/ "Up2",
        /* 56  e0*/ "KuU",
        /* 57  e4*/ "KdU",
        /* 58  e8*/ "Ip0",
        /* 59  ec*/ "Ip1",
        /* 60  f0*/ "Ip2",
        /* 61  f4*/ "KuI",
        /* 62  f8*/ "KdI",
        /* 63  fc*/ "THD",
        /* 64 100*/	"T",
        
        /* 65 104*/ "La",
        /* 66 108*/ "Lb",
        /* 67 10c*/ "Lc",
        
        /* 68 110*/	"Ext4",
        /* 69 114*/	"P0",
        /* 70 118*/	"Diag",
        /* 71 11c*/	"Q0",

        /* 72 120*/	"WP+",
        /* 73 124*/	"WP-",
        /* 74 128*/	"WQ+",
        /* 75 12c*/	"WQ-",

        /* 76 130*/	"Ext1",
        /* 77 ----*/	"Ext2",
        /* 78 ----*/	"Ext3",
        /* 79 ----*/	"Ext4",
        /* 80 ----*/	"Ext5",
        /* 81 ----*/	"Ext6",
        /* 82 ----*/	"Ext7",
        /* 83 ----*/	"Ext8",
        /* 84 ----*/	"Ext9",
        /* 85 ----*/	"Ext10"
        };
    }
}
