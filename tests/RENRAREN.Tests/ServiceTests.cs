/*
 * Exercises the operator's records and services against the exchange. Some tests first push
 * exchange-side events through PbxExchange, such as a finished call or a wake-up result, and then
 * query them back. In the paged answers, index 3 is the row text and index 4 the success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    /// <summary>
    /// The operator's records and services: call records, the operation log, instant messages,
    /// the password and the transfer and hold tones.
    /// </summary>
    [Collection("Exchange")]
    public class ServiceTests : ExchangeTest
    {
        [Fact]
        public void CallRecordQueryListsTheCallsTheExchangeReported()
        {
            // PlayCdr runs inside an unsafe block. It hands the exchange one call record whose
            // fields come back unchanged, in the same order, as one query row.
            unsafe { PbxExchange.PlayCdr("8002", "013800", "2026-12-14 09:00:00", "2026-12-14 09:00:05", "2026-12-14 09:01:05", "60", "ANSWERED", "out"); }

            // Only the time range is filled in. Contains is used because other rows in that range
            // can also come back.
            var page = Raised("QueryCallRecordEvent", () => WrapBridgeService.BsQueryCallList(
                "2026-12-14 00:00:00", "2026-12-14 23:59:59", "", "", "", 0, "", 0, "", 0, 1));

            Parser.ParseCallRecord((string)page[3], out List<Array> rows);
            Assert.True((bool)page[4]);
            Assert.Contains("8002|013800|2026-12-14 09:00:00|2026-12-14 09:00:05|2026-12-14 09:01:05|60|ANSWERED|out",
                rows.Select(r => string.Join("|", r.Cast<string>())));
        }

        [Fact]
        public void OperationLogKeepsTheRowsOfTheTimeOperatorObjectAndTypeAsked()
        {
            // Both the name change and the calling-right change are logged. The query below must
            // return the name change only.
            Raised("ExtenNameEvent", () => WrapBridgeService.BsSetExtName("8003", "Li Na"));
            Raised("SetExtLimitEvent", () => WrapBridgeService.BsSetExtLimit("8003", (int)CsExtLimit.ExtLimitCity));

            // Today's name changes (type 2) of extension 8003 (query object 1) by Op.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            var page = Raised("QueryOperationLogEvent", () => WrapBridgeService.BsQueryOperationLog(
                today + " 00:00:00", today + " 23:59:59", 5, Op, 1, "8003", 2, 0, 1));

            Parser.ParseSetHistory((string)page[3], out List<Array> rows);
            Assert.NotEmpty(rows);
            // Columns 0, 3 and 4 hold the operator, the object and the text. Every row must match,
            // which means the calling-right change was filtered out.
            Assert.All(rows.Cast<string[]>(), row => Assert.Equal(new[] { Op, "8003", "设置分机姓名为: Li Na" }, new[] { row[0], row[3], row[4] }));
        }

        [Fact]
        public void WakeUpResultsTellSuccessAndAlarmTimeAndAreKeptBySuccess()
        {
            // Two wake-up results are pushed for 8002, one with flag "1" and one with "0". Only
            // the first may come back from the query for successful alarms.
            Raised("AlarmReportEvent", () => PbxExchange.PlayAlarmReport("8002", "2026-12-14-07-00", "1"));
            Raised("AlarmReportEvent", () => PbxExchange.PlayAlarmReport("8002", "2026-12-14-07-05", "0"));

            var page = Raised("QueryAlarmResultLogEvent", () => WrapBridgeService.BsQueryAlarmResultLog(
                " 00:00:00", " 23:59:59", (int)QueryCategory.SuccessAlarm, 1, "8002", 0, 1));

            // These rows are split by hand on '&' and '*' rather than through Parser.
            var rows = ((string)page[3]).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('*')).ToList();
            Assert.NotEmpty(rows);
            // The alarm time comes back with seconds appended and prefixed by the result kind.
            Assert.All(rows, row => Assert.Equal(new[] { "8002", "clocksucc:2026-12-14-07-00-00" }, new[] { row[1], row[3] }));
        }

        [Fact]
        public void InstantMessageIsDelivered()
        {
            // The event reports the target, type, the first flag, the text and the operator. 8002
            // does not appear in it.
            Assert.Equal(new object[] { "8001", "InstantMsg", 1, "会议改到三点", Op, true },
                Raised("SetSyncMsgEvent", () => WrapBridgeService.BsSyncMsg("8001", 1, "8002", 1, "InstantMsg", "会议改到三点")));
        }

        [Fact]
        public void PasswordChangeIsReported()
        {
            Assert.Equal(new object[] { Op, "pw", "pw2", "", true },
                Raised("ChangePasswordEvent", () => WrapBridgeService.BsChangePassword(Op, "pw", "pw2")));
            // The second change puts the old password back, so the next run starts from the same
            // password.
            Assert.Equal(new object[] { Op, "pw2", "pw", "", true },
                Raised("ChangePasswordEvent", () => WrapBridgeService.BsChangePassword(Op, "pw2", "pw")));
        }

        [Fact]
        public void TransferAndHoldTonesAreSetAndQueried()
        {
            Assert.Equal(new object[] { "8001", "music1", Op, "", true },
                Raised("SetTransToneEvent", () => WrapBridgeService.BsSetTransTone("8001", "music1")));
            Assert.Equal(new object[] { "8001", "music2", Op, "", true },
                Raised("SetHoldToneEvent", () => WrapBridgeService.BsSetHoldTone("8001", "music2")));
            // A tone query takes the tone kind and an empty second argument, and answers with the
            // file set above.
            Assert.Equal(new object[] { "transtone", "", "music1", true },
                Raised("QueryCurrentToneEvent", () => WrapBridgeService.BsQueryCurrentTone("transtone", "")));
            Assert.Equal(new object[] { "holdtone", "", "music2", true },
                Raised("QueryCurrentToneEvent", () => WrapBridgeService.BsQueryCurrentTone("holdtone", "")));
        }
    }
}
