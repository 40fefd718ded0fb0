using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnipTest
{
    /// <summary>
    /// Modbus frame helpers. Registers arrive big-endian; a 32-bit value is two registers with the
    /// low word first. Blocks mapped with CreateStruct are raw little-endian memory.
    /// </summary>
    public static class Modbus
    {
        public class Data
        {
            public float Ua, Ub, Uc, U, Uab, Ubc, Uca, Ul;
            public float Ia, Ib, Ic, I;
            public float Pa, Pb, Pc, P, Qa, Qb, Qc, Q, Sa, Sb, Sc, S;
            public float Ua1, Ub1, Uc1, U1, Uab1, Ubc1, Uca1, Ul1;
            public float Ia1, Ib1, Ic1, I1;
            public float Pa1, Pb1, Pc1, P1, Qa1, Qb1, Qc1, Q1, Sa1, Sb1, Sc1, S1;
            public float cosa, cosb, cosc, cos;
            public float F, T, THD;
            public float Uz, Up, Un, KuU, KdU;
            public float Iz, Ip, In, KuI, KdI;
            public float P0, Q0;
            public float E_Ua, E_Ub, E_Uc, E_I0;
            public float angleAB, angleBC, angleCA;
            public float Ext1, Ext2, Ext3, Ext4, Ext5, Ext6, Ext7, Ext8, Ext9, Ext10;
            public float reserv;
            public double WPp, WPm, WQp, WQm;
            public uint DIO;
            public uint time;
            public ushort ms;
            public ushort diagnostic;
        }

        /// <summary>
        /// Transform coefficients block, register 60011, 9 registers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct TransformCoeffs
        {
            public float U;
            public float I;
            public float P;
            public ushort UUnit;
            public ushort IUnit;
            public ushort PUnit;
        }

        /// <summary>
        /// Modbus CRC-16 (init 0xFFFF, polynomial 0xA001) of the first count bytes; a whole frame
        /// with its own CRC gives 0.
        /// </summary>
        public static ushort CRC(byte[] bytes, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= bytes[i];
                for (int b = 0; b < 8; b++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        public static ushort ToUshort(byte[] bytes, int index)
        {
            return (ushort)((bytes[index] << 8) | bytes[index + 1]);
        }

        public static short ToShort(byte[] bytes, int index)
        {
            return (short)ToUshort(bytes, index);
        }

        /// <summary>
        /// Two registers, the first the low word.
        /// </summary>
        public static uint ToUint(byte[] bytes, int index)
        {
            return ToUshort(bytes, index) | ((uint)ToUshort(bytes, index + 2) << 16);
        }

        public static float ToFloat(byte[] bytes, int index, double scale, bool signed)
        {
            return (float)((signed ? ToShort(bytes, index) : ToUshort(bytes, index)) * scale);
        }

        public static double ToDouble(byte[] bytes, int index, double scale, bool signed)
        {
            uint value = ToUint(bytes, index);
            return (signed ? (int)value : (double)value) * scale;
        }

        /// <summary>
        /// A raw little-endian float at index; index moves past it.
        /// </summary>
        public static float RawFloat(byte[] bytes, ref int index)
        {
            float value = BitConverter.ToSingle(bytes, index);
            index += 4;
            return value;
        }

        public static void CreateStruct<T>(byte[] bytes, int index, ref T value) where T : struct
        {
            value = MainForm.CreateStruct<T>(bytes, index);
        }

        /// <summary>
        /// As CreateStruct, with each numeric field stored big-endian.
        /// </summary>
        public static void CreateStructBE<T>(byte[] bytes, int index, ref T value) where T : struct
        {
            byte[] copy = new byte[bytes.Length];
            Array.Copy(bytes, copy, bytes.Length);
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!field.FieldType.IsPrimitive)
                    continue;
                int offset = index + (int)Marshal.OffsetOf(typeof(T), field.Name);
                Array.Reverse(copy, offset, Marshal.SizeOf(field.FieldType));
            }
            value = MainForm.CreateStruct<T>(copy, index);
        }
    }
}
