/*
 * Checks the Modbus helpers on fixed bytes: the CRC-16 of a read request, big-endian register
 * decoding with scaling, raw float reads, and big-endian struct mapping.
 */
using Xunit;

namespace EnipTest.Tests
{
    public class ModbusTests
    {
        [Fact]
        public void CrcMatchesModbusAndChecksWholeFrame()
        {
            byte[] frame = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0, 0 };
            // The CRC of the first 6 bytes is 0xCDC5. Stored low byte first, it makes the CRC over
            // all 8 bytes 0, and changing any byte breaks that.
            Assert.Equal(0xCDC5, Modbus.CRC(frame, 6));
            frame[6] = 0xC5;
            frame[7] = 0xCD;
            Assert.Equal(0, Modbus.CRC(frame, 8));
            frame[3] = 1;
            Assert.NotEqual(0, Modbus.CRC(frame, 8));
        }

        [Fact]
        public void RegistersAreBigEndianAndLowWordComesFirst()
        {
            byte[] b = { 0xFF, 0x38, 0x11, 0x70, 0x00, 0x01 };
            // 0xFF38 reads as -200 signed or 65336 unsigned, and ToFloat scales these by 0.1 to
            // -20 and 6533.6.
            Assert.Equal(-200, Modbus.ToShort(b, 0));
            Assert.Equal(65336, Modbus.ToUshort(b, 0));
            // The words 0x1170 and 0x0001, low word first, give 0x00011170 = 70000, which scales
            // by 0.01 to 700.
            Assert.Equal(70000u, Modbus.ToUint(b, 2));
            Assert.Equal(-20f, Modbus.ToFloat(b, 0, 0.1, signed: true), 3);
            Assert.Equal(6533.6f, Modbus.ToFloat(b, 0, 0.1, signed: false), 1);
            Assert.Equal(700.0, Modbus.ToDouble(b, 2, 0.01, signed: false), 6);
        }

        [Fact]
        public void RawAndStructMappings()
        {
            byte[] raw = System.BitConverter.GetBytes(1.5f);
            int index = 0;
            Assert.Equal(1.5f, Modbus.RawFloat(raw, ref index));
            Assert.Equal(4, index);

            // Transform coefficients arrive big-endian: U 0.01, I 0.001, P 0.1, units 1, 0, 2.
            byte[] be = new byte[3 + 18];
            // Reversing BitConverter's bytes writes them big-endian on a little-endian host.
            // IUnit's slot at 17 is never written, so it stays zero.
            void Put(byte[] bytes, int at) { System.Array.Reverse(bytes); bytes.CopyTo(be, at); }
            Put(System.BitConverter.GetBytes(0.01f), 3);
            Put(System.BitConverter.GetBytes(0.001f), 7);
            Put(System.BitConverter.GetBytes(0.1f), 11);
            Put(System.BitConverter.GetBytes((ushort)1), 15);
            Put(System.BitConverter.GetBytes((ushort)2), 19);
            var coeffs = default(Modbus.TransformCoeffs);
            // The 18 bytes from offset 3 map, in field order, to three floats and three 16-bit
            // units.
            Modbus.CreateStructBE(be, 3, ref coeffs);
            Assert.Equal(0.01f, coeffs.U);
            Assert.Equal(0.001f, coeffs.I);
            Assert.Equal(0.1f, coeffs.P);
            Assert.Equal(1, coeffs.UUnit);
            Assert.Equal(0, coeffs.IUnit);
            Assert.Equal(2, coeffs.PUnit);
        }
    }
}
