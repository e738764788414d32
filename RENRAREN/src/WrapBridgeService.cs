/*
 * Gives the program one static class for calling into bridgeService.dll, with every operation
 * taking strings and ints and returning an int status. Most methods are expression-bodied
 * pass-throughs to the Module1 method of the same name, forwarding the arguments in their declared
 * order and returning the result untouched. The remaining methods bind straight to exports of
 * bridgeService.dll by their decorated entry-point names. Callers therefore see one uniform
 * surface whichever path a call takes, and any status checking is left to them.
 */
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace RENRAREN
{
    /// <summary>
    /// Static entry points of the bridge library. Those the program calls hand on to Module1, the
    /// bridge's managed half, which passes strings on as ANSI; the others remain P/Invoke
    /// declarations that set no CharSet, so strings are marshalled as ANSI. Every call returns an
    /// int status.
    /// </summary>
    public class WrapBridgeService
    {
        /// <summary>
        /// Each pass-through adds no checks, defaults or conversions, so a null or empty string
        /// reaches Module1 exactly as the caller gave it.
        /// </summary>
        public static int BsInitService() => Module1.BsInitService();

        public static int BsConnectSocket(string strIp) => Module1.BsConnectSocket(strIp);

        public static int BsDisConnectSocket() => Module1.BsDisConnectSocket();

        public static int BsLogout(string strUser) => Module1.BsLogout(strUser);

        public static int BsHeartBeat(string strUser, string strPhone) => Module1.BsHeartBeat(strUser, strPhone);

        /// <summary>
        /// Argument order is all that links caller to callee here; swapping two string parameters
        /// still compiles, so keep the order in step with Module1's signature.
        /// </summary>
        public static int BsBindPhoneNum(string strUser, string strPsw, string strPhoneNum, string strIp) => Module1.BsBindPhoneNum(strUser, strPsw, strPhoneNum, strIp);

        public static int BsReBindPhone(string strUser, string strPsw, string strPhoneNum) => Module1.BsReBindPhone(strUser, strPsw, strPhoneNum);

        public static int BsChangePassword(string strUser, string strOldPsw, string strNewPsw) => Module1.BsChangePassword(strUser, strOldPsw, strNewPsw);

        /// <summary>
        /// The entry point is a stdcall-decorated export name: a leading underscore, then the
        /// function name, then @ and the byte size of the arguments, 0 here for no arguments. The
        /// default Winapi calling convention of DllImport matches it. The DLL is found by its file
        /// name at the first call, so a missing file throws DllNotFoundException and an unmatched
        /// name throws EntryPointNotFoundException.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsConfigApp@0")]
        public static extern int BsConfigApp();

        public static int BsSyncMsg(string extenNum, int syncScope, string syncUser, int operateType, string msgType, string strMsg) => Module1.BsSyncMsg(extenNum, syncScope, syncUser, operateType, msgType, strMsg);

        public static int BsSetExtLimit(string strExtNum, int eLimit) => Module1.BsSetExtLimit(strExtNum, eLimit);

        public static int BsSetExtName(string strExtNum, string strExtName) => Module1.BsSetExtName(strExtNum, strExtName);

        public static int BsSetExtDndStatus(string strExtNum, int status, string strStart, string strEnd) => Module1.BsSetExtDndStatus(strExtNum, status, strStart, strEnd);

        public static int BsSetExtAlarmClock(string strExtNum, string strAlarm) => Module1.BsSetExtAlarmClock(strExtNum, strAlarm);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetExtProp@20")]
        public static extern int BsSetExtProp(string strExtNum, int eLimit, string strGroup, int status, string strAlarm);

        [DllImport("bridgeService.dll", EntryPoint = "_BsClearExtStatus@4")]
        public static extern int BsClearExtStatus(string strExtNum);

        /// <summary>
        /// total, sn and isLast are handed on unchanged; this layer enforces no relation among
        /// them.
        /// </summary>
        public static int BsSetGroupRelation(string strGroup, string strRelatedGroups, int total, int sn, int isLast) => Module1.BsSetGroupRelation(strGroup, strRelatedGroups, total, sn, isLast);

        public static int BsCreateGroup(string strGroup, int eLimit, int eDnd, int iAllowOut, int iAllowMemberCall) => Module1.BsCreateGroup(strGroup, eLimit, eDnd, iAllowOut, iAllowMemberCall);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetGroupLimit@8")]
        public static extern int BsSetGroupLimit(string strGroup, int eLimit);

        public static int BsSetGroupDnd(string strGroup, int eDnd, string strStart, string strEnd) => Module1.BsSetGroupDnd(strGroup, eDnd, strStart, strEnd);
        /// <summary>
        /// Nine arguments in this exact order; iKeepLimit, eLimit and eDnd are all ints, so a
        /// misordered call compiles and silently sends the wrong values.
        /// </summary>
        public static int BsSetGroupProp(string strOldGroup, string strNewGroup, int iKeepLimit, int eLimit, int eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall) => Module1.BsSetGroupProp(strOldGroup, strNewGroup, iKeepLimit, eLimit, eDnd, strStart, strEnd, iAllowOut, iAllowMemberCall);

        public static int BsJoinGroup(string strGroup, string strExtNums, int eLimit, int isSyncLimit) => Module1.BsJoinGroup(strGroup, strExtNums, eLimit, isSyncLimit);

        public static int BsQuitGroup(string strExt, string strQuitGroup, int isSyncLimit, int joinGroupLimit) => Module1.BsQuitGroup(strExt, strQuitGroup, isSyncLimit, joinGroupLimit);

        public static int BsDeleteGroup(string strGroup, int isKeepEntenInfo) => Module1.BsDeleteGroup(strGroup, isKeepEntenInfo);

        public static int BsSetGroupAlarmClock(string strGroup, string strAlarm) => Module1.BsSetGroupAlarmClock(strGroup, strAlarm);

        public static int BsQueryNightExten(string strExten) => Module1.BsQueryNightExten(strExten);

        public static int BsQueryOperators() => Module1.BsQueryOperators();

        public static int BsQueryOutRoutes() => Module1.BsQueryOutRoutes();

        public static int BsQueryAllExtens() => Module1.BsQueryAllExtens();

        /// <summary>
        /// This export is called directly even though the similarly named BsQueryAllExtens above
        /// goes through Module1.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryAllExtensInfo@0")]
        public static extern int BsQueryAllExtensInfo();

        public static int BsQueryExtenInfo(string strExtNum) => Module1.BsQueryExtenInfo(strExtNum);

        public static int BsQueryGroupInfo(string strGroupName) => Module1.BsQueryGroupInfo(strGroupName);

        public static int BsQueryGroupExten(string strGroup) => Module1.BsQueryGroupExten(strGroup);

        public static int BsQueryGroupRelevance(string strGroup) => Module1.BsQueryGroupRelevance(strGroup);

        /// <summary>
        /// Both paging ints, iPageCount and iPageNo, and every filter string are forwarded
        /// unchanged; no range check is made here.
        /// </summary>
        public static int BsQueryCallList(string pStartTime, string pEndTime, string pCallType, string strDisposition, string strDirection, 
            int iSrcType, string pSource, int iDstType, string pDst, int iPageCount, int iPageNo) => Module1.BsQueryCallList(pStartTime, pEndTime, pCallType, strDisposition, strDirection, iSrcType, pSource, iDstType, pDst, iPageCount, iPageNo);

        public static int BsQueryOperationLog(string strStartTime, string strEndTime, int iCategory, string strOperator, int iObject, 
            string strInquiry, int iOperateType, int iPageCount, int iPageNo) => Module1.BsQueryOperationLog(strStartTime, strEndTime, iCategory, strOperator, iObject, strInquiry, iOperateType, iPageCount, iPageNo);

        public static int BsQueryExtenClock(int iObject, string strInquiry, int iStatus, int iPageCount, int iPageNo) => Module1.BsQueryExtenClock(iObject, strInquiry, iStatus, iPageCount, iPageNo);

        public static int BsQueryExtenDND(int iObject, string strInquiry, int iStatus, int iPageCount, int iPageNo) => Module1.BsQueryExtenDND(iObject, strInquiry, iStatus, iPageCount, iPageNo);

        public static int BsQueryAlarmResultLog(string strStartTime, string strEndTime, int iCategory, int iObject, string strInquiry, int iPageCount, int iPageNo) => Module1.BsQueryAlarmResultLog(strStartTime, strEndTime, iCategory, iObject, strInquiry, iPageCount, iPageNo);

        public static int BsQueryQueue(string strExten) => Module1.BsQueryQueue(strExten);

        public static int BsQueryCurrentTone(string strType, string strQueueNum) => Module1.BsQueryCurrentTone(strType, strQueueNum);

        /// <summary>
        /// This status query and the voice-message query below bind directly to the DLL, both with
        /// one 4-byte string argument.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenStatus@4")]
        public static extern int BsQueryExtenStatus(string strExten);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryExtenVoiceMsg@4")]
        public static extern int BsQueryExtenVoiceMsg(string strExten);

        /// <summary>
        /// The call-control wrappers from here on all forward strings unchanged, so any checks on
        /// caller, callee or ID values are up to Module1 and the DLL.
        /// </summary>
        public static int BsTransfer(string strCaller, string strCallee, string strCallerId) => Module1.BsTransfer(strCaller, strCallee, strCallerId);

        public static int BsCancelTransfer(string strCaller, string strCallee, string strCallerId) => Module1.BsCancelTransfer(strCaller, strCallee, strCallerId);

        public static int BsTransSwitch(string strCaller, string strCallerId, string strSwitchTo, string strSwitchToId) => Module1.BsTransSwitch(strCaller, strCallerId, strSwitchTo, strSwitchToId);

        public static int BsForceInsert(string strCaller, string strCallerId, string strCallee, string strMode) => Module1.BsForceInsert(strCaller, strCallerId, strCallee, strMode);

        public static int BsCancelForceInsert(string strCaller, string strCallerId) => Module1.BsCancelForceInsert(strCaller, strCallerId);

        public static int BsForceBreak(string strCaller, string strCallerId, string strCallee, string strMode) => Module1.BsForceBreak(strCaller, strCallerId, strCallee, strMode);

        public static int BsCancelForceBreak(string strCaller, string strCallerId) => Module1.BsCancelForceBreak(strCaller, strCallerId);

        public static int BsHold(string strCaller, string strCallerId, string strCallee, string strCalleeId) => Module1.BsHold(strCaller, strCallerId, strCallee, strCalleeId);

        public static int BsCancelHold(string strCaller, string strCallerId, string strCallee, string strCalleeId) => Module1.BsCancelHold(strCaller, strCallerId, strCallee, strCalleeId);

        public static int BsPickup(string strCaller, string strCallee) => Module1.BsPickup(strCaller, strCallee);

        public static int BsAnsQueCallIn(string strCaller, string strCallerId, string strCallee, string strCalleeId) => Module1.BsAnsQueCallIn(strCaller, strCallerId, strCallee, strCalleeId);

        public static int BsCallOut(string strCaller, string strCallerId, string strCallee, string strCallId) => Module1.BsCallOut(strCaller, strCallerId, strCallee, strCallId);

        public static int BsCancelCallOut(string strCaller, string strCallerId) => Module1.BsCancelCallOut(strCaller, strCallerId);

        public static int BsSetNightService(string strExtNum, int eUse) => Module1.BsSetNightService(strExtNum, eUse);

        public static int BsSetNightTransfer(string strExtNum, int eType, string strTransferTo) => Module1.BsSetNightTransfer(strExtNum, eType, strTransferTo);

        public static int BsVoiceMessage(string strCaller, string strCallee, string strCallerId) => Module1.BsVoiceMessage(strCaller, strCallee, strCallerId);

        public static int BsPauseService(string strPhoneNum) => Module1.BsPauseService(strPhoneNum);

        public static int BsResumeService(string strPhoneNum) => Module1.BsResumeService(strPhoneNum);

        public static int BsExtenSpy(string strCaller, string strCallerId, string strCallee) => Module1.BsExtenSpy(strCaller, strCallerId, strCallee);

        public static int BsCancelExtenSpy(string strCaller, string strCallerId) => Module1.BsCancelExtenSpy(strCaller, strCallerId);

        /// <summary>
        /// iUse and iSynMember go through as plain ints; nothing here limits them to 0 or 1.
        /// </summary>
        public static int BsSetQueueCRBT(string strExten, string strQueueNum, int iUse, int iSynMember, string strToneFile) => Module1.BsSetQueueCRBT(strExten, strQueueNum, iUse, iSynMember, strToneFile);

        public static int BsSetTransTone(string strExten, string strToneFile) => Module1.BsSetTransTone(strExten, strToneFile);

        public static int BsSetHoldTone(string strExten, string strToneFile) => Module1.BsSetHoldTone(strExten, strToneFile);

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

        /// <summary>
        /// strTime travels as ANSI text; this layer applies no format check.
        /// </summary>
        [DllImport("bridgeService.dll", EntryPoint = "_BsConfTimeUpdate@8")]
        public static extern int BsConfTimeUpdate(string confName, string strTime);

        [DllImport("bridgeService.dll", EntryPoint = "_BsQueryConfGroups@4")]
        public static extern int BsQueryConfGroups(string confName);

        [DllImport("bridgeService.dll", EntryPoint = "_BsSetConfGroup@24")]
        public static extern int BsSetConfGroup(string modify, string confName, string subject, string type, string chairman, string confNum);

        [DllImport("bridgeService.dll", EntryPoint = "_BsConfMember@12")]
        public static extern int BsConfMember(string confName, string strModify, string strMember);
    }
}
