/*
 * Turns incoming notifications into .NET events. Each On... method packs its arguments into an
 * event-args object and raises the matching event, with this instance as sender. Most methods
 * return silently unless both their own event and HeartBeatEvent have subscribers. When they do,
 * they raise their own event first and then HeartBeatEvent with true, so every handled notice also
 * counts as a sign of life. Login, logout, bind and PBX-socket connect raise without any check,
 * while three query methods (all extensions, extension info, group extensions) check only their
 * own event and send no heartbeat.
 */
using System;
using RENRAREN.Utilities;
using System.Windows.Controls;

namespace RENRAREN
{
    /// <summary>
    /// Holds one public event per kind of notification. A consumer attaches handlers only to the
    /// events it needs. Handlers get this service as sender and a concrete args object typed as
    /// EventArgs, which they must cast to read its fields.
    /// </summary>
    public class SinkBridgeService
    {
        /// <summary>
        /// All five delegate types have the same (object, EventArgs) signature. So one handler
        /// method can be attached to any event here, whichever delegate type that event declares.
        /// </summary>
        public delegate void LoginEventHandle(object sender, EventArgs e);
        public delegate void LogoutEventHandle(object sender, EventArgs e);
        public delegate void CommonEventHandle(object sender, EventArgs e);
        public delegate void BindEventHandle(object sender, EventArgs e);
        public delegate void CallWaitQueueEventHandle(object sender, EventArgs e);

        /// <summary>
        /// LoginEvent and LogoutEvent are raised without a subscriber check. A handler has to be
        /// attached before the matching callback runs, because invoking an event with no handlers
        /// throws NullReferenceException.
        /// </summary>
        public event LoginEventHandle LoginEvent;
        public event LogoutEventHandle LogoutEvent;
        /// <summary>
        /// HeartBeatEvent has its own callback, and it is also raised with true after nearly every
        /// other notification. If it has no subscribers, every method that checks both events
        /// raises nothing at all.
        /// </summary>
        public event CommonEventHandle HeartBeatEvent;
        public event CommonEventHandle ConnectPbxSocketEvent;
        public event BindEventHandle BindEvent;
        /// <summary>
        /// One event serves both queue directions: OnCallJoinQueue and OnCallLeaveQueue both raise
        /// it, and the flag inside CallWaitQueueEventArgs tells which happened.
        /// </summary>
        public event CallWaitQueueEventHandle CallWaitQueueEvent;

        public event CommonEventHandle SetExtLimitEvent;
        public event CommonEventHandle SetNightServiceEvent;
        public event CommonEventHandle SetNightTransferEvent;
        /// <summary>
        /// GetNightTransferEvent carries SetNightTransferEventArgs, the same type
        /// SetNightTransferEvent uses, with the operator field left empty.
        /// </summary>
        public event CommonEventHandle GetNightTransferEvent;
        public event CommonEventHandle SetDndStatusEvent;

        public event CommonEventHandle CreateGroupEvent;
        public event CommonEventHandle JoinGroupEvent;
        public event CommonEventHandle LinkGroupEvent;
        public event CommonEventHandle DeleteGroupEvent;
        public event CommonEventHandle QuitGroupEvent;

        public event CommonEventHandle SetGroupAlarmEvent;
        public event CommonEventHandle SetExtAlarmEvent;
        public event CommonEventHandle SetGroupDndEvent;
        /// <summary>
        /// Unlike almost every other event here, QueryAllExtsEvent, QueryGroupExtenEvent and
        /// QueryExtenInfoEvent are raised even when HeartBeatEvent has no subscribers.
        /// </summary>
        public event CommonEventHandle QueryAllExtsEvent;
        /// <summary>
        /// These five paged-list events (call records, operation log, extension clock, extension
        /// DND, alarm result log) all carry QueryListEventArgs. Handlers can tell them apart only
        /// by which event fired.
        /// </summary>
        public event CommonEventHandle QueryCallRecordEvent;
        public event CommonEventHandle QueryOperationLogEvent;
        public event CommonEventHandle QueryGroupExtenEvent;
        public event CommonEventHandle QueryGroupRelevanceEvent;

        public event CommonEventHandle QueryExtenInfoEvent;
        public event CommonEventHandle QueryGroupInfoEvent;

        public event CommonEventHandle PauseServiceEvent;

        public event CommonEventHandle CallInEvent;
        /// <summary>
        /// Raised by OnCallInCancel; the event name is used here exactly as spelled.
        /// </summary>
        public event CommonEventHandle CanceCallInEvent;
        public event CommonEventHandle CallTalkEvent;
        public event CommonEventHandle CallCdrEvent;
        public event CommonEventHandle CallEndEvent;
        public event CommonEventHandle VoiceMessageUpdateEvent;
        public event CommonEventHandle AlarmUpdateEvent;
        public event CommonEventHandle CallOutEvent;
        public event CommonEventHandle CancelCallOutEvent;
        public event CommonEventHandle VoiceMessageEvent;
        public event CommonEventHandle ExtStatusChangeEvent;

        public event CommonEventHandle TransferEvent;
        public event CommonEventHandle CancelTransferEvent;
        public event CommonEventHandle ForceInsertEvent;
        public event CommonEventHandle CancelForceInsertEvent;
        public event CommonEventHandle ForceBreakEvent;
        public event CommonEventHandle CancelForceBreakEvent;
        /// <summary>
        /// HoldEvent and CancelHoldEvent both carry HoldEventArgs built from identical arguments.
        /// </summary>
        public event CommonEventHandle HoldEvent;
        public event CommonEventHandle CancelHoldEvent;
        public event CommonEventHandle ExtenCleanEvent;
        public event CommonEventHandle PickUpEvent;
        public event CommonEventHandle SetGroupLimitEvent;
        public event CommonEventHandle SetGroupPropEvent;
        public event CommonEventHandle AnswerQueCallInEvent;

        public event CommonEventHandle ChangePasswordEvent;

        public event CommonEventHandle ExtenNameEvent;
        public event CommonEventHandle QueryOutRoutesEvent;
        public event CommonEventHandle ChangeRoomEvent;
        public event CommonEventHandle CheckInEvent;
        public event CommonEventHandle TransSwitchEvent;
        public event CommonEventHandle AlarmReportEvent;

        public event CommonEventHandle QueryOperatorEvent;
        public event CommonEventHandle QueryExtenClockEvent;
        public event CommonEventHandle QueryExtenDndEvent;
        public event CommonEventHandle QueryAlarmResultLogEvent;

        public event CommonEventHandle QueryQueueEvent;
        public event CommonEventHandle SetQueueCrbtEvent;
        /// <summary>
        /// SetTransToneEvent and SetHoldToneEvent share ToneEventArgs, so one handler can serve
        /// both if it does not care which tone was set.
        /// </summary>
        public event CommonEventHandle SetTransToneEvent;
        public event CommonEventHandle SetHoldToneEvent;

        public event CommonEventHandle SetSyncMsgEvent;
        public event CommonEventHandle QueryCurrentToneEvent;
        public event CommonEventHandle ExtenSpyEvent;
        public event CommonEventHandle CancelExtenSpyEvent;

        /// <summary>
        /// Building an instance registers it with the application, so construction has a side
        /// effect beyond creating the object.
        /// </summary>
        public SinkBridgeService()
        {
            // The reference reaches App before any handler can be attached. A guarded notification
            // that arrives before subscription returns without raising anything, and that notice
            // is lost.
            App.SetMainSink(this);
        }

        /// <summary>
        /// Wraps user, rights, error message and success flag in LoginEventArgs. There is no
        /// subscriber check and no heartbeat, so LoginEvent must have a handler before this runs.
        /// </summary>
        public void OnUserLogin(string strUser, string strUserRights, string strErrMsg, bool bSuccess)
        {
            LoginEventArgs e = new LoginEventArgs(strUser, strUserRights, strErrMsg, bSuccess);
            LoginEvent(this, e);
        }

        /// <summary>
        /// Raises LogoutEvent with a new, empty EventArgs, so subscribers receive no payload. Like
        /// login, it does not check for subscribers first.
        /// </summary>
        public void OnUserLogout(string strUser, bool bSuccess)
        {
            LogoutEvent(this, new EventArgs());
        }

        /// <summary>
        /// Checks only HeartBeatEvent and forwards bSuccess as given. This is the only method that
        /// can raise HeartBeatEvent with false; every other caller passes true.
        /// </summary>
        public void OnHeartBeat(bool bSuccess)
        {
            if (null == HeartBeatEvent)
            {
                return;
            }
            HeartBeatEvent(this, new BoolEventArgs(bSuccess));
        }

        /// <summary>
        /// Uses the same BoolEventArgs wrapper as the heartbeat, but on ConnectPbxSocketEvent. It
        /// has no subscriber check and raises no heartbeat afterwards.
        /// </summary>
        public void OnConnectPbxSocket(bool bSuccess)
        {
            ConnectPbxSocketEvent(this, new BoolEventArgs(bSuccess));
        }

        /// <summary>
        /// Passes user, phone number, rights, server type, server version, error message and
        /// success into BindPhoneEventArgs in that order. It is unguarded and raises no heartbeat.
        /// </summary>
        public void OnBindPhone(string strUser, string strPhoneNum, string strUserRights, string serverType, string serverVersion, string strErrMsg, bool bSuccess)
        {
            BindPhoneEventArgs e = new BindPhoneEventArgs(strUser, strPhoneNum, strUserRights, serverType, serverVersion, strErrMsg, bSuccess);
            BindEvent(this, e);
        }

        /// <summary>
        /// Follows the pattern that most methods below repeat: check two events, build the args,
        /// raise the specific event, then the heartbeat.
        /// </summary>
        public void OnSetExtLimit(string strExtNum, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            // Both events must have subscribers. For example, a window that listens to
            // SetExtLimitEvent while nothing listens to HeartBeatEvent receives nothing, because
            // the method returns before building the args.
            if ((null == SetExtLimitEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetExtLimitEventArgs e = new SetExtLimitEventArgs(strExtNum, eLimit, strOperator, strErrMsg, bSuccess);
            // The specific event goes first and the heartbeat second. If a SetExtLimitEvent
            // handler throws, the exception leaves this method and the heartbeat for this notice
            // is never raised.
            SetExtLimitEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Same two-event pattern, carrying the extension number and its CsExtUse value for the
        /// night-service setting.
        /// </summary>
        public void OnSetNightService(string strExtNum, CsExtUse eUse, string strErrMsg, bool bSuccess)
        {
            if ((null == SetNightServiceEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetNightServiceEventArgs e = new SetNightServiceEventArgs(strExtNum, eUse, strErrMsg, bSuccess);
            SetNightServiceEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries the transfer type, the target number and the operator, along with the outcome.
        /// </summary>
        public void OnSetNightTransfer(string strExtNum, CsExtNightTransferType eType, string strTransferTo, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetNightTransferEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetNightTransferEventArgs e = new SetNightTransferEventArgs(strExtNum, eType, strTransferTo, strOperator, strErrMsg, bSuccess);
            SetNightTransferEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Answers a read, not a change, yet it reuses the set-args type so subscribers can handle
        /// both with the same code.
        /// </summary>
        public void OnGetNightTransfer(string strExtNum, CsExtNightTransferType eType, string strTransferTo, string strErrMsg, bool bSuccess)
        {
            if ((null == GetNightTransferEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            // The get callback supplies no operator, so string.Empty fills that slot. Handlers of
            // GetNightTransferEvent will always see an empty operator.
            SetNightTransferEventArgs e = new SetNightTransferEventArgs(strExtNum, eType, strTransferTo, string.Empty, strErrMsg, bSuccess);
            GetNightTransferEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Start and end are passed through as the strings received. No parsing or range check
        /// happens here.
        /// </summary>
        public void OnSetExtDndStatus(string strExtNum, CsExtDndStatus status, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetDndStatusEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetDndStatusEventArgs e = new SetDndStatusEventArgs(strExtNum, status, strStart, strEnd, strOperator, strErrMsg, bSuccess);
            SetDndStatusEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The two integer settings and the limit and DND values go into CreateGroupEventArgs
        /// unchanged. This method does not check their ranges.
        /// </summary>
        public void OnCreateGroup(string strGroup, CsExtLimit eLimit, RENRAREN.Utilities.CsExtDndStatus status, int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == CreateGroupEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CreateGroupEventArgs e = new CreateGroupEventArgs(strGroup, eLimit, status, iAllowOut, iAllowMemberCall, strOperator, strErrMsg, bSuccess);
            CreateGroupEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Group-level version of OnSetExtLimit, with the group name in place of an extension
        /// number.
        /// </summary>
        public void OnSetGroupLimit(string strGroup, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetGroupLimitEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetGroupLimitEventArgs e = new SetGroupLimitEventArgs(strGroup, eLimit, strOperator, strErrMsg, bSuccess);
            SetGroupLimitEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Mirrors OnSetExtDndStatus for a group, carrying start and end as raw strings.
        /// </summary>
        public void OnSetGroupDnd(string strGroup, CsExtDndStatus status, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetGroupDndEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetGroupDndEventArgs e = new SetGroupDndEventArgs(strGroup, status, strStart, strEnd, strOperator, strErrMsg, bSuccess);
            SetGroupDndEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Forwards all twelve values in the same order. Both the old and the new group name are
        /// present, so a handler can match the existing entry and rename it.
        /// </summary>
        public void OnSetGroupProp(string strOldGroup, string strNewGroup, string strKeepLimit, CsExtLimit eLimit, CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetGroupPropEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetGroupPropEventArgs e = new SetGroupPropEventArgs(strOldGroup, strNewGroup, strKeepLimit, eLimit, eDnd, strStart, strEnd, iAllowOut, iAllowMemberCall, strOperator,  strErrMsg, bSuccess);
            SetGroupPropEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The extension list arrives as one string and is passed on without splitting. Note that
        /// the error message comes third here, not next to the success flag.
        /// </summary>
        public void OnJoinGroup(string strGroup, string strExtNums, string strErrMsg, CsExtLimit eLimit, string syncLimit, string strOperator, bool bSuccess)
        {
            if ((null == JoinGroupEvent) || (null == HeartBeatEvent))
            {
                return;
            }

             JoinGroupEventArgs e = new JoinGroupEventArgs(strGroup, strExtNums, strErrMsg, eLimit, syncLimit, strOperator, bSuccess);
            JoinGroupEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Passes the group, its relevance string and an integer total, along with operator and
        /// outcome, to LinkGroupEventArgs.
        /// </summary>
        public void OnLinkGroup(string strGroup, string strReleavance, string strErrMsg, int total, string strOperator, bool bSuccess)
        {
            if ((null == LinkGroupEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            LinkGroupEventArgs e = new LinkGroupEventArgs(strGroup, strReleavance, strErrMsg, total, strOperator, bSuccess);
            LinkGroupEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The integer keep flag is forwarded as received; this method does not interpret it.
        /// </summary>
        public void OnDeleteGroup(string strGroup, int iKeepExtenInfo, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == DeleteGroupEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            DeleteGroupEventArgs e = new DeleteGroupEventArgs(strGroup, iKeepExtenInfo, strOperator, strErrMsg, bSuccess);
            DeleteGroupEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries both the group being left and the group being joined, plus the limit for the
        /// joined group, so one event describes the whole move.
        /// </summary>
        public void OnQuitGroup(string strExt, string strQuitGroup, string strJoinGroup, CsExtLimit eJoinLimit, string syncLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == QuitGroupEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QuitGroupEventArgs e = new QuitGroupEventArgs(strExt, strQuitGroup, strJoinGroup, eJoinLimit, syncLimit, strOperator, strErrMsg, bSuccess);
            QuitGroupEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Sets an alarm on a group; the alarm arrives as a string and is not parsed here.
        /// </summary>
        public void OnSetGroupAlarm(string strGroup, string strAlarm, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetGroupAlarmEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetGroupAlarmEventArgs e = new SetGroupAlarmEventArgs(strGroup, strAlarm, strOperator, strErrMsg, bSuccess);
            SetGroupAlarmEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Extension counterpart of OnSetGroupAlarm, with the same argument layout.
        /// </summary>
        public void OnSetExtAlarm(string strExt, string strAlarm, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetExtAlarmEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetExtAlarmEventArgs e = new SetExtAlarmEventArgs(strExt, strAlarm, strOperator, strErrMsg, bSuccess);
            SetExtAlarmEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Passes true as the last constructor argument, marking the call as entering the queue.
        /// </summary>
        public void OnCallJoinQueue(string strCaller, string strCallerId, CsCallStatus callStatus)
        {
            if ((null == CallWaitQueueEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CallWaitQueueEventArgs e = new CallWaitQueueEventArgs(strCaller, strCallerId, callStatus, true);
            CallWaitQueueEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Identical to OnCallJoinQueue except for false as the final argument. For example, a
        /// caller that enters and then leaves produces two CallWaitQueueEvent raises, first with
        /// true and then with false.
        /// </summary>
        public void OnCallLeaveQueue(string strCaller, string strCallerId, CsCallStatus callStatus)
        {
            if ((null == CallWaitQueueEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CallWaitQueueEventArgs e = new CallWaitQueueEventArgs(strCaller, strCallerId, callStatus, false);
            CallWaitQueueEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }
        
        /// <summary>
        /// Status arrives as a string, not an enum, and goes to ExtStatusChangeEventArgs with
        /// channel and peer details. There is no success flag on this notice.
        /// </summary>
        public void OnExtStatusChange(string strExtNum, string strChannelId, string strStatus, string strPeer, string strPeerId)
        {
            if ((null == ExtStatusChangeEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ExtStatusChangeEventArgs e = new ExtStatusChangeEventArgs(strExtNum, strChannelId, strStatus,strPeer,strPeerId);
            ExtStatusChangeEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Every call-detail field, including times and duration, is kept as a string and passed in
        /// order to ExtCDRArgs. No conversion takes place.
        /// </summary>
        public void OnCDR(string strCaller, string strCallee, string strStart, string strAnswer, string strEnd, string strDur, string strDisposition,string strCall_type)
        {
            if ((null == CallCdrEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ExtCDRArgs e = new ExtCDRArgs(strCaller, strCallee, strStart, strAnswer, strEnd, strDur, strDisposition, strCall_type);
            CallCdrEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries the extension's new name along with the operator and the outcome.
        /// </summary>
        public void OnExtenName(string strExtNum, string strExtName, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == ExtenNameEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ExtenNameEventArgs e = new ExtenNameEventArgs(strExtNum, strExtName, strOperator, strErrMsg, bSuccess);
            ExtenNameEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Checks only QueryAllExtsEvent and raises no heartbeat afterwards. All extensions arrive
        /// as one string.
        /// </summary>
        public void OnQueryAllExtens(string strExts)
        {
            if (null == QueryAllExtsEvent)
            {
                return;
            }

            QueryAllExtsEventArgs e = new QueryAllExtsEventArgs(strExts);
            QueryAllExtsEvent(this, e);
        }

        /// <summary>
        /// Checks only its own event and sends no heartbeat. The constructor takes strAlarm fourth,
        /// ahead of the message counts, so the argument order differs from this method's parameter
        /// list.
        /// </summary>
        public void OnQueryExtenInfo(string strExt, string strGroup, string strName, int iLeaveNewMessage, int iLeaveOldMessage, CsExtLimit eLimit, CsExtDndStatus eDnd, string strDndStart, string strDndEnd, string strAlarm, bool bSuccess)
        {
            if (null == QueryExtenInfoEvent)
            {
                return;
            }

            QueryExtenInfoArgs e = new QueryExtenInfoArgs(strExt, strGroup, strName, strAlarm, iLeaveNewMessage, iLeaveOldMessage, eLimit, eDnd, strDndStart, strDndEnd, bSuccess);
            QueryExtenInfoEvent(this, e);
        }

        /// <summary>
        /// Unlike the extension-info query, this one requires a heartbeat subscriber and raises the
        /// heartbeat after the group info.
        /// </summary>
        public void OnQueryGroupInfo(string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd, string strDndStart, string strDndEnd, int iOutCallin, int inCall, int iTotalCount, bool bSuccess)
        {
            if ((null == QueryGroupInfoEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryGroupInfoArgs e = new QueryGroupInfoArgs(strGroup, eLimit, eDnd, strDndStart, strDndEnd, iOutCallin, inCall, iTotalCount, bSuccess);
            QueryGroupInfoEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Wraps the group name and its relevance string in GroupRelevanceArgs.
        /// </summary>
        public void OnQueryGroupRelevance(string strGroup, string strRelevance, bool bSuccess)
        {
            if ((null == QueryGroupRelevanceEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            GroupRelevanceArgs e = new GroupRelevanceArgs(strGroup, strRelevance, bSuccess);
            QueryGroupRelevanceEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Like OnQueryAllExtens, it checks only its own event and sends no heartbeat. The member
        /// list is passed as a single string.
        /// </summary>
        public void OnQueryGroupExten(string strGroup, string strExts, bool bSuccess)
        {
            if (null == QueryGroupExtenEvent)
            {
                return;
            }

            QueryGroupExtEventArgs e = new QueryGroupExtEventArgs(strGroup, strExts, bSuccess);
            QueryGroupExtenEvent(this, e);
        }

        /// <summary>
        /// One of five paged-query methods that build identical QueryListEventArgs (total, page
        /// number, page count, record string, success) and differ only in which event they raise.
        /// </summary>
        public void OnQueryCallList(int iTotal, int iPageNo, int iPageCnt, string strRecord, bool bSuccess)
        {
            if ((null == QueryCallRecordEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryListEventArgs e = new QueryListEventArgs(iTotal,iPageNo,iPageCnt,strRecord,bSuccess);
            QueryCallRecordEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Same paged shape as the call list, delivered on QueryOperationLogEvent.
        /// </summary>
        public void OnQueryOperationLog(int iTotal, int iPageNo, int iPageCnt, string strRecord, bool bSuccess)
        {
            if ((null == QueryOperationLogEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryListEventArgs e = new QueryListEventArgs(iTotal, iPageNo, iPageCnt, strRecord, bSuccess);
            QueryOperationLogEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Same paged shape, delivered on QueryExtenClockEvent.
        /// </summary>
        public void OnQueryExtenClock(int iTotal, int iPageNo, int iPageCnt, string strRecord, bool bSuccess)
        {
            if ((null == QueryExtenClockEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryListEventArgs e = new QueryListEventArgs(iTotal, iPageNo, iPageCnt, strRecord, bSuccess);
            QueryExtenClockEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Same paged shape, delivered on QueryExtenDndEvent.
        /// </summary>
        public void OnQueryExtenDnd(int iTotal, int iPageNo, int iPageCnt, string strRecord, bool bSuccess)
        {
            if ((null == QueryExtenDndEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryListEventArgs e = new QueryListEventArgs(iTotal, iPageNo, iPageCnt, strRecord, bSuccess);
            QueryExtenDndEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Same paged shape, delivered on QueryAlarmResultLogEvent.
        /// </summary>
        public void OnQueryAlarmResultLog(int iTotal, int iPageNo, int iPageCnt, string strRecord, bool bSuccess)
        {
            if ((null == QueryAlarmResultLogEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryListEventArgs e = new QueryListEventArgs(iTotal, iPageNo, iPageCnt, strRecord, bSuccess);
            QueryAlarmResultLogEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Both boolean flags go into ServiceEventArgs in the order received: success first, then
        /// bPause.
        /// </summary>
        public void OnPauseService(string strPhoneNum, string strErrMsg, bool bSuccess, bool bPause)
        {
            if ((null == PauseServiceEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ServiceEventArgs e = new ServiceEventArgs(strPhoneNum, strErrMsg, bSuccess, bPause);
            PauseServiceEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Uses the two-argument CallEventArgs constructor, with caller and callee only.
        /// </summary>
        public void OnCallIn(string strCaller, string strCallee)
        {
            if ((null == CallInEvent) || (null == HeartBeatEvent))
            {
                return;
            }
           
            CallEventArgs e = new CallEventArgs(strCaller, strCallee);
            CallInEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Built the same way as OnCallIn but raised on CanceCallInEvent, so handlers tell ringing
        /// from cancelled calls by the event.
        /// </summary>
        public void OnCallInCancel(string strCaller, string strCallee)
        {
            if ((null == CanceCallInEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CallEventArgs e = new CallEventArgs(strCaller, strCallee);
            CanceCallInEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Uses the four-argument CallEventArgs constructor, so talk notices also carry caller and
        /// callee channel identifiers.
        /// </summary>
        public void OnCallTalk(string strCaller, string strCallerId, string strCallee, string strCalleeId)
        {
            if ((null == CallTalkEvent) || (null == HeartBeatEvent))
            {
                return;
            }
          
            CallEventArgs e = new CallEventArgs(strCaller, strCallerId, strCallee, strCalleeId);
            CallTalkEvent(this, e); 
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Uses the three-argument CallEventArgs constructor; the third value is the time string.
        /// </summary>
        public void OnCallEnd(string strCaller, string strCallee, string strTime)
        {
            if ((null == CallEndEvent) || (null == HeartBeatEvent))
            {
                return;
            }
          
            CallEventArgs e = new CallEventArgs(strCaller, strCallee, strTime);
            CallEndEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Forwards the new and old voice-message counts for one phone as integers.
        /// </summary>
        public void OnMessageUpdate(string strPhone, int iNewMessage, int iOldMessage)
        {
            if ((null == VoiceMessageUpdateEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            UpdateVoiceMsgArgs e = new UpdateVoiceMsgArgs(strPhone,iNewMessage, iOldMessage);
            VoiceMessageUpdateEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries a phone and its current alarm string, with no outcome flag.
        /// </summary>
        public void OnAlarmUpdate(string strPhone, string strAlarm)
        {
            if ((null == AlarmUpdateEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            UpdateAlarmArgs e = new UpdateAlarmArgs(strPhone,strAlarm);
            AlarmUpdateEvent(this,e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Differs from OnAlarmUpdate by a third string holding the result of the alarm.
        /// </summary>
        public void OnAlarmReport(string strPhone, string strAlarm, string strResult)
        {
            if ((null == AlarmReportEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            AlarmReportArgs e = new AlarmReportArgs(strPhone, strAlarm, strResult);
            AlarmReportEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries both caller and callee, the caller's identifier and a call id, together with the
        /// outcome.
        /// </summary>
        public void OnCallOut(string strCaller, string strCallerId, string strCallee, string strCallId, string strErrMsg, bool bSuccess)
        {
            if ((null == CallOutEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CallOutEventArgs e = new CallOutEventArgs(strCaller, strCallerId, strCallee, strCallId,strErrMsg, bSuccess);
            CallOutEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries only the caller side, plus error message and outcome.
        /// </summary>
        public void OnCancelCallOut(string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            if ((null == CancelCallOutEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CancelCallOutEventArgs e = new CancelCallOutEventArgs(strCaller, strCallerId, strErrMsg, bSuccess);
            CancelCallOutEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Records a voice message between caller and callee, keeping the caller id and the success
        /// flag.
        /// </summary>
        public void OnVoiceMessage(string strCaller, string strCallee, string strCallerId, bool bSuccess)
        {
            if ((null == VoiceMessageEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            VoiceMessageArgs e = new VoiceMessageArgs(strCaller, strCallee, strCallerId,bSuccess);
            VoiceMessageEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// One of the few notices that carry an error code as well as an error message. The held
        /// party and its id are included so the transfer can be matched to the held call.
        /// </summary>
        public void OnTransfer(string strCaller, string strCallee, string strHold, string strCallerId, string strHoldId, string strErrMsg,string strErrCode, bool bSuccess)
        {
            if ((null == TransferEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            TransferArgs e = new TransferArgs(strCaller, strCallee, strHold, strCallerId, strHoldId, strErrMsg, strErrCode, bSuccess);
            TransferEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries only the caller, caller id and outcome of the cancelled transfer.
        /// </summary>
        public void OnCancelTransfer(string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            if ((null == CancelTransferEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CancelTransferArgs e = new CancelTransferArgs(strCaller, strCallerId, strErrMsg, bSuccess);
            CancelTransferEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The mode string is passed to ForceInsertArgs unchanged.
        /// </summary>
        public void OnForceInsert(string strCaller, string strCallerId, string strCallee, string mode, string strErrMsg, bool bSuccess)
        {
            if ((null == ForceInsertEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ForceInsertArgs e = new ForceInsertArgs(strCaller, strCallerId, strCallee, mode, strErrMsg, bSuccess);
            ForceInsertEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Cancellation of a forced insert, with caller, caller id and outcome.
        /// </summary>
        public void OnCancelForceInsert(string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            if ((null == CancelForceInsertEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CancelForceInsertArgs e = new CancelForceInsertArgs(strCaller, strCallerId, strErrMsg, bSuccess);
            CancelForceInsertEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// ForceBreakArgs is built from five values: caller, caller id, callee, error message and
        /// success.
        /// </summary>
        public void OnForceBreak(string strCaller, string strCallerId, string strCallee, string strMode, string strErrMsg, bool bSuccess)
        {
            if ((null == ForceBreakEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ForceBreakArgs e = new ForceBreakArgs(strCaller, strCallerId, strCallee, strErrMsg,bSuccess);
            ForceBreakEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Cancellation of a forced break, built the same way as the other cancel notices.
        /// </summary>
        public void OnCancelForceBreak(string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            if ((null == CancelForceBreakEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CancelForceBreakArgs e = new CancelForceBreakArgs(strCaller, strCallerId, strErrMsg, bSuccess);
            CancelForceBreakEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Builds HoldEventArgs from both parties and their ids.
        /// </summary>
        public void OnHold(string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess)
        {
            if ((null == HoldEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            HoldEventArgs e = new HoldEventArgs(strCaller, strCallerId, strCallee, strCalleeId, strErrMsg, bSuccess);
            HoldEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Passes the same arguments as OnHold but raises CancelHoldEvent. The args type is the
        /// same, so only the event marks the direction.
        /// </summary>
        public void OnCancelHold(string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess)
        {
            if ((null == CancelHoldEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            HoldEventArgs e = new HoldEventArgs(strCaller, strCallerId, strCallee, strCalleeId, strErrMsg, bSuccess);
            CancelHoldEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries who picked up (caller) and which callee's call was taken, plus the outcome.
        /// </summary>
        public void OnPickup(string strCaller, string strCallee, string strErrMsg, bool bSuccess)
        {
            if ((null == PickUpEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            PickUpArgs e = new PickUpArgs(strCaller, strCallee, strErrMsg, bSuccess);
            PickUpEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Reports answering a queued call, with both parties, their ids and the outcome.
        /// </summary>
        public void OnAnsQueCallin(string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess)
        {
            if ((null == AnswerQueCallInEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            AnswerQueCallinArgs e = new AnswerQueCallinArgs(strCaller, strCallerId, strCallee, strCalleeId, strErrMsg, bSuccess);
            AnswerQueCallInEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries the cleared extension, the operator and the outcome.
        /// </summary>
        public void OnExtenClean(string strExtNum, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == ExtenCleanEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ExtenCleanArgs e = new ExtenCleanArgs(strExtNum, strOperator, strErrMsg, bSuccess);
            ExtenCleanEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Passes the user and both password strings through unchanged, so every
        /// ChangePasswordEvent subscriber receives them.
        /// </summary>
        public void OnChangePassword(string strUser, string strOldPsw, string strNewPsw, string strErrMsg, bool bSuccess)
        {
            if ((null == ChangePasswordEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ChangePasswordArgs e = new ChangePasswordArgs(strUser, strOldPsw, strNewPsw, strErrMsg, bSuccess);
            ChangePasswordEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The outgoing routes arrive as one string, passed on together with the success flag.
        /// </summary>
        public void OnQueryOutRoutes(string strRoutes, bool bSuccess)
        {
            if ((null == QueryOutRoutesEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryOutRoutesEventArgs e = new QueryOutRoutesEventArgs(strRoutes, bSuccess);
            QueryOutRoutesEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries the source and destination extensions of the room change.
        /// </summary>
        public void OnChangeRoom(string strExtFromNum, string strExtToNum, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == ChangeRoomEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ChangeRoomEventArgs e = new ChangeRoomEventArgs(strExtFromNum, strExtToNum, strOperator, strErrMsg, bSuccess);
            ChangeRoomEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Check-in carries the extension's name and its limit, so a handler can update both at
        /// once.
        /// </summary>
        public void OnCheckIn(string strExtNum, string strExtName, RENRAREN.Utilities.CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == CheckInEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CheckInEventArgs e = new CheckInEventArgs(strExtNum, strExtName, eLimit, strOperator, strErrMsg, bSuccess);
            CheckInEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries the caller, the switch target and the held party, each with its id, for a switch
        /// between calls during a transfer.
        /// </summary>
        public void OnTransSwitch(string strCaller, string strCallerId, string strSwitchTo, string strSwitchId, string strHold, string strHoldId, string strErrMsg, bool bSuccess)
        {
            if ((null == TransSwitchEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            TransSwitchEventArgs e = new TransSwitchEventArgs(strCaller, strCallerId, strSwitchTo, strSwitchId, strHold, strHoldId, strErrMsg, bSuccess);
            TransSwitchEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Wraps the operator list string with the error message and outcome in
        /// QueryRecordEventArgs.
        /// </summary>
        public void OnQueryOperators(string strOperators, string strErrMsg, bool bSuccess)
        {
            if ((null == QueryOperatorEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryRecordEventArgs e = new QueryRecordEventArgs(strOperators, strErrMsg, bSuccess);
            QueryOperatorEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Returns the queue bound to this client separately from the full queue list string.
        /// </summary>
        public void OnQueryQueue(string strBindQueue, string strQueues, string strErrMsg, bool bSuccess)
        {
            if ((null == QueryQueueEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            QueryQueueEventArgs e = new QueryQueueEventArgs(strBindQueue, strQueues, strErrMsg, bSuccess);
            QueryQueueEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The two integer settings (use and sync-member) pass unchanged with the tone file name.
        /// </summary>
        public void OnSetQueueCrbtTone(string strCaller, string strQueueNum, int iUse, int iSyncMember, string strToneFile, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetQueueCrbtEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SetQueueCrbtEventArgs e = new SetQueueCrbtEventArgs(strCaller, strQueueNum, iUse, iSyncMember, strToneFile,strOperator, strErrMsg, bSuccess);
            SetQueueCrbtEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Shares ToneEventArgs with OnSetHoldTone and raises SetTransToneEvent.
        /// </summary>
        public void OnSetTransTone(string strCaller, string strToneFile, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetTransToneEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ToneEventArgs e = new ToneEventArgs(strCaller, strToneFile, strOperator, strErrMsg, bSuccess);
            SetTransToneEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Same arguments as OnSetTransTone, raised on SetHoldToneEvent instead.
        /// </summary>
        public void OnSetHoldTone(string strCaller, string strToneFile, string strOperator, string strErrMsg, bool bSuccess)
        {
            if ((null == SetHoldToneEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ToneEventArgs e = new ToneEventArgs(strCaller, strToneFile, strOperator, strErrMsg, bSuccess);
            SetHoldToneEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// The integer operate value is passed to SyncMsgEventArgs as received; this method does
        /// not interpret it.
        /// </summary>
        public void OnSyncMsg(string strCaller, string strType, int operate, string strMsg, string strOperator, bool bSuccess)
        {
            if ((null == SetSyncMsgEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            SyncMsgEventArgs e = new SyncMsgEventArgs(strCaller, strType,operate, strMsg, strOperator, bSuccess);
            SetSyncMsgEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Reports which tone file is active for a tone type and queue number.
        /// </summary>
        public void OnQueryCurrentTone(string strType, string strQueueNum, string strToneFile, bool bSuccess)
        {
            if ((null == QueryCurrentToneEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CurrentToneEventArgs e = new CurrentToneEventArgs(strType, strQueueNum, strToneFile, bSuccess);
            QueryCurrentToneEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Carries the monitoring caller, caller id and the monitored callee, with the outcome.
        /// </summary>
        public void OnExtenSpy(string strCaller, string strCallerId, string strCallee, string strErrMsg, bool bSuccess)
        {
            if ((null == ExtenSpyEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            ExtenSpyEventArgs e = new ExtenSpyEventArgs(strCaller, strCallerId, strCallee, strErrMsg, bSuccess);
            ExtenSpyEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Cancellation of monitoring, with caller, caller id and outcome.
        /// </summary>
        public void OnCancelExtenSpy(string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            if ((null == CancelExtenSpyEvent) || (null == HeartBeatEvent))
            {
                return;
            }

            CancelExtenSpyEventArgs e = new CancelExtenSpyEventArgs(strCaller, strCallerId, strErrMsg, bSuccess);
            CancelExtenSpyEvent(this, e);
            HeartBeatEvent(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Has no event of its own. It only raises HeartBeatEvent with true, so a receipt of data
        /// with no specific notice still counts as a sign of life.
        /// </summary>
        public void OnRecvData()
        {
            if (null == HeartBeatEvent)
            {
                return;
            }
            HeartBeatEvent(this, new BoolEventArgs(true));
        }
    }
}
