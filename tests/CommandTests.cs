/*
 * Drives the main form's authorization and command handlers against a scripted loopback device and
 * checks both the Modbus requests they send and the results they report. Each test builds an
 * answer function, often layering its own registers over the shared Auth model, and hands it to
 * DeviceAnswer. It then opens the form through PollingTests.OpenForm and calls private handlers by
 * reflection. Assertions read DeviceAnswer.Requests for the exact request bytes, and the form's
 * tbTULog text or the thrown message for the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace EnipTest.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Authorization as the meter keeps it: status register 40488, password write to it.
        /// </summary>
        private sealed class Auth
        {
            /// <summary>
            /// Value the status read returns. A password write sets it to 1 on a match and 0
            /// otherwise, except 255, which no write changes.
            /// </summary>
            public int Status;
            public string Password = "admin";
            /// <summary>
            /// When set, a status read gets a Modbus exception reply with code 2 instead of
            /// registers.
            /// </summary>
            public bool ExceptionOnStatus;

            public byte[] Answer(byte[] r)
            {
                // Returns null for any start register but 40488, so a caller's own answer function
                // can fall through to it; function 100 is taken as the status read and anything
                // else as the password write.
                if (DeviceAnswer.Register(r) != 40488)
                    return null;
                if (r[1] == 100)
                    return ExceptionOnStatus ? new byte[] { 1, 100 | 0x80, 2 } : DeviceAnswer.Registers(100, Status);
                // The password is ASCII text whose length sits in byte 8 and which starts at byte
                // 9.
                string given = Encoding.ASCII.GetString(r, 9, r[8]);
                if (Status != 255)
                    Status = given == Password ? 1 : 0;
                return DeviceAnswer.Echo(r);
            }
        }

        /// <summary>
        /// Returns "ok" plus the number of requests the device saw, or the message of whatever
        /// Authorize threw, so each case is a single string compare.
        /// </summary>
        private static string Authorize(Auth auth, string pass)
        {
            using (var dev = new DeviceAnswer(auth.Answer))
            using (var form = PollingTests.OpenForm(dev))
            {
                // Set after DeviceAnswer's constructor, which replaces ENIPTestConfig.source and
                // would drop a password set earlier.
                ENIPTestConfig.source.pass = pass;
                try
                {
                    form.Authorize();
                    return "ok " + dev.Requests.Count;
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
        }

        [Fact]
        public void AuthorizationBranches()
        {
            // Status 1 means already authorized: one status read is expected and the wrong
            // password is never sent.
            Assert.Equal("ok 1", Authorize(new Auth { Status = 1 }, "wrong"));
            // Status 0 with the right password takes three requests, and Auth then holds status 1.
            Assert.Equal("ok 3", Authorize(new Auth(), "admin"));
            Assert.Equal(Locale.Errors.AuthBadPass, Authorize(new Auth(), "wrong"));
            // Status 255 stays 255 after the write, which must surface as the blocked message.
            Assert.Equal(Locale.Errors.AuthBlocked, Authorize(new Auth { Status = 255 }, "admin"));
            // An exception reply to the status read still ends in success after a single request.
            Assert.Equal("ok 1", Authorize(new Auth { ExceptionOnStatus = true }, "wrong"));
        }

        [Fact]
        public void TuCommandReportsEachErrorCode()
        {
            var auth = new Auth { Status = 1 };
            var tu = new List<byte[]>();
            // Requests to register 40001 are the remote-control commands; everything else goes to
            // Auth, already in status 1.
            byte[] Answer(byte[] r)
            {
                if (DeviceAnswer.Register(r) != 40001)
                    return auth.Answer(r);
                tu.Add(r);
                // Only the first five commands get scripted results; later ones, such as the
                // old-version one, are echoed.
                if (tu.Count > 5)
                    return DeviceAnswer.Echo(r);
                // The low seven bits hold the DIO number minus one, so DIO 1 gets code 0 (echo,
                // success), DIO 2 code 1, DIO 3 code 2, DIO 4 code 4 and DIO 5 code 9, each as an
                // exception reply to function 101.
                int index = r[7] & 0x7F;
                byte[] codes = { 0, 1, 2, 4, 9 };
                return codes[index] == 0 ? DeviceAnswer.Echo(r) : new byte[] { 1, 101 | 0x80, codes[index] };
            }
            using (var dev = new DeviceAnswer(Answer))
            using (var form = PollingTests.OpenForm(dev))
            {
                Reflect.Get<RadioButton>(form, "rbResetTU").Checked = true;
                Reflect.Get<NumericUpDown>(form, "udTimeTU").Value = 3;
                for (int i = 1; i <= 5; i++)
                {
                    Reflect.Get<NumericUpDown>(form, "udTUDIOIndex").Value = i;
                    Reflect.Call(form, "BtTU_Click", null, EventArgs.Empty);
                    // The first pass uses rbResetTU and every later one uses rbSetTU.
                    Reflect.Get<RadioButton>(form, "rbSetTU").Checked = true;
                }
                // Byte 7 is the index with bit 7 for rbSetTU and byte 8 is the time 3: DIO 1 reset
                // gives 0x00, DIO 2 set gives 0x80 | 1 = 0x81.
                Assert.Equal(new byte[] { 0x00, 3 }, tu[0].Skip(7).ToArray());
                Assert.Equal(new byte[] { 0x81, 3 }, tu[1].Skip(7).ToArray());
                // Before 2.5.0.7 the index has 4 bits and closing is bit 4.
                Device.softVer = 0x02040007;
                // With the older version, DIO 3 set is packed as bit 4 plus index 2: 0x10 | 0x02 =
                // 0x12.
                Reflect.Get<NumericUpDown>(form, "udTUDIOIndex").Value = 3;
                Reflect.Call(form, "BtTU_Click", null, EventArgs.Empty);
                Assert.Equal(0x12, tu[5][7]);
                // Each log line pairs the command with the text for its code; code 9 has no text
                // of its own and shows the generic error with the number.
                string[] log = Reflect.Get<TextBox>(form, "tbTULog").Text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(Locale.MainForm.DO + " ON (DIO 1):\t" + Locale.MainForm.TuDone, log[0]);
                Assert.EndsWith("OFF (DIO 2):\t" + Locale.Errors.TuCmdBad, log[1]);
                Assert.EndsWith(Locale.Errors.TuAdrNotFound, log[2]);
                Assert.EndsWith(Locale.Errors.TuCmdFiled, log[3]);
                Assert.EndsWith(Locale.Errors.TuErr + " (9)", log[4]);
            }
        }

        [Fact]
        public void ServiceCommandsSendTheirRequestsAndReport()
        {
            // Registers 40000, 64024, 64025 and 64018 are echoed as successful writes; the rest go
            // to Auth, already authorized.
            var auth = new Auth { Status = 1 };
            bool energyRefused = false;
            byte[] Answer(byte[] r)
            {
                int reg = DeviceAnswer.Register(r);
                if (reg == 64025 && energyRefused)
                    return new byte[] { 1, 101 | 0x80, 1 };
                if (reg == 40000 || reg == 64024 || reg == 64025 || reg == 64018)
                    return DeviceAnswer.Echo(r);
                return auth.Answer(r);
            }
            using (var dev = new DeviceAnswer(Answer))
            using (var form = PollingTests.OpenForm(dev))
            {
                // Taken before the handlers run, so the seconds they send must fall within two of
                // it.
                uint now = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                foreach (string handler in new[] { "BtSync_Click", "BtUSBCOM_Click", "BtRstEnergy_Click", "BtDevReset_Click" })
                    Reflect.Call(form, handler, null, EventArgs.Empty);
                // Only the repeated energy reset meets the refusal on 64025, so the first four
                // handlers all succeed.
                energyRefused = true;
                Reflect.Call(form, "BtRstEnergy_Click", null, EventArgs.Empty);

                byte[] sync = dev.Requests.First(r => DeviceAnswer.Register(r) == 40000);
                // The time is a big-endian 32-bit count starting at byte 7 of the write to 40000.
                uint sent = (uint)(sync[7] << 24 | sync[8] << 16 | sync[9] << 8 | sync[10]);
                Assert.InRange(sent, now - 2, now + 2);
                // From byte 1 on: function 6 writing 0x4553 to 0xFA12, which is 64018.
                Assert.Contains(dev.Requests, r => r.Skip(1).SequenceEqual(new byte[] { 6, 0xFA, 0x12, 0x45, 0x53 }));
                // Function 101 to 0xFA18, which is 64024, carrying the bytes 0, 1, 2 and then
                // 0x4553.
                Assert.Contains(dev.Requests, r => r.Skip(1).SequenceEqual(new byte[] { 101, 0xFA, 0x18, 0, 1, 2, 0x45, 0x53 }));
                string log = Reflect.Get<TextBox>(form, "tbTULog").Text;
                Assert.Contains(Locale.MainForm.TimeSyncOK, log);
                Assert.Contains(Locale.MainForm.UsbComOK, log);
                Assert.Contains(Locale.MainForm.EnergyResetOK, log);
                Assert.Contains(Locale.MainForm.ResetOK, log);
                // The refused reset runs last, so its failure text ends the log.
                Assert.EndsWith(Locale.Errors.EnergyResetFiled + "\r\n", log);
            }
        }
    }
}
