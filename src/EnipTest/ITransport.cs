/*
 * Defines connection-type enums and an ITransport contract for byte-level I/O: open a named
 * device, write Modbus or raw frames, read a Modbus frame with its length returned through an out
 * count, and adjust the read timeout.
 */
namespace EnipTest
{
    public enum EthConnectType
    {
        HTTP = 0,
        Client = 1,
        RS485 = 2
       
    }

    public enum ComParity
    {
        Auto = 0,
        None = 1,
        Even = 2,
        Odd = 3
    }

    public enum ConnectType
    {
        USB = 0,
        TCP = 1,
        COM = 2
    }

    public interface ITransport
    {
        bool Open(string device);
        void Close();
        bool WriteModbus(byte[] bytes, int count);
        bool WriteRAW(byte[] bytes, int count);
        bool ReadModbus(byte[] bytes, out int count);
        void SetReadTimeout(int ms);
        void ResetReadTimeout();
        string[] UpdateDeviceList();
    }
}
