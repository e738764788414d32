/*
 * Drives extension settings through WrapBridgeService and checks two things for each one: the
 * argument array of the event the call raises, and the extension's state as a later query reports
 * it. Exten wraps the per-extension query, and ParseRows turns a paged query answer into
 * pipe-joined rows through one of the Parser methods. For do-not-disturb and alarm clocks, a
 * two-number argument comes back in the event expanded to every extension between the two. The
 * Exchange collection keeps these tests from running in parallel with the other classes in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    /// <summary>
    /// The operator's settings for extensions, each answered by its event and seen again in the
    /// exchange's query answer as the screens parse it.
    /// </summary>
    [Collection("Exchange")]
    public class ExtensionTests : ExchangeTest
    {
        /// <summary>
        /// As the tests below read it, index 2 of the answer holds the name, index 3 the alarm text
        /// and index 6 the calling right.
        /// </summary>
        private object[] Exten(string exten) => Raised("QueryExtenInfoEvent", () => WrapBridgeService.BsQueryExtenInfo(exten));

        /// <summary>
        /// A delegate type is needed because the Parser methods return their rows through an out
        /// parameter, which Func cannot express.
        /// </summary>
        private delegate void RowParser(string text, out List<Array> rows);

        /// <summary>
        /// In a paged answer, index 4 is the success flag and index 3 the row text. Each parsed row
        /// is joined with '|' so that whole rows compare as single strings.
        /// </summary>
        private static IEnumerable<string> ParseRows(RowParser parse, object[] page)
        {
            Assert.True((bool)page[4]);
            parse((string)page[3], out List<Array> rows);
            return rows.Select(r => string.Join("|", r.Cast<string>()));
        }

        [Fact]
        public void AChineseNameIsReportedAndKept()
        {
            Assert.Equal(new object[] { "8005", "大堂", Op, "", true },
                Raised("ExtenNameEvent", () => WrapBridgeService.BsSetExtName("8005", "大堂")));
            Assert.Equal("大堂", Exten("8005")[2]);
        }

        [Fact]
        public void CallingRightsForAListOfExtensionsReachEachOfThem()
        {
            const string list = "8002,8003,8005";
            Assert.Equal(new object[] { list, CsExtLimit.ExtLimitInterNational, Op, "", true },
                Raised("SetExtLimitEvent", () => WrapBridgeService.BsSetExtLimit(list, (int)CsExtLimit.ExtLimitInterNational)));

            // Each listed number is checked separately. 8004 lies between them but is not listed
            // and must differ, which shows that a three-item comma list is taken item by item
            // rather than as a range.
            Parser.ParseExtsWithComma(list, out List<string> extens);
            Assert.All(extens, e => Assert.Equal(CsExtLimit.ExtLimitInterNational, Exten(e)[6]));
            Assert.NotEqual(CsExtLimit.ExtLimitInterNational, Exten("8004")[6]);
        }

        [Fact]
        public void DndIsSetForARangeCancelledAndQueried()
        {
            const string start = "2026-12-14 22:00:00", end = "2026-12-15 07:00:00";
            // The request names only 8002 and 8004, but the event reports 8002, 8003 and 8004
            // together with the status, both times and the operator.
            Assert.Equal(new object[] { "8002,8003,8004", CsExtDndStatus.ExtDndSet, start, end, Op, "", true },
                Raised("SetDndStatusEvent", () => WrapBridgeService.BsSetExtDndStatus("8002,8004", (int)CsExtDndStatus.ExtDndSet, start, end)));
            // A cancel passes empty start and end times, and the event reports them empty.
            Assert.Equal(new object[] { "8005", CsExtDndStatus.ExtDndCancel, "", "", Op, "", true },
                Raised("SetDndStatusEvent", () => WrapBridgeService.BsSetExtDndStatus("8005", (int)CsExtDndStatus.ExtDndCancel, "", "")));

            var page = Raised("QueryExtenDndEvent", () => WrapBridgeService.BsQueryExtenDND(2, "8004,8005", 0, 20, 1));
            // Each row holds the number, group, status flag, start and end. The cancelled 8005 has
            // flag 0 and empty times, while 8004 keeps the range that was set.
            Assert.Equal(new[] { "8004|Sales|1|" + start + "|" + end, "8005|Default|0||" }, ParseRows(Parser.ParseExtenDnd, page));
        }

        [Fact]
        public void AlarmsAreSetForARangeCancelledAndQueried()
        {
            const string alarm = "07:00*0*5*3*ring*2&";
            Assert.Equal(new object[] { "8001,8002,8003", alarm, Op, "", true },
                Raised("SetExtAlarmEvent", () => WrapBridgeService.BsSetExtAlarmClock("8001,8003", alarm)));
            // An empty alarm string clears the alarms of 8001, so the query below shows 8001 with
            // no alarm part.
            Assert.Equal(new object[] { "8001", "", Op, "", true },
                Raised("SetExtAlarmEvent", () => WrapBridgeService.BsSetExtAlarmClock("8001", "")));

            var page = Raised("QueryExtenClockEvent", () => WrapBridgeService.BsQueryExtenClock(2, "8001,8002", 0, 20, 1));
            // Each row splits at '*' into the number-and-group field and, when an alarm exists,
            // the alarm field. 8001 has only the first field because of the clear above.
            Assert.Equal(new[] { "8001,Front", "8002,Front|07:00,0,5,3,ring,2" }, ParseRows(Parser.ParseExtenClock, page));
            // The extension query's alarm text is in the '*'-separated form that was set, and
            // ParseAlarms turns it into one line per alarm.
            Parser.ParseAlarms((string)Exten("8002")[3], out List<string> shown);
            // Traced from the set string: the first field 07:00 is the start, the third (5) the
            // period, the sixth (2) the count and the fourth (3) the days. The leading 1 is the
            // alarm's position.
            Assert.Equal(new[] { "叫醒1      : 开始时间=07:00 叫醒周期=5分钟 叫醒次数=2 叫醒天数=3天" }, shown);
        }

        [Fact]
        public void NightServiceAndItsTransferAreSetAndQueried()
        {
            Assert.Equal(new object[] { "8001", CsExtUse.ExtUseYes, "", true },
                Raised("SetNightServiceEvent", () => WrapBridgeService.BsSetNightService("8001", (int)CsExtUse.ExtUseYes)));
            // Unlike the other setting events here, the night-service event carries no operator
            // field.
            Assert.Equal(new object[] { "8001", CsExtUse.ExtUseNo, "", true },
                Raised("SetNightServiceEvent", () => WrapBridgeService.BsSetNightService("8001", (int)CsExtUse.ExtUseNo)));
            Assert.Equal(new object[] { "8001", CsExtNightTransferType.ExtNightTransferExt, "8005", Op, "", true },
                Raised("SetNightTransferEvent", () => WrapBridgeService.BsSetNightTransfer("8001", (int)CsExtNightTransferType.ExtNightTransferExt, "8005")));
            // The transfer query reports the target set just above, with empty strings where the
            // set event had the operator.
            Assert.Equal(new object[] { "8001", CsExtNightTransferType.ExtNightTransferExt, "8005", "", "", true },
                Raised("GetNightTransferEvent", () => WrapBridgeService.BsQueryNightExten("8001")));
        }
    }
}
