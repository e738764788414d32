// Stands in for the telephone exchange and its client library (the native half of
// bridgeService.dll): the operator's call controls, answered with the request's values, and the
// exchange's own unprompted events, one method each (Play...), sent through the same callbacks as
// the real exchange's, in the same order as the answers, and played from a script.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using RENRAREN.Utilities;
using StandardTypes;
using CallInfo = StandardTypes.CallInfo;

internal static unsafe partial class PbxExchange
{
    // Who each extension is talking to, and whom it holds during a transfer, with that party's
    // channel id, from the talks played and the transfers made.
    private static readonly Dictionary<string, string[]> Talks = new Dictionary<string, string[]>();
    private static readonly Dictionary<string, string[]> Holds = new Dictionary<string, string[]>();

    private static string[] Party(Dictionary<string, string[]> parties, string exten) =>
        parties.TryGetValue(exten, out string[] party) ? party : new[] { string.Empty, string.Empty };

    #region call controls

    internal static int CallOut(string caller, string callerId, string callee, string callId) => Post(() =>
    {
        Answer<CallOutInfo>(Module1.CallOutCallback, 0, caller, 28, callerId, 56, callee, 84, callId, 140, true);
    });

    internal static int CancelCallOut(string caller, string callerId) => Post(() =>
    {
        Answer<CallOutInfo>(Module1.CancelCallOutCallback, 0, caller, 28, callerId, 140, true);
    });

    // The caller's current peer is held while the call is transferred; the caller then talks
    // with the transfer target.
    internal static int Transfer(string caller, string callee, string callerId) => Post(() =>
    {
        string[] hold = Holds[caller] = Party(Talks, caller);
        Talks[caller] = new[] { callee, string.Empty };
        Answer<TransferInfo>(Module1.TransferCallback, 0, caller, 28, callee, 56, hold[0], 84, callerId, 112, hold[1], 196, true);
    });

    internal static int CancelTransfer(string caller, string callee, string callerId) => Post(() =>
    {
        Answer<TransferInfo>(Module1.CancelTransferCallback, 0, caller, 28, callee, 84, callerId, 196, true);
    });

    // The caller talks with the party switched to; of the transfer's two parties the other one
    // is held.
    internal static int TransSwitch(string caller, string callerId, string switchTo, string switchToId) => Post(() =>
    {
        string[] talk = Party(Talks, caller);
        string[] hold = Holds[caller] = talk[0] != switchTo ? talk : Party(Holds, caller);
        Talks[caller] = new[] { switchTo, switchToId };
        Answer<TransSwitchInfo>(Module1.TransSwitchCallback, 0, caller, 28, callerId, 56, switchTo, 84, switchToId, 112, hold[0], 140, hold[1], 196, true);
    });

    internal static int ForceInsert(string caller, string callerId, string callee, string mode) => Post(() =>
    {
        Answer<ForceInsertInfo>(Module1.ForceInsertCallback, 0, caller, 28, callerId, 56, callee, 84, mode, 140, true);
    });

    internal static int CancelForceInsert(string caller, string callerId) => Post(() =>
    {
        Answer<ForceInsertInfo>(Module1.CancelForceInsertCallback, 0, caller, 28, callerId, 140, true);
    });

    internal static int ForceBreak(string caller, string callerId, string callee, string mode) => Post(() =>
    {
        Answer<ForceBreakInfo>(Module1.ForceBreakCallback, 0, caller, 28, callerId, 56, callee, 84, mode, 140, true);
    });

    internal static int CancelForceBreak(string caller, string callerId) => Post(() =>
    {
        Answer<ForceBreakInfo>(Module1.CancelForceBreakCallback, 0, caller, 28, callerId, 140, true);
    });

    internal static int Hold(string caller, string callerId, string callee, string calleeId) => Post(() =>
    {
        Answer<HoldInfo>(Module1.HoldCallback, 0, caller, 28, callerId, 56, callee, 84, calleeId, 140, true);
    });

    internal static int CancelHold(string caller, string callerId, string callee, string calleeId) => Post(() =>
    {
        Answer<HoldInfo>(Module1.CancelHoldCallback, 0, caller, 28, callerId, 56, callee, 84, calleeId, 140, true);
    });

    internal static int Pickup(string caller, string callee) => Post(() =>
    {
        Answer<PickupInfo>(Module1.PickupCallback, 0, caller, 28, callee, 84, true);
    });

    internal static int AnsQueCallin(string caller, string callerId, string callee, string calleeId) => Post(() =>
    {
        Answer<AnsQueInfo>(Module1.AnsQueCallinCallback, 0, caller, 28, callerId, 56, callee, 84, calleeId, 140, true);
    });

    internal static int VoiceMessage(string caller, string callee, string callerId) => Post(() =>
    {
        Answer<VoiceMessageInfo>(Module1.VoiceMessageCallback, 0, caller, 28, callee, 56, callerId, 84, true);
    });

    internal static int ExtenSpy(string caller, string callerId, string callee) => Post(() =>
    {
        Answer<ExtenSpyInfo>(Module1.ExtenSpyCallback, 0, caller, 28, callerId, 56, callee, 112, true);
    });

    internal static int CancelExtenSpy(string caller, string callerId) => Post(() =>
    {
        Answer<CancelExtenSpyInfo>(Module1.CancelExtenSpyCallback, 0, caller, 28, callerId, 84, true);
    });

    #endregion

    #region the exchange's own events

    internal static void PlayCallIn(string caller, string callee) => Post(() =>
        Answer<CallInfo>(Module1.CallInCallback, 0, caller, 28, callee));

    internal static void PlayCallInCancel(string caller, string callee) => Post(() =>
        Answer<CallInfo>(Module1.CallInCancelCallback, 0, caller, 28, callee));

    internal static void PlayCallTalk(string caller, string callerId, string callee, string calleeId) => Post(() =>
    {
        Talks[caller] = new[] { callee, calleeId };
        Talks[callee] = new[] { caller, callerId };
        Answer<CallInfo>(Module1.CallTalkCallback, 0, caller, 28, callee, 56, callerId, 84, calleeId);
    });

    internal static void PlayCallEnd(string caller, string callee, string time) => Post(() =>
    {
        Talks.Remove(caller);
        Talks.Remove(callee);
        Holds.Remove(caller);
        Holds.Remove(callee);
        Answer<CallInfo>(Module1.CallEndCallback, 0, caller, 28, callee, 112, time);
    });

    // The record also joins the call list of this run.
    internal static void PlayCdr(string caller, string callee, string start, string answer, string end, string duration, string disposition, string callType) => Post(() =>
    {
        CallList.Add(string.Join(",", caller, callee, start, answer, end, duration, disposition, callType));
        Answer<CDRInfo>(Module1.CdrCallback, 0, caller, 28, callee, 56, start, 84, answer, 112, end, 140, duration, 168, disposition, 196, callType);
    });

    internal static void PlayExtStatusChange(string exten, string channelId, CsExtStatus status, string peer, string peerId) => Post(() =>
        Answer<ExtenStatusInfo>(Module1.ExtStatusChangeCallback, 0, exten, 28, channelId, 56, ((int)status).ToString(), 84, peer, 112, peerId));

    internal static void PlayCallJoinQueue(string caller, string callerId, CsCallStatus status) => Post(() =>
        Answer<WaitQueueInfo>(Module1.CallJoinQueueCallback, 0, caller, 28, status, 32, callerId));

    internal static void PlayCallLeaveQueue(string caller, string callerId, CsCallStatus status) => Post(() =>
        Answer<WaitQueueInfo>(Module1.CallLeaveQueueCallback, 0, caller, 28, status, 32, callerId));

    // The result (1 woken) also joins the alarm results of this run, whose fourth field tells the
    // success and the alarm time (yyyy-MM-dd-HH-mm, seconds added) as the result log screen reads it.
    internal static void PlayAlarmReport(string exten, string alarm, string result) => Post(() =>
    {
        AlarmResults.Add(string.Join("*", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), exten, Ext(exten)?.Group,
            (result == "1" ? ClockSuccess : "clockfail") + ":" + alarm + "-00"));
        Answer<AlarmReportInfo>(Module1.AlarmReportCallback, 0, exten, 28, alarm, 56, result);
    });

    internal static void PlayMessageUpdate(string exten, int newMessages, int oldMessages) => Post(() =>
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            e.NewMsg = newMessages;
            e.OldMsg = oldMessages;
        }
        Answer<UpdateVoiceMessageInfo>(Module1.MessageUpdateCallback, 0, exten, 28, newMessages, 32, oldMessages);
    });

    internal static void PlayAlarmUpdate(string exten, string alarm) => Post(() =>
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            e.Alarm = alarm;
        }
        Answer<UpdateAlarmInfo>(Module1.AlarmUpdateCallback, 0, exten, 28, alarm);
    });

    // A guest checked in by the operator named: the extension is cleared, then takes the name and
    // calling right given.
    internal static void PlayCheckIn(string exten, string name, CsExtLimit limit, string user) => Post(() =>
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            Clear(e);
            e.Name = name;
            e.Limit = (int)limit;
        }
        Answer<CheckInInfo>(Module1.CheckInCallback, 0, exten, 28, name, 56, limit, 60, user, 88, Error(e != null), 116, e != null);
    });

    // A guest moved from one room to another: the new room takes the old one's settings, and the
    // old one is cleared.
    internal static void PlayChangeRoom(string from, string to, string user) => Post(() =>
    {
        Exten a = Ext(from), b = Ext(to);
        if (a != null && b != null)
        {
            b.Name = a.Name;
            b.Group = a.Group;
            b.NewMsg = a.NewMsg;
            b.OldMsg = a.OldMsg;
            b.Limit = a.Limit;
            b.Dnd = a.Dnd;
            b.DndStart = a.DndStart;
            b.DndEnd = a.DndEnd;
            b.Alarm = a.Alarm;
            Clear(a);
        }
        Answer<ChangeRoomInfo>(Module1.ChangeRoomCallback, 0, from, 28, to, 56, user, 84, Error(a != null && b != null), 112, a != null && b != null);
    });

    // An extension cleaned (its guest gone) by the operator named.
    internal static void PlayExtenClean(string exten, string user) => Post(() =>
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            Clear(e);
        }
        Answer<ExtenCleanInfo>(Module1.ExtenCleanCallback, 0, exten, 28, user, 56, Error(e != null), 84, e != null);
    });

    // Plays the exchange's own events from script lines "seconds,PlayMethod,arguments": each line
    // waits its seconds after the one before, then calls the Play method it names with its
    // arguments, converted to the method's parameter types (enums by name). '#' starts a comment.
    internal static void PlayScript(IEnumerable<string> lines)
    {
        foreach (string[] fields in lines.Where(line => line.Trim().Length > 0 && !line.StartsWith("#")).Select(line => line.Split(',')))
        {
            MethodInfo play = typeof(PbxExchange).GetMethod(fields[1].Trim(), BindingFlags.Static | BindingFlags.NonPublic);
            Thread.Sleep(int.Parse(fields[0]) * 1000);
            play.Invoke(null, play.GetParameters().Select(p => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, fields[p.Position + 2])
                : Convert.ChangeType(fields[p.Position + 2], p.ParameterType)).ToArray());
        }
    }

    #endregion
}
