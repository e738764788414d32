using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace RENRAREN
{
    /// <summary>
    /// Static P/Invoke declarations for the native bridge library. Every call returns an int status
    /// from the library, and none of the declarations set a CharSet, so strings are marshalled as
    /// ANSI.
    /// </summary>
    public class WrapBridgeService
    {
        [DllImport("bridgeService.dll", EntryPoint = "_BsInitService@0")]
        public static extern int BsInitService();

        /// <summary>
        /// The server address goes in as a string. Connecting has no user argument, so login and
        /// binding happen separately through BsBindPhoneNum.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsConnectSocket@4")]
        public static extern int BsConnectSocket(string strIp);

        [DllImport("bridgeService.dll", EntryPoint = "_BsDisConnectSocket@0")]
        public static extern int BsDisConnectSocket();

        [DllImport("bridgeService.dll", EntryPoint = "_BsLogout@4")]
        public static extern int BsLogout(string strUser);

        [DllImport("bridgeService.dll", EntryPoint = "_BsHeartBeat@8")]
        public static extern int BsHeartBeat(string strUser, string strPhone);

        [DllImport("bridgeService.dll", EntryPoint = "_BsBindPhoneNum@16")]
        public static extern int BsBindPhoneNum(string strUser, string strPsw, string strPhoneNum, string strIp);

        [DllImport("bridgeService.dll", EntryPoint = "_BsReBindPhone@12")]
        public static extern int BsReBindPhone(string strUser, string strPsw, string strPhoneNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsChangePassword@12")]
        public static extern int BsChangePassword(string strUser, string strOldPsw, string strNewPsw);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfigApp@0")]
        public static extern int BsConfigApp();

        [DllImport("bridgeService.dll", EntryPoint = "_BsSyncMsg@24")]
        public static extern int BsSyncMsg(string extenNum, int syncScope, string syncUser, int operateType, string msgType, string strMsg);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetExtLimit@8")]
        public static extern int BsSetExtLimit(string strExtNum, int eLimit);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetExtName@8")]
        public static extern int BsSetExtName(string strExtNum, string strExtName);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetExtDndStatus@16")]
        public static extern int BsSetExtDndStatus(string strExtNum, int status, string strStart, string strEnd);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetExtAlarmClock@8")]
        public static extern int BsSetExtAlarmClock(string strExtNum, string strAlarm);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetExtProp@20")]
        public static extern int BsSetExtProp(string strExtNum, int eLimit, string strGroup, int status, string strAlarm);

        [DllImport("bridgeService.dll", EntryPoint = "_BsClearExtStatus@4")]
        public static extern int BsClearExtStatus(string strExtNum);

        /// <summary>
        /// Related groups are sent in pieces. The total, sn and isLast arguments tell the library
        /// where this call falls in the sequence, so callers must keep the same total across a run
        /// and set isLast on the final call.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsSetGroupRelation@20")]
        public static extern int BsSetGroupRelation(string strGroup, string strRelatedGroups, int total, int sn, int isLast);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCreateGroup@20")]
        public static extern int BsCreateGroup(string strGroup, int eLimit, int eDnd, int iAllowOut, int iAllowMemberCall);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetGroupLimit@8")]
        public static extern int BsSetGroupLimit(string strGroup, int eLimit);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetGroupDnd@16")]

        public static extern int BsSetGroupDnd(string strGroup, int eDnd, string strStart, string strEnd);
        /// <summary>
        /// There are nine arguments, giving 36 bytes. Argument order must match the native
        /// prototype exactly, because the marshaller maps them by position, not by name.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsSetGroupProp@36")]
        public static extern int BsSetGroupProp(string strOldGroup, string strNewGroup, int iKeepLimit, int eLimit, int eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall);

        [DllImport("bridgeService.dll", EntryPoint = "_BsJoinGroup@16")]
        public static extern int BsJoinGroup(string strGroup, string strExtNums, int eLimit, int isSyncLimit);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQuitGroup@16")]
        public static extern int BsQuitGroup(string strExt, string strQuitGroup, int isSyncLimit, int joinGroupLimit);

        [DllImport("bridgeService.dll", EntryPoint = "_BsDeleteGroup@8")]
        public static extern int BsDeleteGroup(string strGroup, int isKeepEntenInfo);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetGroupAlarmClock@8")]
        public static extern int BsSetGroupAlarmClock(string strGroup, string strAlarm);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryNightExten@4")]
        public static extern int BsQueryNightExten(string strExten);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryOperators@0")]
        public static extern int BsQueryOperators();

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryOutRoutes@0")]
        public static extern int BsQueryOutRoutes();

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryAllExtens@0")]
        public static extern int BsQueryAllExtens();

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryAllExtensInfo@0")]
        public static extern int BsQueryAllExtensInfo();

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenInfo@4")]
        public static extern int BsQueryExtenInfo(string strExtNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryGroupInfo@4")]
        public static extern int BsQueryGroupInfo(string strGroupName);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryGroupExten@4")]
        public static extern int BsQueryGroupExten(string strGroup);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryGroupRelevance@4")]
        public static extern int BsQueryGroupRelevance(string strGroup);

        /// <summary>
        /// There are eleven arguments, giving 44 bytes. The last two select one page of results:
        /// page size and page number.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryCallList@44")]
        public static extern int BsQueryCallList(string pStartTime, string pEndTime, string pCallType, string strDisposition, string strDirection, 
            int iSrcType, string pSource, int iDstType, string pDst, int iPageCount, int iPageNo);

        /// <summary>
        /// There are nine arguments, giving 36 bytes. Paging works as in BsQueryCallList, with
        /// iPageCount and iPageNo at the end.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryOperationLog@36")]
        public static extern int BsQueryOperationLog(string strStartTime, string strEndTime, int iCategory, string strOperator, int iObject, 
            string strInquiry, int iOperateType, int iPageCount, int iPageNo);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenClock@20")]
        public static extern int BsQueryExtenClock(int iObject, string strInquiry, int iStatus, int iPageCount, int iPageNo);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenDND@20")]
        public static extern int BsQueryExtenDND(int iObject, string strInquiry, int iStatus, int iPageCount, int iPageNo);

        /// <summary>
        /// There are seven arguments, giving 28 bytes.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryAlarmResultLog@28")]
        public static extern int BsQueryAlarmResultLog(string strStartTime, string strEndTime, int iCategory, int iObject, string strInquiry, int iPageCount, int iPageNo);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryQueue@4")]
        public static extern int BsQueryQueue(string strExten);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryCurrentTone@8")]
        public static extern int BsQueryCurrentTone(string strType, string strQueueNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenStatus@4")]
        public static extern int BsQueryExtenStatus(string strExten);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenVoiceMsg@4")]
        public static extern int BsQueryExtenVoiceMsg(string strExten);

        /// <summary>
        /// Transfer and CancelTransfer take the same three arguments in the same order, so a cancel
        /// can reuse exactly the values passed to the transfer.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsTransfer@12")]
        public static extern int BsTransfer(string strCaller, string strCallee, string strCallerId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCancelTransfer@12")]
        public static extern int BsCancelTransfer(string strCaller, string strCallee, string strCallerId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsTransSwitch@16")]
        public static extern int BsTransSwitch(string strCaller, string strCallerId, string strSwitchTo, string strSwitchToId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsForceInsert@16")]
        public static extern int BsForceInsert(string strCaller, string strCallerId, string strCallee, string strMode);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCancelForceInsert@8")]
        public static extern int BsCancelForceInsert(string strCaller, string strCallerId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsForceBreak@16")]
        public static extern int BsForceBreak(string strCaller, string strCallerId, string strCallee, string strMode);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCancelForceBreak@8")]
        public static extern int BsCancelForceBreak(string strCaller, string strCallerId);

        /// <summary>
        /// Hold and CancelHold share one argument layout, caller and its id followed by callee and
        /// its id, so the cancel can mirror the original call.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsHold@16")]
        public static extern int BsHold(string strCaller, string strCallerId, string strCallee, string strCalleeId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCancelHold@16")]
        public static extern int BsCancelHold(string strCaller, string strCallerId, string strCallee, string strCalleeId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsPickup@8")]
        public static extern int BsPickup(string strCaller, string strCallee);

        [DllImport("bridgeService.dll", EntryPoint = "_BsAnsQueCallIn@16")]
        public static extern int BsAnsQueCallIn(string strCaller, string strCallerId, string strCallee, string strCalleeId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCallOut@16")]
        public static extern int BsCallOut(string strCaller, string strCallerId, string strCallee, string strCallId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCancelCallOut@8")]
        public static extern int BsCancelCallOut(string strCaller, string strCallerId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetNightService@8")]
        public static extern int BsSetNightService(string strExtNum, int eUse);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetNightTransfer@12")]
        public static extern int BsSetNightTransfer(string strExtNum, int eType, string strTransferTo);

        [DllImport("bridgeService.dll", EntryPoint = "_BsVoiceMessage@12")]
        public static extern int BsVoiceMessage(string strCaller, string strCallee, string strCallerId);

        [DllImport("bridgeService.dll", EntryPoint = "_BsPauseService@4")]
        public static extern int BsPauseService(string strPhoneNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsResumeService@4")]
        public static extern int BsResumeService(string strPhoneNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsExtenSpy@12")]
        public static extern int BsExtenSpy(string strCaller, string strCallerId, string strCallee);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCancelExtenSpy@8")]
        public static extern int BsCancelExtenSpy(string strCaller, string strCallerId);

        /// <summary>
        /// There are five arguments, giving 20 bytes.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsSetQueueCRBT@20")]
        public static extern int BsSetQueueCRBT(string strExten, string strQueueNum, int iUse, int iSynMember, string strToneFile);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetTransTone@8")]
        public static extern int BsSetTransTone(string strExten, string strToneFile);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetHoldTone@8")]
        public static extern int BsSetHoldTone(string strExten, string strToneFile);

        [DllImport("bridgeService.dll", EntryPoint = "_BsCreateConf@8")]
        public static extern int BsCreateConf(string confName, string strTime);

        [DllImport("bridgeService.dll", EntryPoint = "_BsEndConf@4")]
        public static extern int BsEndConf(string confName);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfInvite@8")]
        public static extern int BsConfInvite(string confName, string strExtNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfKick@8")]
        public static extern int BsConfKick(string confName, string strExtNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfSpeak@8")]
        public static extern int BsConfSpeak(string confName, string strExtNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfListen@8")]
        public static extern int BsConfListen(string confName, string strExtNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfTimeUpdate@8")]
        public static extern int BsConfTimeUpdate(string confName, string strTime);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryConfGroups@4")]
        public static extern int BsQueryConfGroups(string confName);

        /// <summary>
        /// All six arguments are strings, including the type argument, so numeric values must be
        /// formatted by the caller.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsSetConfGroup@24")]
        public static extern int BsSetConfGroup(string modify, string confName, string subject, string type, string chairman, string confNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfMember@12")]
        public static extern int BsConfMember(string confName, string strModify, string strMember);
    }
}
