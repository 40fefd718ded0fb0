/*
 * Drives the form's two journal readers against a scripted device that answers each request by
 * Modbus function code and register or file number. The DIO journal test reads a record count,
 * fetches the records with function 20 file reads, and checks the grid text for each record. It
 * then reads again as older firmware, calls the sort handler and clears the journal. The event
 * journal test merges a fixed table of time slots with event records. Requests the scripts do not
 * match fall through to the shared configuration answer and to the answer for register 40488.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EnipTest.Tests
{
    public class JournalTests
    {
        /// <summary>
        /// Answers a function 100 read of register 40488 with one register holding 1. Every other
        /// request gets null, so each script can end its chain with this method.
        /// </summary>
        private static byte[] Authorized(byte[] r) => r[1] == 100 && DeviceAnswer.Register(r) == 40488 ? DeviceAnswer.Registers(100, 1) : null;

        /// <summary>
        /// A 16-byte DIO journal record.
        /// </summary>
        private static byte[] DioRecord(int k)
        {
            // Record layout, all little-endian: a 4-byte state mask, a 4-byte quality mask, a byte
            // packing id with index << 3, a flags byte, the 16-bit value 123 that the time cell
            // ends with, and a 32-bit time of 1700000000 + k.
            int index = k % 4, id = 2, flags = 0;
            uint quality = k == 4 ? 0 : 0xFFFFFFFF;
            // Records 1–4 each change one field: k = 1 gets id 0, k = 2 gets flags 1, k = 3 gets
            // id 6 with flags, and k = 4 gets an all-zero quality mask. All other records use id 2
            // and a full quality mask.
            if (k == 1) id = 0;
            if (k == 2) flags = 1;
            if (k == 3) { id = 6; flags = (0x10 | 2) << 3; }
            // Only even k set a state bit, 1 << (k % 4). For example, k = 6 gives index 2 and mask
            // 4, while k = 1 gives mask 0.
            return BitConverter.GetBytes(k % 2 == 0 ? 1u << index : 0u).Concat(BitConverter.GetBytes(quality))
                .Concat(new[] { (byte)(id | index << 3), (byte)flags }).Concat(BitConverter.GetBytes((ushort)123))
                .Concat(BitConverter.GetBytes(1700000000u + (uint)k)).ToArray();
        }

        [Fact]
        public void DioJournalIsReadInChunksAndCleared()
        {
            byte[] Answer(byte[] r)
            {
                // The record count is one register holding 12.
                if (r[1] == 3 && DeviceAnswer.Register(r) == 60003)
                    return DeviceAnswer.Registers(3, 12);
                // A function 6 write to 60003 carrying these two value bytes is the clear command,
                // and it is echoed back. Any other write falls through.
                if (r[1] == 6 && DeviceAnswer.Register(r) == 60003 && r[4] == 0x45 && r[5] == 0x53)
                    return DeviceAnswer.Echo(r);
                // Function 20 read of file 0. Each 7-byte sub-request at offset s carries the low
                // byte of its record number at s + 4 and its length in registers at s + 6. Each
                // reply entry is its length (the record bytes plus the reference byte), reference
                // type 6, then the record.
                if (r[1] == 20 && r[5] == 0)
                {
                    var data = new List<byte>();
                    for (int s = 3; s < r.Length; s += 7)
                    {
                        // Records of 6 registers, before 2.0.0.6, have no quality mask.
                        byte[] rec = DioRecord(r[s + 4]);
                        // Take(4) followed by Skip(8) drops bytes 4–7, which leaves 12 bytes and
                        // an entry length of 13.
                        if (r[s + 6] == 6)
                            rec = rec.Take(4).Concat(rec.Skip(8)).ToArray();
                        data.AddRange(new byte[] { (byte)(rec.Length + 1), 6 }.Concat(rec));
                    }
                    return DeviceAnswer.Block(20, data.ToArray());
                }
                return PollingTests.DioConfigAnswer(r) ?? Authorized(r);
            }
            using (var dev = new DeviceAnswer(Answer))
            using (var form = PollingTests.OpenForm(dev))
            {
                Reflect.Call(form, "BtReadTSLog_Click", null, EventArgs.Empty);
                var grid = Reflect.Get<DataGridView>(form, "dgLog");
                Assert.Equal(12, grid.Rows.Count);
                // The 12 records arrive in two function 20 requests of 10 and 2 sub-requests. Each
                // count is the request's byte count r[2] divided by 7 bytes per sub-request.
                Assert.Equal(new[] { 10, 2 }, dev.Requests.Where(r => r[1] == 20 && r[5] == 0).Select(r => r[2] / 7));
                // Rows 0–4 line up with records 0–4, and each is checked on the cell its changed
                // field affects.
                Assert.Equal("DIO1 -> ON", grid.Rows[0].Cells[1].Value);
                Assert.Equal("Int TU1", grid.Rows[0].Cells[2].Value);
                Assert.EndsWith(":123", (string)grid.Rows[0].Cells[3].Value);
                Assert.Equal("0x00000001", grid.Rows[0].Cells[4].Value);
                Assert.Equal("RcbEvent", grid.Rows[1].Cells[1].Value);
                Assert.Equal("Integrity. RCB: 2", grid.Rows[1].Cells[2].Value);
                Assert.Equal("Device OFF! ", grid.Rows[2].Cells[5].Value);
                Assert.Equal(" ErrRTC -> ON", grid.Rows[3].Cells[2].Value);
                Assert.Equal("DIO Invalid! ", grid.Rows[4].Cells[5].Value);

                Device.softVer = 0x01030005;
                Reflect.Call(form, "BtReadTSLog_Click", null, EventArgs.Empty);
                Assert.Equal(12, grid.Rows.Count);
                Assert.Equal("", grid.Rows[4].Cells[5].Value);
                // Mono's grid sorts without raising SortCompare, so the event column's handler is
                // called here as the grid calls it on Windows.
                var sort = new DataGridViewSortCompareEventArgs(grid.Columns["clEvent"], "RcbEvent", "DIO1 -> ON", 1, 0);
                // Row 1 ("RcbEvent") is compared with row 0 ("DIO1 -> ON"). A negative result puts
                // row 1 first even though its text sorts after row 0's, so the handler does not
                // order rows by text alone.
                Reflect.Call(form, "DgTSSortCompare", grid, sort);
                Assert.True(sort.SortResult < 0);

                // Clearing sends a function 6 write, and row 0 then shows the empty-journal text.
                Reflect.Call(form, "BtClearTSLog_Click", null, EventArgs.Empty);
                Assert.Equal(Locale.Logs.LogDioEmpty, grid.Rows[0].Cells[0].Value);
                Assert.Contains(dev.Requests, r => r[1] == 6);
            }
        }

        [Fact]
        public void EventJournalMergesTimesAndRecordsNewestFirst()
        {
            // Forty 4-byte time slots come from file 4, and only slots 0 and 25 are non-zero. The
            // four-row result shows that zero slots add no rows.
            var times = new byte[160];
            BitConverter.GetBytes(1000u).CopyTo(times, 0);         // firmware update
            BitConverter.GetBytes(3000u).CopyTo(times, 25 * 4);    // authorization error
            // The event records for file 1, picked by the low byte of the record number, r[7].
            var events = new[] { (code: 0, time: 2000u), (code: 1, time: 4000u) };
            byte[] Answer(byte[] r)
            {
                // The reply header is address 1, function 20, byte count 162, entry length 161 and
                // reference 6, followed by the 160 slot bytes.
                if (r[1] == 20 && r[5] == 4)
                    return new byte[] { 1, 20, 162, 161, 6 }.Concat(times).ToArray();
                if (r[1] == 3 && DeviceAnswer.Register(r) == 60004)
                    return DeviceAnswer.Registers(3, events.Length);
                if (r[1] == 20 && r[5] == 1)
                {
                    var e = events[r[7]];
                    // Each record is 8 bytes: the code byte, three zero bytes, then the
                    // little-endian time.
                    return new byte[] { 1, 20, 10, 9, 6, (byte)e.code, 0, 0, 0 }.Concat(BitConverter.GetBytes(e.time)).ToArray();
                }
                return Authorized(r);
            }
            using (var dev = new DeviceAnswer(Answer))
            using (var form = PollingTests.OpenForm(dev))
            {
                Reflect.Call(form, "BtReadEventLog_Click", null, EventArgs.Empty);
                var grid = Reflect.Get<DataGridView>(form, "dgLog");
                // Merged newest first: 4000 (code 1), 3000 (slot 25), 2000 (code 0), then 1000
                // (slot 0).
                Assert.Equal(new object[] { Locale.Logs.EventOn, Locale.Logs.EventAuthErr, Locale.Logs.EventReset, Locale.Logs.EventFwUpdate },
                    grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[1].Value));
                // Row 0's time is 4000 seconds after the DateTime epoch built here, shown in
                // DateTime.ToString's default format.
                Assert.Equal(new DateTime(1970, 1, 1).AddSeconds(4000).ToString(), grid.Rows[0].Cells[2].Value);
            }
        }
    }
}
