/*
 * Checks that each call-control request, and each event the exchange raises without a request,
 * reaches the sink with the expected values. Requests and ExchangeEvents feed the two theories
 * with rows of an event name, an action and the expected values, which are compared with what
 * Raised reads from the first matching event. Two facts follow a sequence: a talking call followed
 * by a transfer and two switches, and a three-line script whose events are watched in order.
 */
using System;
using System.Collections.Generic;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    /// <summary>
    /// The connection and the operator's call controls, whose events carry the numbers and ids
    /// sent, and the call events the exchange starts, which arrive with their fields.
    /// </summary>
    [Collection("Exchange")]
    public class CallTests : ExchangeTest
    {
        /// <summary>
        /// Expected values are the Get method's out parameters, in order, and most rows end with an
        /// empty string and true, as the bind reply ends with its error text and success flag. Some
        /// arguments are not echoed: CancelTransfer drops the target 8002 and ForceBreak drops its
        /// last argument "2", while ForceInsert keeps its "1". Pause and resume share
        /// PauseServiceEvent and differ only in the final flag: true for a pause, false for a
        /// resume.
        /// </summary>
        public static IEnumerable<object[]> Requests() => new[]
        {
            Job("ConnectPbxSocketEvent", () => WrapBridgeService.BsConnectSocket(string.Empty), true),
            Job("HeartBeatEvent", () => WrapBridgeService.BsHeartBeat("op1", "8001"), true),
            Job("CallOutEvent", () => WrapBridgeService.BsCallOut("8001", "c1", "013900", "id9"), "8001", "c1", "013900", "id9", "", true),
            Job("CancelCallOutEvent", () => WrapBridgeService.BsCancelCallOut("8001", "c1"), "8001", "c1", "", true),
            Job("CancelTransferEvent", () => WrapBridgeService.BsCancelTransfer("8001", "8002", "c1"), "8001", "c1", "", true),
            Job("HoldEvent", () => WrapBridgeService.BsHold("8001", "c1", "013900", "c2"), "8001", "c1", "013900", "c2", "", true),
            Job("CancelHoldEvent", () => WrapBridgeService.BsCancelHold("8001", "c1", "013900", "c2"), "8001", "c1", "013900", "c2", "", true),
            Job("AnswerQueCallInEvent", () => WrapBridgeService.BsAnsQueCallIn("013900", "c2", "8001", "c1"), "013900", "c2", "8001", "c1", "", true),
            Job("PickUpEvent", () => WrapBridgeService.BsPickup("8001", "8003"), "8001", "8003", "", true),
            Job("ForceInsertEvent", () => WrapBridgeService.BsForceInsert("8001", "c1", "8003", "1"), "8001", "c1", "8003", "1", "", true),
            Job("CancelForceInsertEvent", () => WrapBridgeService.BsCancelForceInsert("8001", "c1"), "8001", "c1", "", true),
            Job("ForceBreakEvent", () => WrapBridgeService.BsForceBreak("8001", "c1", "8003", "2"), "8001", "c1", "8003", "", true),
            Job("CancelForceBreakEvent", () => WrapBridgeService.BsCancelForceBreak("8001", "c1"), "8001", "c1", "", true),
            Job("ExtenSpyEvent", () => WrapBridgeService.BsExtenSpy("8001", "c1", "8003"), "8001", "c1", "8003", "", true),
            Job("CancelExtenSpyEvent", () => WrapBridgeService.BsCancelExtenSpy("8001", "c1"), "8001", "c1", "", true),
            Job("VoiceMessageEvent", () => WrapBridgeService.BsVoiceMessage("013900", "8003", "c2"), "013900", "8003", "c2", true),
            Job("PauseServiceEvent", () => WrapBridgeService.BsPauseService("8001"), "8001", "", true, true),
            Job("PauseServiceEvent", () => WrapBridgeService.BsResumeService("8001"), "8001", "", true, false),
        };

        /// <summary>
        /// These rows call the exchange's Play methods, which raise events without any request.
        /// Joining and leaving a queue share CallWaitQueueEvent and are told apart by the last
        /// flag. Enum arguments such as CsExtStatus.ExtRing come back as the same enum value.
        /// </summary>
        public static IEnumerable<object[]> ExchangeEvents() => new[]
        {
            Job("CallInEvent", () => PbxExchange.PlayCallIn("013900", "8001"), "013900", "8001"),
            Job("CanceCallInEvent", () => PbxExchange.PlayCallInCancel("013900", "8001"), "013900", "8001"),
            Job("CallTalkEvent", () => PbxExchange.PlayCallTalk("013900", "c2", "8001", "c1"), "013900", "c2", "8001", "c1"),
            Job("CallEndEvent", () => PbxExchange.PlayCallEnd("013900", "8001", "65"), "013900", "8001", "65"),
            Job("ExtStatusChangeEvent", () => PbxExchange.PlayExtStatusChange("8003", "ch3", CsExtStatus.ExtRing, "013900", "c2"),
                "8003", "ch3", CsExtStatus.ExtRing, "013900", "c2"),
            Job("CallCdrEvent", () => PbxExchange.PlayCdr("013900", "8001", "09:00:00", "09:00:04", "09:01:04", "60", "ANSWERED", "in"),
                "013900", "8001", "09:00:00", "09:00:04", "09:01:04", "60", "ANSWERED", "in"),
            Job("CallWaitQueueEvent", () => PbxExchange.PlayCallJoinQueue("013900", "c2", CsCallStatus.CallNew), "013900", "c2", CsCallStatus.CallNew, true),
            Job("CallWaitQueueEvent", () => PbxExchange.PlayCallLeaveQueue("013900", "c2", CsCallStatus.CallBack), "013900", "c2", CsCallStatus.CallBack, false),
            Job("AlarmReportEvent", () => PbxExchange.PlayAlarmReport("8004", "2026-12-14-07-00", "1"), "8004", "2026-12-14-07-00", "1"),
            Job("VoiceMessageUpdateEvent", () => PbxExchange.PlayMessageUpdate("8004", 2, 1), "8004", 2, 1),
            Job("AlarmUpdateEvent", () => PbxExchange.PlayAlarmUpdate("8004", "06:30*0*5*1*0*1&"), "8004", "06:30*0*5*1*0*1&"),
            Job("CheckInEvent", () => PbxExchange.PlayCheckIn("8005", "Guest", CsExtLimit.ExtLimitCity, "admin"),
                "8005", "Guest", CsExtLimit.ExtLimitCity, "admin", "", true),
            Job("ChangeRoomEvent", () => PbxExchange.PlayChangeRoom("8005", "8003", "admin"), "8005", "8003", "admin", "", true),
            Job("ExtenCleanEvent", () => PbxExchange.PlayExtenClean("8003", "admin"), "8003", "admin", "", true),
        };

        /// <summary>
        /// Packs one theory row; the params array lets each row list any number of expected values,
        /// which reach the theory as a single object[] argument.
        /// </summary>
        private static object[] Job(string eventName, Action job, params object[] expected) => new object[] { eventName, job, expected };

        [Theory]
        [MemberData(nameof(Requests))]
        public void RequestIsAnsweredWithItsOwnValues(string eventName, Action job, object[] expected)
        {
            // No count is passed, so Raised reads the first declared Get method of the event
            // arguments, whatever its number of parameters.
            Assert.Equal(expected, Raised(eventName, job));
        }

        [Theory]
        [MemberData(nameof(ExchangeEvents))]
        public void ExchangeEventArrivesWithItsFields(string eventName, Action play, object[] expected)
        {
            // Passing expected.Length makes Raised pick the Get overload with exactly that many
            // parameters.
            Assert.Equal(expected, Raised(eventName, play, expected.Length));
        }

        [Fact]
        public void TransferHoldsTheCallersPeerAndSwitchingAlternatesBetweenTheTwoParties()
        {
            // This talk pairs 8002 on channel c5 with 013700 on c6. The transfer below then
            // reports 013700 and c6, although its request never named them, so they come from this
            // talk.
            Raised("CallTalkEvent", () => PbxExchange.PlayCallTalk("8002", "c5", "013700", "c6"));

            Assert.Equal(new object[] { "8002", "8004", "013700", "c5", "c6", "", "", true },
                Raised("TransferEvent", () => WrapBridgeService.BsTransfer("8002", "8004", "c5")));
            // Switching to the held party 013700 puts it at positions 2 and 3 and the transfer
            // target 8004 at position 4. Switching with 8004 and an empty channel swaps those two,
            // so each switch lists the party it names first and the other party after it.
            Assert.Equal(new object[] { "8002", "c5", "013700", "c6", "8004", "", "", true },
                Raised("TransSwitchEvent", () => WrapBridgeService.BsTransSwitch("8002", "c5", "013700", "c6")));
            Assert.Equal(new object[] { "8002", "c5", "8004", "", "013700", "c6", "", true },
                Raised("TransSwitchEvent", () => WrapBridgeService.BsTransSwitch("8002", "c5", "8004", "")));
        }

        [Fact]
        public void AScriptPlaysItsEventsInOrder()
        {
            // These handlers record the order in which the sink raises the script's first two
            // events.
            var seen = new List<string>();
            Sink.ExtStatusChangeEvent += (sender, e) => seen.Add("status");
            Sink.CallInEvent += (sender, e) => seen.Add("call in");

            // Raised waits for the message update, which is the script's last line, and the count
            // of 3 picks the three-value Get. The exchange plays its events one at a time in
            // order, so both earlier events have been raised by then.
            Assert.Equal(new object[] { "8003", 2, 1 }, Raised("VoiceMessageUpdateEvent", () => PbxExchange.PlayScript(new[]
            {
                "# a ring, its call and a message count",
                "0,PlayExtStatusChange,8003,ch3,ExtRing,013900,c2",
                "0,PlayCallIn,013900,8003",
                "0,PlayMessageUpdate,8003,2,1",
            }), 3));
            Assert.Equal(new[] { "status", "call in" }, seen);
        }
    }
}
