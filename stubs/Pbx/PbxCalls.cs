// Stands in for the telephone exchange and its client library (the native half of
// bridgeService.dll): the operator's call controls, answered at once with the request's values,
// and the exchange's own unprompted events, one method each (Play...), sent through the same
// callbacks as the real exchange's.
using System;
using System.Collections.Generic;
using RENRAREN.Utilities;
using StandardTypes;
using CallInfo = StandardTypes.CallInfo;

internal static unsafe partial class PbxExchange
{
    // Who each extension is talking to, with the peer's channel id, from the talks played.
    private static readonly Dictionary<string, string[]> Talks = new Dictionary<string, string[]>();

    private static string[] PeerOf(string exten) => Talks.TryGetValue(exten, out string[] peer) ? peer : new[] { string.Empty, string.Empty };

    #region call controls

    internal static int CallOut(string caller, string callerId, string callee, string callId)
    {
        Answer<CallOutInfo>(Module1.CallOutCallback, 0, caller, 28, callerId, 56, callee, 84, callId, 140, true);
        return 0;
    }

    internal static int CancelCallOut(string caller, string callerId)
    {
        Answer<CallOutInfo>(Module1.CancelCallOutCallback, 0, caller, 28, callerId, 140, true);
        return 0;
    }

    // The caller's current peer is held while the call is transferred.
    internal static int Transfer(string caller, string callee, string callerId)
    {
        string[] hold = PeerOf(caller);
        Answer<TransferInfo>(Module1.TransferCallback, 0, caller, 28, callee, 56, hold[0], 84, callerId, 112, hold[1], 196, true);
        return 0;
    }

    internal static int CancelTransfer(string caller, string callee, string callerId)
    {
        Answer<TransferInfo>(Module1.CancelTransferCallback, 0, caller, 28, callee, 84, callerId, 196, true);
        return 0;
    }

    internal static int TransSwitch(string caller, string callerId, string switchTo, string switchToId)
    {
        string[] hold = PeerOf(caller);
        Answer<TransSwitchInfo>(Module1.TransSwitchCallback, 0, caller, 28, callerId, 56, switchTo, 84, switchToId, 112, hold[0], 140, hold[1], 196, true);
        return 0;
    }

    internal static int ForceInsert(string caller, string callerId, string callee, string mode)
    {
        Answer<ForceInsertInfo>(Module1.ForceInsertCallback, 0, caller, 28, callerId, 56, callee, 84, mode, 140, true);
        return 0;
    }

    internal static int CancelForceInsert(string caller, string callerId)
    {
        Answer<ForceInsertInfo>(Module1.CancelForceInsertCallback, 0, caller, 28, callerId, 140, true);
        return 0;
    }

    internal static int ForceBreak(string caller, string callerId, string callee, string mode)
    {
        Answer<ForceBreakInfo>(Module1.ForceBreakCallback, 0, caller, 28, callerId, 56, callee, 84, mode, 140, true);
        return 0;
    }

    internal static int CancelForceBreak(string caller, string callerId)
    {
        Answer<ForceBreakInfo>(Module1.CancelForceBreakCallback, 0, caller, 28, callerId, 140, true);
        return 0;
    }

    internal static int Hold(string caller, string callerId, string callee, string calleeId)
    {
        Answer<HoldInfo>(Module1.HoldCallback, 0, caller, 28, callerId, 56, callee, 84, calleeId, 140, true);
        return 0;
    }

    internal static int CancelHold(string caller, string callerId, string callee, string calleeId)
    {
        Answer<HoldInfo>(Module1.CancelHoldCallback, 0, caller, 28, callerId, 56, callee, 84, calleeId, 140, true);
        return 0;
    }

    internal static int Pickup(string caller, string callee)
    {
        Answer<PickupInfo>(Module1.PickupCallback, 0, caller, 28, callee, 84, true);
        return 0;
    }

    internal static int AnsQueCallin(string caller, string callerId, string callee, string calleeId)
    {
        Answer<AnsQueInfo>(Module1.AnsQueCallinCallback, 0, caller, 28, callerId, 56, callee, 84, calleeId, 140, true);
        return 0;
    }

    internal static int VoiceMessage(string caller, string callee, string callerId)
    {
        Answer<VoiceMessageInfo>(Module1.VoiceMessageCallback, 0, caller, 28, callee, 56, callerId, 84, true);
        return 0;
    }

    internal static int ExtenSpy(string caller, string callerId, string callee)
    {
        Answer<ExtenSpyInfo>(Module1.ExtenSpyCallback, 0, caller, 28, callerId, 56, callee, 112, true);
        return 0;
    }

    internal static int CancelExtenSpy(string caller, string callerId)
    {
        Answer<CancelExtenSpyInfo>(Module1.CancelExtenSpyCallback, 0, caller, 28, callerId, 84, true);
        return 0;
    }

    #endregion

    #region the exchange's own events

    internal static void PlayCallIn(string caller, string callee) =>
        Answer<CallInfo>(Module1.CallInCallback, 0, caller, 28, callee);

    internal static void PlayCallInCancel(string caller, string callee) =>
        Answer<CallInfo>(Module1.CallInCancelCallback, 0, caller, 28, callee);

    internal static void PlayCallTalk(string caller, string callerId, string callee, string calleeId)
    {
        Talks[caller] = new[] { callee, calleeId };
        Talks[callee] = new[] { caller, callerId };
        Answer<CallInfo>(Module1.CallTalkCallback, 0, caller, 28, callee, 56, callerId, 84, calleeId);
    }

    internal static void PlayCallEnd(string caller, string callee, string time)
    {
        Talks.Remove(caller);
        Talks.Remove(callee);
        Answer<CallInfo>(Module1.CallEndCallback, 0, caller, 28, callee, 112, time);
    }

    // The record also joins the call list of this run.
    internal static void PlayCdr(string caller, string callee, string start, string answer, string end, string duration, string disposition, string callType)
    {
        CallList.Add(string.Join(",", caller, callee, start, answer, end, duration, disposition, callType));
        Answer<CDRInfo>(Module1.CdrCallback, 0, caller, 28, callee, 56, start, 84, answer, 112, end, 140, duration, 168, disposition, 196, callType);
    }

    internal static void PlayExtStatusChange(string exten, string channelId, CsExtStatus status, string peer, string peerId) =>
        Answer<ExtenStatusInfo>(Module1.ExtStatusChangeCallback, 0, exten, 28, channelId, 56, ((int)status).ToString(), 84, peer, 112, peerId);

    internal static void PlayCallJoinQueue(string caller, string callerId, CsCallStatus status) =>
        Answer<WaitQueueInfo>(Module1.CallJoinQueueCallback, 0, caller, 28, status, 32, callerId);

    internal static void PlayCallLeaveQueue(string caller, string callerId, CsCallStatus status) =>
        Answer<WaitQueueInfo>(Module1.CallLeaveQueueCallback, 0, caller, 28, status, 32, callerId);

    // The result also joins the alarm results of this run.
    internal static void PlayAlarmReport(string exten, string alarm, string result)
    {
        AlarmResults.Add(string.Join("*", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), exten, Ext(exten)?.Group, result));
        Answer<AlarmReportInfo>(Module1.AlarmReportCallback, 0, exten, 28, alarm, 56, result);
    }

    internal static void PlayMessageUpdate(string exten, int newMessages, int oldMessages)
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            e.NewMsg = newMessages;
            e.OldMsg = oldMessages;
        }
        Answer<UpdateVoiceMessageInfo>(Module1.MessageUpdateCallback, 0, exten, 28, newMessages, 32, oldMessages);
    }

    internal static void PlayAlarmUpdate(string exten, string alarm)
    {
        Exten e = Ext(exten);
        if (e != null)
        {
            e.Alarm = alarm;
        }
        Answer<UpdateAlarmInfo>(Module1.AlarmUpdateCallback, 0, exten, 28, alarm);
    }

    #endregion
}
