/*
 * Supplies the scripted loopback device and the reflection helpers the form tests run on. A
 * DeviceAnswer listens on a free port and points the shared configuration and transport at itself.
 * It accepts each connection on its own thread, checks and strips the CRC of each read, records
 * the request and writes back the framed body its answer function returns. The static builders
 * make those bodies. Reflect reaches the forms' private fields and handlers, and it dismisses
 * message boxes while an action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EnipTest.Tests
{
    /// <summary>
    /// Test helper: a loopback TCP peer that answers each Modbus request (address, function,
    /// data, without CRC) with the reply body a test builds; the program reaches it through its
    /// own TCP link in Client mode, fixed address.
    /// </summary>
    sealed class DeviceAnswer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Address reads it back, which works only after
        /// Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<byte[], byte[]> answer;
        public readonly List<byte[]> Requests = new List<byte[]>();

        public string Address => "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        public DeviceAnswer(Func<byte[], byte[]> answer)
        {
            this.answer = answer;
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            // Replaces the process-wide configuration with TCP, Client mode, no autoscan and this
            // listener's address; anything set on the old source is lost.
            ENIPTestConfig.source = new ENIPTestConfig
            {
                connect = ConnectType.TCP, autoscan = false, ethConnectType = EthConnectType.Client, ip = Address,
            };
            Device.transport = Device.tcpTransport;
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // AcceptTcpClient throws once Dispose stops the listener, which ends this
                    // thread.
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Talk(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Talk(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                byte[] buf = new byte[512];
                try
                {
                    int n;
                    // Each read is expected to hold exactly one frame; bytes that don't form one
                    // with a valid CRC get no reply.
                    while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                    {
                        // The single 0x00 byte that opens a Client-mode link is no request.
                        if (n < 4 || Modbus.CRC(buf, n) != 0)
                            continue;
                        // Drops the two CRC bytes, so answer functions see address, function and
                        // data only.
                        byte[] request = buf.Take(n - 2).ToArray();
                        // Locked because each connection runs on its own thread.
                        lock (Requests)
                            Requests.Add(request);
                        byte[] body = answer(request);
                        // A null body leaves the request unanswered; nothing is written back.
                        if (body == null)
                            continue;
                        byte[] reply = Frame(body);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static byte[] Frame(byte[] body)
        {
            // A CRC taken over a whole valid frame is zero, which Talk checks; here it is appended
            // low byte first.
            ushort crc = Modbus.CRC(body, body.Length);
            return body.Concat(new[] { (byte)crc, (byte)(crc >> 8) }).ToArray();
        }

        /// <summary>
        /// A function 100/3 reply holding big-endian registers.
        /// </summary>
        public static byte[] Registers(byte function, params int[] registers)
        {
            // Address 1, the function and the byte count come first: Registers(100, 1) gives 1,
            // 100, 2, 0, 1.
            var body = new List<byte> { 1, function, (byte)(registers.Length * 2) };
            foreach (int r in registers)
                body.AddRange(new[] { (byte)(r >> 8), (byte)r });
            return body.ToArray();
        }

        /// <summary>
        /// A reply carrying raw bytes after its length byte.
        /// </summary>
        public static byte[] Block(byte function, byte[] data)
        {
            return new byte[] { 1, function, (byte)data.Length }.Concat(data).ToArray();
        }

        /// <summary>
        /// The start register is big-endian in bytes 2 and 3: 0x9E, 0x28 gives 40488.
        /// </summary>
        public static int Register(byte[] request) => (request[2] << 8) | request[3];

        /// <summary>
        /// The echo of a write request's first six bytes, from the device's own address.
        /// </summary>
        public static byte[] Echo(byte[] request) => new byte[] { 1 }.Concat(request.Skip(1).Take(5)).ToArray();

        public void Dispose()
        {
            // Stopping the listener ends Serve; connections already open keep their threads.
            listener.Stop();
        }
    }

    static class Reflect
    {
        /// <summary>
        /// Covers public and private, instance and static members, so handlers and designer fields
        /// can be reached.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, Any).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the invoked method's own exception in place of the reflection wrapper,
                // so callers such as Authorize see its message.
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        /// <summary>
        /// Runs action and closes each message box it shows; returns their texts.
        /// </summary>
        public static List<string> Messages(Action action)
        {
            var texts = new List<string>();
            // A Windows Forms timer ticks on the UI thread only while a message loop runs, such as
            // the modal loop a message box starts, so boxes shown by the action are closed from
            // within that loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Message boxes are matched by form type name, and their text is read from the
                    // private msgbox_text field.
                    if (f.GetType().Name != "MessageBoxForm")
                        continue;
                    texts.Add(Get<string>(f, "msgbox_text"));
                    f.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopped even if the action throws, so no later box is closed.
                timer.Stop();
            }
            return texts;
        }
    }
}
