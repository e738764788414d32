/*
 * Connects the managed application to the exchange service in both directions. On the way out,
 * each Bs method turns its managed strings into native string blocks with Block, passes them with
 * any int or enum arguments to the matching command, frees every block with ReleaseString, and
 * returns 0 whatever the command reported. On the way in, the native side calls the Callback
 * methods with a pointer to a fixed-layout record. They read string blocks, ints and flag bytes at
 * hard-coded byte offsets, copy each text with UnmanagedStringA2ManagedString, and forward the
 * values to WPFHost.sinkService. BsInitService has to run first, because it sets that shared sink
 * and registers the event object.
 */
using System;
using System.Runtime.InteropServices;
using StandardTypes;

#pragma warning disable 0169, 0184, 0535

internal unsafe partial class Module1
{
    /// <summary>
    /// The native status is discarded and 0 is always returned, so callers cannot detect failure
    /// here. Results arrive only through callbacks.
    /// </summary>
    internal static int BsDisConnectSocket()
    {
        DisConnectPbxSocket();
        return 0;
    }

    /// <summary>
    /// Always returns 0. The extension list arrives later in QueryAllExtensCallback.
    /// </summary>
    internal static int BsQueryAllExtens()
    {
        QueryAllExtens();
        return 0;
    }

    /// <summary>
    /// Always returns 0, whatever ConfigApp reports.
    /// </summary>
    internal static int BsConfigApp()
    {
        ConfigApp();
        return 0;
    }

    /// <summary>
    /// Always returns 0. Data arrives in QueryOperatorsCallback.
    /// </summary>
    internal static int BsQueryOperators()
    {
        QueryOperators();
        return 0;
    }

    /// <summary>
    /// Always returns 0. Data arrives in QueryOutRoutesCallback.
    /// </summary>
    internal static int BsQueryOutRoutes()
    {
        QueryOutRoutes();
        return 0;
    }

    /// <summary>
    /// Creates the sink the callbacks report to (its constructor hands it to App) and registers the
    /// service event with the exchange, so that the callbacks reach it.
    /// </summary>
    internal static int BsInitService()
    {
        // The sink is assigned before InitService so that WPFHost.sinkService is already set when
        // events start arriving, because every forwarding callback dereferences it. A second call
        // replaces the sink, and later events go to the new instance.
        WPFHost.sinkService = new RENRAREN.SinkBridgeService();
        // AllocHGlobal does not zero memory, so the event object's bytes are undefined until the
        // native side fills them in. The pointer goes straight to InitService and is not kept in
        // any field of this class.
        InitService((CPbxServiceEvent*)Marshal.AllocHGlobal(sizeof(CPbxServiceEvent)));
        return 0;
    }

    /// <summary>
    /// Every Bs wrapper below follows this pattern. There is one stack NativeBlock per string
    /// argument, built in argument order, and its pointer is valid only until this method returns.
    /// The command therefore has to be finished with the blocks before the ReleaseString calls run.
    /// </summary>
    internal static int BsAnsQueCallIn(string strCaller, string strCallerId, string strCallee, string strCalleeId)
    {
        // Declared without initialization. Block sets each one's Text before its pointer is passed
        // on, so no block is read before it is built.
        NativeBlock b1, b2, b3, b4;
        // Arguments bind by position only. strCallerId lands in the parameter named ToExten,
        // strCallee in Queue and strCalleeId in UserResultError, so swapping two strings here
        // silently changes their meaning on the other side.
        AnsQueCallin(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee), Block(&b4, strCalleeId));
        // Each block owns its own HGlobal buffer, so the release order does not matter. Leaving
        // one call out would keep that buffer allocated, because nothing else frees it.
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsBindPhoneNum(string strUser, string strPsw, string strPhoneNum, string strIp)
    {
        NativeBlock b1, b2, b3, b4;
        // The four strings go out in the order user, password, phone number, address. Any outcome
        // reaches the sink through a callback, not through this method's return value.
        BindPhoneNum(Block(&b1, strUser), Block(&b2, strPsw), Block(&b3, strPhoneNum), Block(&b4, strIp));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsCallOut(string strCaller, string strCallerId, string strCallee, string strCallId)
    {
        NativeBlock b1, b2, b3, b4;
        // The fourth string is a call id, not the callee id used by BsHold and BsCancelHold,
        // although it sits in the same position.
        CallOut(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee), Block(&b4, strCallId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsCancelCallOut(string strCaller, string strCallerId)
    {
        NativeBlock b1, b2;
        // Two blocks only. The outcome is reported later through a callback, and this method's 0
        // says nothing about it.
        CancelCallOut(Block(&b1, strCaller), Block(&b2, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsCancelExtenSpy(string strCaller, string strCallerId)
    {
        NativeBlock b1, b2;
        CancelExtenSpy(Block(&b1, strCaller), Block(&b2, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsCancelForceBreak(string strCaller, string strCallerId)
    {
        NativeBlock b1, b2;
        CancelForceBreak(Block(&b1, strCaller), Block(&b2, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsCancelForceInsert(string strCaller, string strCallerId)
    {
        NativeBlock b1, b2;
        CancelForceInsert(Block(&b1, strCaller), Block(&b2, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsCancelHold(string strCaller, string strCallerId, string strCallee, string strCalleeId)
    {
        NativeBlock b1, b2, b3, b4;
        CancelHold(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee), Block(&b4, strCalleeId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsCancelTransfer(string strCaller, string strCallee, string strCallerId)
    {
        NativeBlock b1, b2, b3;
        // Unlike the four-argument call wrappers, the callee comes second and the caller id last.
        // CancelTransfer receives them as User, Phone1 and Phone1ResultError in that order.
        CancelTransfer(Block(&b1, strCaller), Block(&b2, strCallee), Block(&b3, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsChangePassword(string strUser, string strOldPsw, string strNewPsw)
    {
        NativeBlock b1, b2, b3;
        // Old and new passwords travel as separate blocks in positions two and three, and the user
        // name comes first.
        ChangePassword(Block(&b1, strUser), Block(&b2, strOldPsw), Block(&b3, strNewPsw));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsConnectSocket(string strIp)
    {
        NativeBlock b1;
        // The address is the only argument. Connection success or failure comes back later as a
        // single bool, not as a status here.
        ConnectPbxSocket(Block(&b1, strIp));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsCreateGroup(string strGroup, int eLimit, int eDnd, int iAllowOut, int iAllowMemberCall)
    {
        NativeBlock b1;
        // The two ints are cast to Ext_Limit and Ext_Dnd_Status with no range check, so any value,
        // for example 99, reaches the command unchanged as an enum value. iAllowOut and
        // iAllowMemberCall pass as plain ints in the SetExten and RecCall positions.
        CreateGroup(Block(&b1, strGroup), (Ext_Limit)eLimit, (Ext_Dnd_Status)eDnd, iAllowOut, iAllowMemberCall);
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsDeleteGroup(string strGroup, int isKeepEntenInfo)
    {
        NativeBlock b1;
        // isKeepEntenInfo is an int flag, not a block. DeleteGroup declares its second parameter
        // as Int32, so only the group name is allocated and released.
        DeleteGroup(Block(&b1, strGroup), isKeepEntenInfo);
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsExtenSpy(string strCaller, string strCallerId, string strCallee)
    {
        NativeBlock b1, b2, b3;
        // Three blocks. strCallee fills the third parameter of ExtenSpy, which is named as a
        // second error slot.
        ExtenSpy(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsForceBreak(string strCaller, string strCallerId, string strCallee, string strMode)
    {
        NativeBlock b1, b2, b3, b4;
        // strMode is a string block, not an int, so the mode is sent as text and not checked here.
        ForceBreak(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee), Block(&b4, strMode));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsForceInsert(string strCaller, string strCallerId, string strCallee, string strMode)
    {
        NativeBlock b1, b2, b3, b4;
        ForceInsert(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee), Block(&b4, strMode));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsHeartBeat(string strUser, string strPhone)
    {
        NativeBlock b1, b2;
        // strUser fills the first block parameter and strPhone the second, named for a start time.
        // Only the order links them.
        HeartBeat(Block(&b1, strUser), Block(&b2, strPhone));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsHold(string strCaller, string strCallerId, string strCallee, string strCalleeId)
    {
        NativeBlock b1, b2, b3, b4;
        Hold(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strCallee), Block(&b4, strCalleeId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsJoinGroup(string strGroup, string strExtNums, int eLimit, int isSyncLimit)
    {
        NativeBlock b1, b2;
        // strExtNums goes as a single block. This wrapper does not split, trim or validate it, and
        // eLimit is cast to Ext_Limit unchecked.
        JoinGroup(Block(&b1, strGroup), Block(&b2, strExtNums), (Ext_Limit)eLimit, isSyncLimit);
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsLogout(string strUser)
    {
        NativeBlock b1;
        // A single block carrying the user name. The logout result arrives later through
        // UserLogoutCallback's record, with the user string and a flag.
        Logout(Block(&b1, strUser));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsPauseService(string strPhoneNum)
    {
        NativeBlock b1;
        // The phone number is the only argument, and BsResumeService below is built the same way.
        PauseService(Block(&b1, strPhoneNum));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsPickup(string strCaller, string strCallee)
    {
        NativeBlock b1, b2;
        Pickup(Block(&b1, strCaller), Block(&b2, strCallee));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsQueryAlarmResultLog(string strStartTime, string strEndTime, int iCategory, int iObject, string strInquiry, int iPageCount, int iPageNo)
    {
        NativeBlock b1, b2, b3;
        // The order maps onto QueryAlarmResultLog(Start, Stop, AllRecords, Pickup, Option,
        // PageNum, Total). iCategory fills AllRecords, iObject fills Pickup, strInquiry fills
        // Option, and iPageCount and iPageNo fill the last two int slots.
        QueryAlarmResultLog(Block(&b1, strStartTime), Block(&b2, strEndTime), iCategory, iObject, Block(&b3, strInquiry), iPageCount, iPageNo);
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsQueryCallList(string pStartTime, string pEndTime, string pCallType, string strDisposition, string strDirection, int iSrcType, string pSource, int iDstType, string pDst, int iPageCount, int iPageNo)
    {
        NativeBlock b1, b2, b3, b4, b5, b6, b7;
        // Seven blocks and four ints, passed by position. The seven strings fill the seven block
        // parameters in order, and iSrcType, iDstType, iPageCount and iPageNo fill the int slots
        // at argument positions 6, 8, 10 and 11.
        QueryCallList(Block(&b1, pStartTime), Block(&b2, pEndTime), Block(&b3, pCallType), Block(&b4, strDisposition), Block(&b5, strDirection), iSrcType, Block(&b6, pSource), iDstType, Block(&b7, pDst), iPageCount, iPageNo);
        // All seven blocks are released after the call. A block added above without a release here
        // would keep its buffer.
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4); ReleaseString(&b5); ReleaseString(&b6); ReleaseString(&b7);
        return 0;
    }

    internal static int BsQueryCurrentTone(string strType, string strQueueNum)
    {
        NativeBlock b1, b2;
        // Both arguments are strings, a tone type and a queue number. The current tone comes back
        // as three strings and a flag.
        QueryCurrentTone(Block(&b1, strType), Block(&b2, strQueueNum));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsQueryExtenClock(int iObject, string strInquiry, int iStatus, int iPageCount, int iPageNo)
    {
        NativeBlock b1;
        // iObject fills the leading int slot. iStatus, iPageCount and iPageNo then fill the three
        // trailing int slots in order, and only strInquiry needs a block.
        QueryExtenClock(iObject, Block(&b1, strInquiry), iStatus, iPageCount, iPageNo);
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryExtenDND(int iObject, string strInquiry, int iStatus, int iPageCount, int iPageNo)
    {
        NativeBlock b1;
        // Same argument shape as BsQueryExtenClock. Only the command differs, so a change to one
        // paging signature probably needs the same change in the other.
        QueryExtenDND(iObject, Block(&b1, strInquiry), iStatus, iPageCount, iPageNo);
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryExtenInfo(string strExtNum)
    {
        NativeBlock b1;
        // One block with the extension number. The record that comes back has five strings, four
        // ints and a flag, read by wpf_onQueryExtenInfo.
        QueryExtenInfo(Block(&b1, strExtNum));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryGroupExten(string strGroup)
    {
        NativeBlock b1;
        // The result record puts the group name at offset 68 and a list at 0.
        // QueryGroupExtenCallback reorders them for the sink.
        QueryGroupExten(Block(&b1, strGroup));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryGroupInfo(string strGroupName)
    {
        NativeBlock b1;
        QueryGroupInfo(Block(&b1, strGroupName));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryGroupRelevance(string strGroup)
    {
        NativeBlock b1;
        QueryGroupRelevance(Block(&b1, strGroup));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryNightExten(string strExten)
    {
        NativeBlock b1;
        QueryNightExten(Block(&b1, strExten));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQueryOperationLog(string strStartTime, string strEndTime, int iCategory, string strOperator, int iObject, string strInquiry, int iOperateType, int iPageCount, int iPageNo)
    {
        NativeBlock b1, b2, b3, b4;
        // Four strings and five ints interleave exactly as QueryOperationLog declares them: block,
        // block, int, block, int, block, int, int, int. Moving an argument shifts every later
        // slot.
        QueryOperationLog(Block(&b1, strStartTime), Block(&b2, strEndTime), iCategory, Block(&b3, strOperator), iObject, Block(&b4, strInquiry), iOperateType, iPageCount, iPageNo);
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsQueryQueue(string strExten)
    {
        NativeBlock b1;
        QueryQueue(Block(&b1, strExten));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsQuitGroup(string strExt, string strQuitGroup, int isSyncLimit, int joinGroupLimit)
    {
        NativeBlock b1, b2;
        // isSyncLimit and joinGroupLimit fill the IsMonitor and IsHangup int slots by position.
        // Any nonzero value is passed through as is.
        QuitGroup(Block(&b1, strExt), Block(&b2, strQuitGroup), isSyncLimit, joinGroupLimit);
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsReBindPhone(string strUser, string strPsw, string strPhoneNum)
    {
        NativeBlock b1, b2, b3;
        // Like BsBindPhoneNum but without the address, so the command receives three blocks
        // instead of four.
        ReBindPhone(Block(&b1, strUser), Block(&b2, strPsw), Block(&b3, strPhoneNum));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsResumeService(string strPhoneNum)
    {
        NativeBlock b1;
        ResumeService(Block(&b1, strPhoneNum));
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsSetExtAlarmClock(string strExtNum, string strAlarm)
    {
        NativeBlock b1, b2;
        SetExtAlarmClock(Block(&b1, strExtNum), Block(&b2, strAlarm));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSetExtDndStatus(string strExtNum, int status, string strStart, string strEnd)
    {
        NativeBlock b1, b2, b3;
        // status is cast to Ext_Dnd_Status unchecked. The start and end strings are passed as
        // given, with no format check here.
        SetExtDndStatus(Block(&b1, strExtNum), (Ext_Dnd_Status)status, Block(&b2, strStart), Block(&b3, strEnd));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsSetExtLimit(string strExtNum, int eLimit)
    {
        NativeBlock b1;
        // The limit int is cast to Ext_Limit unchecked, so an out-of-range value reaches the
        // command as an undefined enum value.
        SetExtLimit(Block(&b1, strExtNum), (Ext_Limit)eLimit);
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsSetExtName(string strExtNum, string strExtName)
    {
        NativeBlock b1, b2;
        SetExtName(Block(&b1, strExtNum), Block(&b2, strExtName));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSetGroupAlarmClock(string strGroup, string strAlarm)
    {
        NativeBlock b1, b2;
        SetGroupAlarmClock(Block(&b1, strGroup), Block(&b2, strAlarm));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSetGroupDnd(string strGroup, int eDnd, string strStart, string strEnd)
    {
        NativeBlock b1, b2, b3;
        // Same argument shape as BsSetExtDndStatus, applied to a group name instead of an
        // extension number.
        SetGroupDnd(Block(&b1, strGroup), (Ext_Dnd_Status)eDnd, Block(&b2, strStart), Block(&b3, strEnd));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsSetGroupProp(string strOldGroup, string strNewGroup, int iKeepLimit, int eLimit, int eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall)
    {
        NativeBlock b1, b2, b3, b4;
        // Positions decide the mapping. iKeepLimit fills the int named NigthType, strStart and
        // strEnd fill the Welcome and MoreInfomation blocks, and iAllowOut and iAllowMemberCall
        // fill ExtenMinimum and ExtenMaximum.
        SetGroupProp(Block(&b1, strOldGroup), Block(&b2, strNewGroup), iKeepLimit, (Ext_Limit)eLimit, (Ext_Dnd_Status)eDnd, Block(&b3, strStart), Block(&b4, strEnd), iAllowOut, iAllowMemberCall);
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsSetGroupRelation(string strGroup, string strRelatedGroups, int total, int sn, int isLast)
    {
        NativeBlock b1, b2;
        // total, sn and isLast pass through unchanged. This wrapper sends one call per invocation
        // and does not count, order or check these values itself.
        SetGroupRelation(Block(&b1, strGroup), Block(&b2, strRelatedGroups), total, sn, isLast);
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSetHoldTone(string strExten, string strToneFile)
    {
        NativeBlock b1, b2;
        SetHoldTone(Block(&b1, strExten), Block(&b2, strToneFile));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSetNightService(string strExtNum, int eUse)
    {
        NativeBlock b1;
        // eUse is cast to Ext_Use with no range check before it reaches SetNightService.
        SetNightService(Block(&b1, strExtNum), (Ext_Use)eUse);
        ReleaseString(&b1);
        return 0;
    }

    internal static int BsSetNightTransfer(string strExtNum, int eType, string strTransferTo)
    {
        NativeBlock b1, b2;
        // eType becomes Ext_Night_Transfer_Type unchecked. The transfer target is the second and
        // last block.
        SetNightTransfer(Block(&b1, strExtNum), (Ext_Night_Transfer_Type)eType, Block(&b2, strTransferTo));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSetQueueCRBT(string strExten, string strQueueNum, int iUse, int iSynMember, string strToneFile)
    {
        NativeBlock b1, b2, b3;
        // iUse and iSynMember fill the Enable and QueueEvent int slots between the second and
        // third blocks. The tone file is the last block.
        SetQueueCRBT(Block(&b1, strExten), Block(&b2, strQueueNum), iUse, iSynMember, Block(&b3, strToneFile));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsSetTransTone(string strExten, string strToneFile)
    {
        NativeBlock b1, b2;
        SetTransTone(Block(&b1, strExten), Block(&b2, strToneFile));
        ReleaseString(&b1); ReleaseString(&b2);
        return 0;
    }

    internal static int BsSyncMsg(string extenNum, int syncScope, string syncUser, int operateType, string msgType, string strMsg)
    {
        NativeBlock b1, b2, b3, b4;
        // syncScope and operateType fill the Enable and CallerIsQueue int slots. The four strings
        // keep their order around them.
        SyncMsg(Block(&b1, extenNum), syncScope, Block(&b2, syncUser), operateType, Block(&b3, msgType), Block(&b4, strMsg));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsTransSwitch(string strCaller, string strCallerId, string strSwitchTo, string strSwitchToId)
    {
        NativeBlock b1, b2, b3, b4;
        // Four blocks: caller, caller id, switch target and switch target id, in that order.
        TransSwitch(Block(&b1, strCaller), Block(&b2, strCallerId), Block(&b3, strSwitchTo), Block(&b4, strSwitchToId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3); ReleaseString(&b4);
        return 0;
    }

    internal static int BsTransfer(string strCaller, string strCallee, string strCallerId)
    {
        NativeBlock b1, b2, b3;
        // Caller, callee and caller id fill User, FromExten and ToExten by position.
        Transfer(Block(&b1, strCaller), Block(&b2, strCallee), Block(&b3, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    internal static int BsVoiceMessage(string strCaller, string strCallee, string strCallerId)
    {
        NativeBlock b1, b2, b3;
        // Same three-string order as BsTransfer: caller, callee, caller id.
        VoiceMessage(Block(&b1, strCaller), Block(&b2, strCallee), Block(&b3, strCallerId));
        ReleaseString(&b1); ReleaseString(&b2); ReleaseString(&b3);
        return 0;
    }

    /// <summary>
    /// Builds a native string block in the caller's storage from the ANSI bytes (system code page)
    /// of a managed string, as the marshaller passed strings to the library. The caller releases it.
    /// </summary>
    private static NativeBlock* Block(NativeBlock* block, string text)
    {
        // Appending "\0" makes GetBytes emit the terminator that CreateString scans for. A null
        // text becomes "\0" through concatenation and arrives as an empty native string. For "801"
        // the pinned array is four bytes, 0x38 0x30 0x31 0x00, under an ASCII-compatible encoding.
        // A '\0' inside text ends the copy there.
        fixed (byte* ansi = System.Text.Encoding.Default.GetBytes(text + "\0"))
        {
            // Unpinning on return does not affect the block, because CreateString has already
            // copied n + 1 bytes, terminator included, into its own HGlobal buffer.
            return CreateString(block, (sbyte*)ansi);
        }
    }

    /// <summary>
    /// Reads zero-terminated ANSI text (system code page) into a string; a null pointer reads as empty.
    /// </summary>
    internal static string UnmanagedStringA2ManagedString(sbyte* str)
    {
        // Handlers pass CStr results straight in, so a block whose Text is zero yields an empty
        // string here instead of a null dereference.
        if (str == null)
        {
            return string.Empty;
        }
        // Counts bytes up to the first zero. The loop has no upper bound, so the buffer must be
        // terminated or the scan runs past it.
        int n = 0;
        while (str[n] != 0) n++;
        // Decodes exactly n bytes with Encoding.Default. For n = 0 the result is an empty string,
        // the same as for a null pointer, so the sink cannot tell an empty field from a missing
        // one.
        return new string(str, 0, n, System.Text.Encoding.Default);
    }

    /// <summary>
    /// The record holds six native string blocks 28 bytes apart, at offsets 0, 28, 56, 84, 112 and
    /// 140, followed by a success byte at 168 (6 × 28). Changing the native struct means updating
    /// every offset here.
    /// </summary>
    internal static unsafe void wpf_onBindPhone(BindInfo* info)
    {
        // Each field is copied to a managed string at once, because the native buffers belong to
        // the caller and are not valid after the callback returns.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        // The cast to nint makes the additions count bytes. Adding 28 to the typed BindInfo
        // pointer itself would step 28 whole records instead.
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        string arg6 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 140)));
        // The success flag is a single byte, and any nonzero value counts as true.
        WPFHost.sinkService.OnBindPhone(arg, arg2, arg3, arg4, arg5, arg6, *(byte*)((nint)info + 168) != 0);
    }

    /// <summary>
    /// An Int32 limit sits at offset 28, right after the first block. That pushes the following
    /// blocks to 32 and 60 instead of 28 and 56. The success byte is at 88 (60 + 28).
    /// </summary>
    internal static unsafe void wpf_onSetExtLimit(SetExtLimitInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        // invitees_exten_failed is only a local name reused by many handlers for one of the
        // strings read. It carries whatever that field holds in this record.
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        // The raw int is cast straight to CsExtLimit. An out-of-range value becomes an undefined
        // enum value, not an exception.
        WPFHost.sinkService.OnSetExtLimit(arg, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 28)), arg2, invitees_exten_failed, *(byte*)((nint)info + 88) != 0);
    }

    /// <summary>
    /// Same layout as SetExtLimitInfo with one more block: an int at 28, blocks at 32, 60 and 88,
    /// and the success byte at 116.
    /// </summary>
    internal static unsafe void wpf_onSetNightTransfer(SetNightExtenInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        // Argument order follows the layout here: the first block, the int from 28, then the
        // blocks at 32, 60 and 88, and the flag. A change to the sink's parameter list must keep
        // this pairing.
        WPFHost.sinkService.OnSetNightTransfer(arg, (RENRAREN.Utilities.CsExtNightTransferType)(*(int*)((nint)info + 28)), arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 116) != 0);
    }

    /// <summary>
    /// Shares SetNightExtenInfo with the Set handler but reads only the blocks at 0, 32 and 88. The
    /// block at 60 is left out of this event.
    /// </summary>
    internal static unsafe void wpf_onGetNightTransfer(SetNightExtenInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        // The flag is still read at 116, its SetNightExtenInfo position, even though the block at
        // 60 is skipped. Leaving a field unread does not move the later ones.
        WPFHost.sinkService.OnGetNightTransfer(arg, (RENRAREN.Utilities.CsExtNightTransferType)(*(int*)((nint)info + 28)), arg2, invitees_exten_failed, *(byte*)((nint)info + 116) != 0);
    }

    /// <summary>
    /// Int at 28, then four blocks at 32, 60, 88 and 116. The success byte is at 144 (116 + 28).
    /// </summary>
    internal static unsafe void wpf_onSetExtDndStatus(SetExtDndInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 116)));
        // The four strings follow the enum in layout order, 32, 60, 88 and 116, so reading and
        // passing order agree in this handler.
        WPFHost.sinkService.OnSetExtDndStatus(arg, (RENRAREN.Utilities.CsExtDndStatus)(*(int*)((nint)info + 28)), arg2, arg3, arg4, invitees_exten_failed, *(byte*)((nint)info + 144) != 0);
    }

    /// <summary>
    /// Five plain blocks at 0 to 112. This record carries no success byte.
    /// </summary>
    internal static unsafe void wpf_onExtStatusChange(ExtenStatusInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        // There is no flag to read, so the sink gets only the five strings and cannot be told
        // whether the change succeeded.
        WPFHost.sinkService.OnExtStatusChange(arg, arg2, arg3, arg4, invitees_exten_failed);
    }

    /// <summary>
    /// Eight blocks 28 bytes apart, from 0 to 196, with no trailing flag.
    /// </summary>
    internal static unsafe void wpf_onCDR(CDRInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        string arg6 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 140)));
        string arg7 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 168)));
        // The eighth slot starts at 196 and ends at 224, the farthest point read from this record.
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 196)));
        WPFHost.sinkService.OnCDR(arg, arg2, arg3, arg4, arg5, arg6, arg7, invitees_exten_failed);
    }

    /// <summary>
    /// Four blocks (0, 28, 56, 84), then the success byte at 112.
    /// </summary>
    internal static unsafe void wpf_onExtenName(ExtenNameInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        // The flag at 112 lies right after the fourth block, 84 + 28, with no int in between.
        WPFHost.sinkService.OnExtenName(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// Same layout as ExtenNameInfo: four blocks, then the success byte at 112.
    /// </summary>
    internal static unsafe void wpf_onChangeRoom(ChangeRoomInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        // Field for field the same as wpf_onExtenName. Only the record type and the sink method
        // differ.
        WPFHost.sinkService.OnChangeRoom(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// Here the int sits at 56, between the second and third blocks. The blocks are therefore at 0,
    /// 28, 60 and 88, and the success byte is at 116.
    /// </summary>
    internal static unsafe void wpf_onCheckIn(CheckInInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        // The CsExtLimit value from 56 is passed third, between the second and third strings,
        // which is also where it sits in the record.
        WPFHost.sinkService.OnCheckIn(arg, arg2, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 56)), arg3, invitees_exten_failed, *(byte*)((nint)info + 116) != 0);
    }

    /// <summary>
    /// Three blocks at 0, 28 and 56, then the success byte at 84 (56 + 28).
    /// </summary>
    internal static unsafe void wpf_onExtenClean(ExtenCleanInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnExtenClean(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 84) != 0);
    }

    /// <summary>
    /// The blocks are read as 0, 56, 28, 84. The sink expects the 56-offset field second, so
    /// reordering these lines swaps two arguments.
    /// </summary>
    internal static unsafe void wpf_onCallTalk(CallInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        // Reads the 56 slot before the 28 slot, so the local names follow the sink's parameter
        // order, not the byte order.
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        WPFHost.sinkService.OnCallTalk(arg, arg2, arg3, invitees_exten_failed);
    }

    /// <summary>
    /// Reads only the blocks at 0, 28 and 112 of the same CallInfo record used by CallTalk.
    /// </summary>
    internal static unsafe void wpf_onCallEnd(CallInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // CallIn and CallInCancel read the same first two CallInfo slots, at 0 and 28. Only this
        // handler and CallTalk reach further into the record.
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnCallEnd(arg, arg2, invitees_exten_failed);
    }

    /// <summary>
    /// Three blocks at 0, 28 and 56 and no success byte, so the sink gets three strings only.
    /// </summary>
    internal static unsafe void wpf_onAlarmReport(AlarmReportInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnAlarmReport(arg, arg2, invitees_exten_failed);
    }

    /// <summary>
    /// Five blocks (0 to 112), then the success byte at 140.
    /// </summary>
    internal static unsafe void wpf_onCallOut(CallOutInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        // The flag at 140 comes right after the fifth block, 112 + 28.
        WPFHost.sinkService.OnCallOut(arg, arg2, arg3, arg4, invitees_exten_failed, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Shares CallOutInfo with CallOut but skips the blocks at 56 and 84.
    /// </summary>
    internal static unsafe void wpf_onCancelCallOut(CallOutInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        // The skipped slots keep their space, so the flag stays at 140, as in wpf_onCallOut.
        WPFHost.sinkService.OnCancelCallOut(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Three blocks at 0, 28 and 56, then the success byte at 84.
    /// </summary>
    internal static unsafe void wpf_onVoiceMessage(VoiceMessageInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnVoiceMessage(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 84) != 0);
    }

    /// <summary>
    /// Two ints live at 28 and 32 and two more at 36 and 40, so the next block starts at 44. The
    /// success byte is at 100 (72 + 28).
    /// </summary>
    internal static unsafe void wpf_onCreateGroup(CreateGroupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 44)));
        // The ints at 36 and 40 are passed raw, fourth and fifth, with no cast. Only the two at 28
        // and 32 become enums.
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 72)));
        // Dnd is read from 28 and Limit from 32, but the sink takes Limit first. Both casts have
        // to follow the byte offsets, not the argument order.
        WPFHost.sinkService.OnCreateGroup(arg, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 32)), (RENRAREN.Utilities.CsExtDndStatus)(*(int*)((nint)info + 28)), *(int*)((nint)info + 36), *(int*)((nint)info + 40), arg2, invitees_exten_failed, *(byte*)((nint)info + 100) != 0);
    }

    /// <summary>
    /// SetGroupPropInfo is shared by three handlers. This one reads only the limit int at 144 and
    /// the blocks at 156 and 184. The success byte is at 212.
    /// </summary>
    internal static unsafe void wpf_onSetGroupLimit(SetGroupPropInfo* info)
    {
        // The group name at 0 is read the same way by all three SetGroupPropInfo handlers.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 156)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 184)));
        // 144 is the Limit int of the full layout. The Dnd int at 84 and the blocks at 28, 56, 88
        // and 116 are not read here.
        WPFHost.sinkService.OnSetGroupLimit(arg, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 144)), arg2, invitees_exten_failed, *(byte*)((nint)info + 212) != 0);
    }

    /// <summary>
    /// The Dnd int is at 84, right after three blocks, so the next block starts at 88.
    /// </summary>
    internal static unsafe void wpf_onSetGroupDnd(SetGroupPropInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 116)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 156)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 184)));
        // The flag is at 212, as in the other two SetGroupPropInfo handlers. The blocks at 28 and
        // 56 and the ints from 144 to 152 are skipped.
        WPFHost.sinkService.OnSetGroupDnd(arg, (RENRAREN.Utilities.CsExtDndStatus)(*(int*)((nint)info + 84)), arg2, arg3, arg4, invitees_exten_failed, *(byte*)((nint)info + 212) != 0);
    }

    /// <summary>
    /// The full layout: blocks at 0, 28 and 56; Dnd at 84; blocks at 88 and 116; Limit at 144; ints
    /// at 148 and 152; blocks at 156 and 184; success byte at 212.
    /// </summary>
    internal static unsafe void wpf_onSetGroupProp(SetGroupPropInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 116)));
        string arg6 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 156)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 184)));
        // Limit from 144 is passed before Dnd from 84, the reverse of their layout order. The ints
        // at 148 and 152 sit between the 116 and 156 strings in the argument list, and 152 + 4 =
        // 156.
        WPFHost.sinkService.OnSetGroupProp(arg, arg2, arg3, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 144)), (RENRAREN.Utilities.CsExtDndStatus)(*(int*)((nint)info + 84)), arg4, arg5, *(int*)((nint)info + 148), *(int*)((nint)info + 152), arg6, invitees_exten_failed, *(byte*)((nint)info + 212) != 0);
    }

    /// <summary>
    /// The limit int at 56 shifts the later blocks to 60 and 88. The success byte at 116 comes
    /// before the last block at 120.
    /// </summary>
    internal static unsafe void wpf_onJoinGroup(JoinGroupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        // The block at 88 ends at 116. The flag takes one byte there, and the last block starts at
        // 120, four bytes later.
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 120)));
        // The argument order differs from the read order. The 120-offset block goes third, and the
        // 88 block comes before the 60 block.
        WPFHost.sinkService.OnJoinGroup(arg, arg2, invitees_exten_failed, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 56)), arg3, arg4, *(byte*)((nint)info + 116) != 0);
    }

    /// <summary>
    /// Int at 56. The success byte at 88 sits between the block at 60 and the block at 92.
    /// </summary>
    internal static unsafe void wpf_onLinkGroup(LinkGroupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // 60 + 28 = 88, where the flag byte sits. The next block is placed at 92, not 89.
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 92)));
        // The int from 56 is passed raw, fourth, after the string from 92, with no enum cast.
        WPFHost.sinkService.OnLinkGroup(arg, arg2, invitees_exten_failed, *(int*)((nint)info + 56), arg3, *(byte*)((nint)info + 88) != 0);
    }

    /// <summary>
    /// Int at 56 and success byte at 88. The last block starts at 60.
    /// </summary>
    internal static unsafe void wpf_onDeleteGroup(DeleteGroupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        // The int at 56 is passed second, raw, before the block at 28 it follows in the record.
        WPFHost.sinkService.OnDeleteGroup(arg, *(int*)((nint)info + 56), arg2, invitees_exten_failed, *(byte*)((nint)info + 88) != 0);
    }

    /// <summary>
    /// Limit int at 84. The success byte at 172 (144 + 28) is after all the blocks.
    /// </summary>
    internal static unsafe void wpf_onQuitGroup(QuitGroupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        // 56 + 28 = 84 holds the int, and 84 + 4 = 88 starts the remaining blocks at 88, 116 and
        // 144.
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 116)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 144)));
        // The blocks at 116 and 88 are passed in that order, the reverse of their layout.
        WPFHost.sinkService.OnQuitGroup(arg, arg2, arg3, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 84)), arg4, arg5, invitees_exten_failed, *(byte*)((nint)info + 172) != 0);
    }

    /// <summary>
    /// Four blocks at 0, 28, 56 and 84 and the success byte at 112, the same shape
    /// wpf_onSetExtAlarm reads.
    /// </summary>
    internal static unsafe void wpf_onSetGroupAlarm(GroupAlarmInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        WPFHost.sinkService.OnSetGroupAlarm(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// Same offsets as wpf_onSetGroupAlarm. Only the record type and sink method differ.
    /// </summary>
    internal static unsafe void wpf_onSetExtAlarm(ExtAlarmInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        WPFHost.sinkService.OnSetExtAlarm(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// There are gaps in this layout. Ints sit at 112, 116, 120 and 124, so blocks resume at 128.
    /// The success byte is at 212.
    /// </summary>
    internal static unsafe void wpf_onQueryExtenInfo(ExtenInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // The slot at 56 is skipped. The third string comes from 84, and 84 + 28 = 112 is where
        // the four ints begin.
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 128)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 156)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 184)));
        // The four ints go in layout order. The ones at 112 and 116 are passed raw, 120 becomes
        // CsExtLimit and 124 becomes CsExtDndStatus, and the flag is at 212 = 184 + 28.
        WPFHost.sinkService.OnQueryExtenInfo(arg, arg2, arg3, *(int*)((nint)info + 112), *(int*)((nint)info + 116), (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 120)), (RENRAREN.Utilities.CsExtDndStatus)(*(int*)((nint)info + 124)), arg4, arg5, invitees_exten_failed, *(byte*)((nint)info + 212) != 0);
    }

    /// <summary>
    /// Limit at 28 and Dnd at 32, so the next block starts at 36. Three more ints follow at 92, 96
    /// and 100, and the success byte is at 104.
    /// </summary>
    internal static unsafe void wpf_onQueryGroupInfo(GroupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string queuemember_status = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 36)));
        // 64 = 36 + 28, and 64 + 28 = 92 is where the three ints start.
        string ext_special = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 64)));
        // The flag at 104 follows the last int at 100 directly, 100 + 4.
        WPFHost.sinkService.OnQueryGroupInfo(arg, (RENRAREN.Utilities.CsExtLimit)(*(int*)((nint)info + 28)), (RENRAREN.Utilities.CsExtDndStatus)(*(int*)((nint)info + 32)), queuemember_status, ext_special, *(int*)((nint)info + 92), *(int*)((nint)info + 96), *(int*)((nint)info + 100), *(byte*)((nint)info + 104) != 0);
    }

    /// <summary>
    /// Seven blocks 28 bytes apart, from 0 to 168, then the success byte at 196 (168 + 28).
    /// </summary>
    internal static unsafe void wpf_onTransfer(TransferInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        string arg6 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 140)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 168)));
        WPFHost.sinkService.OnTransfer(arg, arg2, arg3, arg4, arg5, arg6, invitees_exten_failed, *(byte*)((nint)info + 196) != 0);
    }

    /// <summary>
    /// Reuses TransferInfo but reads only the blocks at 0, 84 and 140, plus the success byte at
    /// 196.
    /// </summary>
    internal static unsafe void wpf_onCancelTransfer(TransferInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 140)));
        WPFHost.sinkService.OnCancelTransfer(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 196) != 0);
    }

    /// <summary>
    /// Five blocks at 0, 28, 56, 84 and 112, and the success byte at 140.
    /// </summary>
    internal static unsafe void wpf_onForceInsert(ForceInsertInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnForceInsert(arg, arg2, arg3, arg4, arg5, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Reads the blocks at 0, 28 and 112 of ForceInsertInfo. The success byte is still at 140.
    /// </summary>
    internal static unsafe void wpf_onCancelForceInsert(ForceInsertInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnCancelForceInsert(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Same five-block shape as ForceInsertInfo, with the flag at 140.
    /// </summary>
    internal static unsafe void wpf_onForceBreak(ForceBreakInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnForceBreak(arg, arg2, arg3, arg4, arg5, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Same selective read as CancelForceInsert, on the ForceBreakInfo layout.
    /// </summary>
    internal static unsafe void wpf_onCancelForceBreak(ForceBreakInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnCancelForceBreak(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Five blocks and the flag at 140. wpf_onCancelHold reads the record field for field the same
    /// way.
    /// </summary>
    internal static unsafe void wpf_onHold(HoldInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnHold(arg, arg2, arg3, arg4, arg5, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Identical layout and read order to wpf_onHold. Only the sink method differs.
    /// </summary>
    internal static unsafe void wpf_onCancelHold(HoldInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnCancelHold(arg, arg2, arg3, arg4, arg5, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Three blocks at 0, 28 and 56, then the success byte at 84.
    /// </summary>
    internal static unsafe void wpf_onPickup(PickupInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnPickup(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 84) != 0);
    }

    /// <summary>
    /// Five blocks from 0 to 112 and the success byte at 140, like HoldInfo.
    /// </summary>
    internal static unsafe void wpf_onAnsQueCallin(AnsQueInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        WPFHost.sinkService.OnAnsQueCallin(arg, arg2, arg3, arg4, arg5, *(byte*)((nint)info + 140) != 0);
    }

    /// <summary>
    /// Here the success byte is at offset 0, and the blocks start at 4 (4, 32, 60, 88). Reading
    /// from 0 as the other handlers do would misread every field.
    /// </summary>
    internal static unsafe void wpf_onChangePassword(ChangePswInfo* info)
    {
        // Only the first of the four bytes before this block is read. The other three are not
        // used.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 4)));
        string new_pswd = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        // The flag is read from offset 0 but passed last, after the four strings, as in every
        // other handler.
        WPFHost.sinkService.OnChangePassword(arg, new_pswd, arg2, invitees_exten_failed, *(byte*)info != 0);
    }

    /// <summary>
    /// Seven blocks from 0 to 168 and the flag at 196, the same layout TransferInfo has.
    /// </summary>
    internal static unsafe void wpf_onTransSwitch(TransSwitchInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string arg4 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string arg5 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        string arg6 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 140)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 168)));
        WPFHost.sinkService.OnTransSwitch(arg, arg2, arg3, arg4, arg5, arg6, invitees_exten_failed, *(byte*)((nint)info + 196) != 0);
    }

    /// <summary>
    /// Three blocks at 0, 28 and 56, then the success byte at 84.
    /// </summary>
    internal static unsafe void wpf_onQueryQueue(QueueInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnQueryQueue(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 84) != 0);
    }

    /// <summary>
    /// Two ints at 56 and 60 push the next block to 64. The 92 block is read after the 120 block
    /// because the sink takes it later.
    /// </summary>
    internal static unsafe void wpf_onSetQueueCRBTTone(QueueCRBTInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // 64 = 56 + 8 for the two ints. The later slots are 92 and 120, and 120 + 28 = 148 holds
        // the flag.
        string ex = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 64)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 120)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 92)));
        // The ints from 56 and 60 are passed raw, third and fourth, in layout order.
        WPFHost.sinkService.OnSetQueueCrbtTone(arg, arg2, *(int*)((nint)info + 56), *(int*)((nint)info + 60), ex, invitees_exten_failed, arg3, *(byte*)((nint)info + 148) != 0);
    }

    /// <summary>
    /// The blocks at 84 and 56 are read in that order to match the sink, which puts the 56 field
    /// fourth.
    /// </summary>
    internal static unsafe void wpf_onSetTransTone(ToneInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        // The flag at 112 follows the last block slot, 84 + 28, even though 84 is read before 56.
        WPFHost.sinkService.OnSetTransTone(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// Reads ToneInfo exactly as wpf_onSetTransTone does, 84 before 56, and differs only in the
    /// sink method.
    /// </summary>
    internal static unsafe void wpf_onSetHoldTone(ToneInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnSetHoldTone(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// Int at 28, then blocks at 32, 60 and 88. The success byte is at 116.
    /// </summary>
    internal static unsafe void wpf_onSetSyncMsg(SyncMsgInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 60)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 88)));
        // The int at 28 is passed raw, third, after the string from 32 and not next to the first
        // block.
        WPFHost.sinkService.OnSyncMsg(arg, arg2, *(int*)((nint)info + 28), arg3, invitees_exten_failed, *(byte*)((nint)info + 116) != 0);
    }

    /// <summary>
    /// Three blocks at 0, 28 and 56, then the success byte at 84.
    /// </summary>
    internal static unsafe void wpf_onQueryCurrentTone(CurrentToneInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnQueryCurrentTone(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 84) != 0);
    }

    /// <summary>
    /// Four blocks at 0, 28, 56 and 84, then the success byte at 112.
    /// </summary>
    internal static unsafe void wpf_onExtenSpy(ExtenSpyInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string arg3 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        WPFHost.sinkService.OnExtenSpy(arg, arg2, arg3, invitees_exten_failed, *(byte*)((nint)info + 112) != 0);
    }

    /// <summary>
    /// Three blocks and the flag at 84, one slot shorter than ExtenSpyInfo.
    /// </summary>
    internal static unsafe void wpf_onCancelExtenSpy(CancelExtenSpyInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string arg2 = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        WPFHost.sinkService.OnCancelExtenSpy(arg, arg2, invitees_exten_failed, *(byte*)((nint)info + 84) != 0);
    }

    /// <summary>
    /// Each field is converted but the results are dropped. The sink receives no event from this
    /// handler.
    /// </summary>
    internal static unsafe void wpf_onSetConfGroup(SetConfGroupInfo* info)
    {
        // Eight slots at 28-byte steps, from 0 to 196. Each call still scans its buffer to the
        // terminator and decodes it, although every result is dropped.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 140)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 168)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 196)));
    }

    /// <summary>
    /// Five blocks converted and dropped, as in wpf_onSetConfGroup. No sink method is called.
    /// </summary>
    internal static unsafe void wpf_onSetConfMember(ConfMemberInfo* info)
    {
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 84)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 112)));
    }

    /// <summary>
    /// bSuccess is read as a single byte to match a one-byte native bool.
    /// </summary>
    internal static unsafe int UserLoginCallback(CSinkService* t, NativeBlock* strUser, NativeBlock* strUserRights, NativeBlock* strErrMsg, bool* bSuccess)
    {
        // bSuccess is dereferenced directly, not marshalled, so it must point at readable memory.
        // The t pointer is not read by this or any other callback here.
        bool success = *(byte*)bSuccess != 0;
        string arg = UnmanagedStringA2ManagedString(CStr(strUser));
        string arg2 = UnmanagedStringA2ManagedString(CStr(strUserRights));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr(strErrMsg));
        // The three strings come from separate block pointers, not from a record, so no offsets
        // apply in this callback.
        WPFHost.sinkService.OnUserLogin(arg, arg2, invitees_exten_failed, success);
        return 0;
    }

    /// <summary>
    /// One block at 0 and the success byte at 28.
    /// </summary>
    internal static unsafe int UserLogoutCallback(CSinkService* t, LogoutInfo* info)
    {
        string user = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        // Only the first byte at 28 is tested, so any nonzero value there means success.
        WPFHost.sinkService.OnUserLogout(user, *(byte*)((nint)info + 28) != 0);
        return 0;
    }

    /// <summary>
    /// U1 marshaling matches a one-byte native bool. The default four-byte BOOL marshaling would
    /// read the wrong width.
    /// </summary>
    internal static unsafe int HeartBeatCallback(CSinkService* t, [MarshalAs(UnmanagedType.U1)] bool bSuccess)
    {
        // The bool arrives already converted by U1 marshaling and is forwarded unchanged.
        WPFHost.sinkService.OnHeartBeat(bSuccess);
        return 0;
    }

    /// <summary>
    /// Same shape as HeartBeatCallback: a one-byte bool forwarded with no record to read.
    /// </summary>
    internal static unsafe int ConnectPbxSocketCallback(CSinkService* t, [MarshalAs(UnmanagedType.U1)] bool bSuccess)
    {
        WPFHost.sinkService.OnConnectPbxSocket(bSuccess);
        return 0;
    }

    internal static unsafe int BindPhoneCallback(CSinkService* t, BindInfo* info)
    {
        // Thin wrappers like this one pass the record pointer on unchanged. The wpf_on handler
        // does all the offset reading, so a layout change is made in the handler only.
        wpf_onBindPhone(info);
        return 0;
    }

    internal static unsafe int SetExtLimitCallback(CSinkService* t, SetExtLimitInfo* info)
    {
        // Returns 0 whatever the handler did. An exception from the handler or the sink leaves
        // this method, because nothing here catches it.
        wpf_onSetExtLimit(info);
        return 0;
    }

    /// <summary>
    /// Int at 28, block at 32, success byte at 60.
    /// </summary>
    internal static unsafe int SetNightServiceCallback(CSinkService* t, SetNightServiceInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        // CsExtUse is cast from the int at 28 and passed second, between the two strings.
        WPFHost.sinkService.OnSetNightService(arg, (RENRAREN.Utilities.CsExtUse)(*(int*)((nint)info + 28)), invitees_exten_failed, *(byte*)((nint)info + 60) != 0);
        return 0;
    }

    internal static unsafe int SetNightTransferCallback(CSinkService* t, SetNightExtenInfo* info)
    {
        wpf_onSetNightTransfer(info);
        return 0;
    }

    internal static unsafe int GetNightTransferCallback(CSinkService* t, SetNightExtenInfo* info)
    {
        // Shares SetNightExtenInfo with SetNightTransferCallback. Only the handler, and so the
        // fields read, differ.
        wpf_onGetNightTransfer(info);
        return 0;
    }

    internal static unsafe int SetExtDndStatusCallback(CSinkService* t, SetExtDndInfo* info)
    {
        wpf_onSetExtDndStatus(info);
        return 0;
    }

    internal static unsafe int CreateGroupCallback(CSinkService* t, CreateGroupInfo* info)
    {
        wpf_onCreateGroup(info);
        return 0;
    }

    internal static unsafe int SetGroupLimitCallback(CSinkService* t, SetGroupPropInfo* info)
    {
        // The three group-property callbacks receive the same record type and differ only in which
        // fields their handlers read.
        wpf_onSetGroupLimit(info);
        return 0;
    }

    internal static unsafe int SetGroupDndCallback(CSinkService* t, SetGroupPropInfo* info)
    {
        wpf_onSetGroupDnd(info);
        return 0;
    }

    internal static unsafe int SetGroupPropCallback(CSinkService* t, SetGroupPropInfo* info)
    {
        wpf_onSetGroupProp(info);
        return 0;
    }

    internal static unsafe int JoinGroupCallback(CSinkService* t, JoinGroupInfo* info)
    {
        wpf_onJoinGroup(info);
        return 0;
    }

    internal static unsafe int LinkGroupCallback(CSinkService* t, LinkGroupInfo* info)
    {
        wpf_onLinkGroup(info);
        return 0;
    }

    internal static unsafe int DeleteGroupCallback(CSinkService* t, DeleteGroupInfo* info)
    {
        wpf_onDeleteGroup(info);
        return 0;
    }

    internal static unsafe int QuitGroupCallback(CSinkService* t, QuitGroupInfo* info)
    {
        wpf_onQuitGroup(info);
        return 0;
    }

    internal static unsafe int SetGroupAlarmCallback(CSinkService* t, GroupAlarmInfo* info)
    {
        wpf_onSetGroupAlarm(info);
        return 0;
    }

    internal static unsafe int SetExtAlarmCallback(CSinkService* t, ExtAlarmInfo* info)
    {
        wpf_onSetExtAlarm(info);
        return 0;
    }

    internal static unsafe int PauseServiceCallback(CSinkService* t, ServiceInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string pbxServiceInfoGroupResultError = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // Two separate flag bytes sit at 56 and 57, right after two blocks.
        WPFHost.sinkService.OnPauseService(arg, pbxServiceInfoGroupResultError, *(byte*)((nint)info + 56) != 0, *(byte*)((nint)info + 57) != 0);
        return 0;
    }

    internal static unsafe int ExtStatusChangeCallback(CSinkService* t, ExtenStatusInfo* info)
    {
        wpf_onExtStatusChange(info);
        return 0;
    }

    internal static unsafe int CdrCallback(CSinkService* t, CDRInfo* info)
    {
        wpf_onCDR(info);
        return 0;
    }

    internal static unsafe int QueryAllExtensCallback(CSinkService* t, NativeBlock* strExts)
    {
        // Takes a bare block pointer instead of a record. The extension list arrives as one
        // string, and this method does not split it.
        string arg = UnmanagedStringA2ManagedString(CStr(strExts));
        WPFHost.sinkService.OnQueryAllExtens(arg);
        return 0;
    }

    internal static unsafe int CallOutCallback(CSinkService* t, CallOutInfo* info)
    {
        wpf_onCallOut(info);
        return 0;
    }

    internal static unsafe int CancelCallOutCallback(CSinkService* t, CallOutInfo* info)
    {
        wpf_onCancelCallOut(info);
        return 0;
    }

    internal static unsafe int VoiceMessageCallback(CSinkService* t, VoiceMessageInfo* info)
    {
        wpf_onVoiceMessage(info);
        return 0;
    }

    /// <summary>
    /// A call-status int at 28 shifts the queue block to 32.
    /// </summary>
    internal static unsafe int CallJoinQueueCallback(CSinkService* t, WaitQueueInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string pbxCallInfoCurrentQueue = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        // CsCallStatus is cast from the int at 28 with no validation, like the other enum casts in
        // this file.
        WPFHost.sinkService.OnCallJoinQueue(arg, pbxCallInfoCurrentQueue, (RENRAREN.Utilities.CsCallStatus)(*(int*)((nint)info + 28)));
        return 0;
    }

    internal static unsafe int CallLeaveQueueCallback(CSinkService* t, WaitQueueInfo* info)
    {
        // Reads WaitQueueInfo exactly as CallJoinQueueCallback does. Only the sink method differs.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string pbxCallInfoCurrentQueue = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 32)));
        WPFHost.sinkService.OnCallLeaveQueue(arg, pbxCallInfoCurrentQueue, (RENRAREN.Utilities.CsCallStatus)(*(int*)((nint)info + 28)));
        return 0;
    }

    internal static unsafe int CallInCallback(CSinkService* t, CallInfo* info)
    {
        // Reads only the first two CallInfo slots, 0 and 28, with no flag.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string pbxCallInfoCurrentQueue = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        WPFHost.sinkService.OnCallIn(arg, pbxCallInfoCurrentQueue);
        return 0;
    }

    internal static unsafe int CallInCancelCallback(CSinkService* t, CallInfo* info)
    {
        // Same two slots as CallInCallback. The sink cannot tell the two events apart by their
        // fields, only by which method is called.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string pbxCallInfoCurrentQueue = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        WPFHost.sinkService.OnCallInCancel(arg, pbxCallInfoCurrentQueue);
        return 0;
    }

    internal static unsafe int CallTalkCallback(CSinkService* t, CallInfo* info)
    {
        wpf_onCallTalk(info);
        return 0;
    }

    internal static unsafe int CallEndCallback(CSinkService* t, CallInfo* info)
    {
        wpf_onCallEnd(info);
        return 0;
    }

    internal static unsafe int MessageUpdateCallback(CSinkService* t, UpdateVoiceMessageInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        // Two ints follow the single block, at 28 and 32.
        WPFHost.sinkService.OnMessageUpdate(arg, *(int*)((nint)info + 28), *(int*)((nint)info + 32));
        return 0;
    }

    internal static unsafe int AlarmUpdateCallback(CSinkService* t, UpdateAlarmInfo* info)
    {
        // Two blocks at 0 and 28 and no flag.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        WPFHost.sinkService.OnAlarmUpdate(arg, invitees_exten_failed);
        return 0;
    }

    internal static unsafe int AlarmReportCallback(CSinkService* t, AlarmReportInfo* info)
    {
        wpf_onAlarmReport(info);
        return 0;
    }

    internal static unsafe int QueryExtenInfoCallback(CSinkService* t, ExtenInfo* info)
    {
        wpf_onQueryExtenInfo(info);
        return 0;
    }

    internal static unsafe int QueryGroupInfoCallback(CSinkService* t, GroupInfo* info)
    {
        wpf_onQueryGroupInfo(info);
        return 0;
    }

    /// <summary>
    /// The first string comes from offset 68 and the second from 0. The sink takes the 0-offset
    /// value first, so the variable names do not follow the layout.
    /// </summary>
    internal static unsafe int QueryGroupExtenCallback(CSinkService* t, GroupExtenInfo* info)
    {
        // 68 lies past the first block. The bytes from 28 up to 68 are not read in this callback.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 68)));
        string invitees_exten_failed = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        // The flag is at 96 = 68 + 28, right after the second block.
        WPFHost.sinkService.OnQueryGroupExten(invitees_exten_failed, arg, *(byte*)((nint)info + 96) != 0);
        return 0;
    }

    internal static unsafe int QueryGroupRelevanceCallback(CSinkService* t, GroupRelevanceInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string pbxGroupInfoResultError = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // The flag at 56 = 28 + 28 follows the two blocks directly.
        WPFHost.sinkService.OnQueryGroupRelevance(arg, pbxGroupInfoResultError, *(byte*)((nint)info + 56) != 0);
        return 0;
    }

    /// <summary>
    /// RecordInfo layout: success byte at 0, three ints at 4, 8 and 12, and the result string block
    /// at 20. The same layout is shared by all five paging callbacks below.
    /// </summary>
    internal static unsafe int QueryCallListCallback(CSinkService* t, RecordInfo* info)
    {
        // 4 + three 4-byte ints = 16, and the block starts at 20. The four bytes at 16 are not
        // read by any of the five paging callbacks.
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 20)));
        // The three ints go first in layout order, 4, 8 and 12, then the string, then the flag
        // from offset 0.
        WPFHost.sinkService.OnQueryCallList(*(int*)((nint)info + 4), *(int*)((nint)info + 8), *(int*)((nint)info + 12), arg, *(byte*)info != 0);
        return 0;
    }

    internal static unsafe int QueryOperationLogCallback(CSinkService* t, RecordInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 20)));
        // Reads RecordInfo exactly as QueryCallListCallback does. Only the sink method differs.
        WPFHost.sinkService.OnQueryOperationLog(*(int*)((nint)info + 4), *(int*)((nint)info + 8), *(int*)((nint)info + 12), arg, *(byte*)info != 0);
        return 0;
    }

    internal static unsafe int QueryExtenClockCallback(CSinkService* t, RecordInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 20)));
        WPFHost.sinkService.OnQueryExtenClock(*(int*)((nint)info + 4), *(int*)((nint)info + 8), *(int*)((nint)info + 12), arg, *(byte*)info != 0);
        return 0;
    }

    internal static unsafe int QueryExtenDndCallback(CSinkService* t, RecordInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 20)));
        WPFHost.sinkService.OnQueryExtenDnd(*(int*)((nint)info + 4), *(int*)((nint)info + 8), *(int*)((nint)info + 12), arg, *(byte*)info != 0);
        return 0;
    }

    internal static unsafe int QueryAlarmResultLogCallback(CSinkService* t, RecordInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 20)));
        WPFHost.sinkService.OnQueryAlarmResultLog(*(int*)((nint)info + 4), *(int*)((nint)info + 8), *(int*)((nint)info + 12), arg, *(byte*)info != 0);
        return 0;
    }

    internal static unsafe int TransferCallback(CSinkService* t, TransferInfo* info)
    {
        wpf_onTransfer(info);
        return 0;
    }

    internal static unsafe int CancelTransferCallback(CSinkService* t, TransferInfo* info)
    {
        wpf_onCancelTransfer(info);
        return 0;
    }

    internal static unsafe int ForceInsertCallback(CSinkService* t, ForceInsertInfo* info)
    {
        wpf_onForceInsert(info);
        return 0;
    }

    internal static unsafe int CancelForceInsertCallback(CSinkService* t, ForceInsertInfo* info)
    {
        wpf_onCancelForceInsert(info);
        return 0;
    }

    internal static unsafe int ForceBreakCallback(CSinkService* t, ForceBreakInfo* info)
    {
        wpf_onForceBreak(info);
        return 0;
    }

    internal static unsafe int CancelForceBreakCallback(CSinkService* t, ForceBreakInfo* info)
    {
        wpf_onCancelForceBreak(info);
        return 0;
    }

    internal static unsafe int HoldCallback(CSinkService* t, HoldInfo* info)
    {
        wpf_onHold(info);
        return 0;
    }

    internal static unsafe int CancelHoldCallback(CSinkService* t, HoldInfo* info)
    {
        wpf_onCancelHold(info);
        return 0;
    }

    internal static unsafe int PickupCallback(CSinkService* t, PickupInfo* info)
    {
        wpf_onPickup(info);
        return 0;
    }

    internal static unsafe int AnsQueCallinCallback(CSinkService* t, AnsQueInfo* info)
    {
        wpf_onAnsQueCallin(info);
        return 0;
    }

    internal static unsafe int ChangePasswordCallback(CSinkService* t, ChangePswInfo* info)
    {
        wpf_onChangePassword(info);
        return 0;
    }

    internal static unsafe int ExtenNameCallback(CSinkService* t, ExtenNameInfo* info)
    {
        wpf_onExtenName(info);
        return 0;
    }

    internal static unsafe int ChangeRoomCallback(CSinkService* t, ChangeRoomInfo* info)
    {
        wpf_onChangeRoom(info);
        return 0;
    }

    internal static unsafe int CheckInCallback(CSinkService* t, CheckInInfo* info)
    {
        wpf_onCheckIn(info);
        return 0;
    }

    internal static unsafe int ExtenCleanCallback(CSinkService* t, ExtenCleanInfo* info)
    {
        wpf_onExtenClean(info);
        return 0;
    }

    /// <summary>
    /// One block at 0, then the success byte at 28.
    /// </summary>
    internal static unsafe int QueryOutRoutesCallback(CSinkService* t, OutRoutesInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        // The flag at 28 follows the single block directly.
        WPFHost.sinkService.OnQueryOutRoutes(arg, *(byte*)((nint)info + 28) != 0);
        return 0;
    }

    internal static unsafe int TransSwitchCallback(CSinkService* t, TransSwitchInfo* info)
    {
        wpf_onTransSwitch(info);
        return 0;
    }

    internal static unsafe int RecvDataCallback(CSinkService* t)
    {
        // There is no record to read. The sink is notified with no arguments.
        WPFHost.sinkService.OnRecvData();
        return 0;
    }

    /// <summary>
    /// Two blocks at 0 and 28, then the success byte at 56.
    /// </summary>
    internal static unsafe int QueryOperatorsCallback(CSinkService* t, OperatorInfo* info)
    {
        string arg = UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        string resultError = UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        // The flag is at 56 = 28 + 28, right after the two blocks.
        WPFHost.sinkService.OnQueryOperators(arg, resultError, *(byte*)((nint)info + 56) != 0);
        return 0;
    }

    internal static unsafe int QueryQueueCallback(CSinkService* t, QueueInfo* info)
    {
        wpf_onQueryQueue(info);
        return 0;
    }

    internal static unsafe int SetQueueCrbtToneCallback(CSinkService* t, QueueCRBTInfo* info)
    {
        wpf_onSetQueueCRBTTone(info);
        return 0;
    }

    internal static unsafe int SetTransToneCallback(CSinkService* t, ToneInfo* info)
    {
        wpf_onSetTransTone(info);
        return 0;
    }

    internal static unsafe int SetHoldToneCallback(CSinkService* t, ToneInfo* info)
    {
        wpf_onSetHoldTone(info);
        return 0;
    }

    internal static unsafe int SetSyncMsgCallback(CSinkService* t, SyncMsgInfo* info)
    {
        wpf_onSetSyncMsg(info);
        return 0;
    }

    internal static unsafe int QueryCurrentToneCallback(CSinkService* t, CurrentToneInfo* info)
    {
        wpf_onQueryCurrentTone(info);
        return 0;
    }

    internal static unsafe int ExtenSpyCallback(CSinkService* t, ExtenSpyInfo* info)
    {
        wpf_onExtenSpy(info);
        return 0;
    }

    internal static unsafe int CancelExtenSpyCallback(CSinkService* t, CancelExtenSpyInfo* info)
    {
        wpf_onCancelExtenSpy(info);
        return 0;
    }

    internal static unsafe int ConveneConfCallback(CSinkService* t, ConveneConfInfo* info)
    {
        // Three blocks are read and dropped, and no sink method is called for this event.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        return 0;
    }

    internal static unsafe int MeetmeEndCallback(CSinkService* t, MeetmeEndInfo* info)
    {
        // Two blocks at 0 and 28 are read and dropped, and there is no sink event.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        return 0;
    }

    internal static unsafe int InviteConfUsersCallback(CSinkService* t, InviteConfUsersInfo* info)
    {
        // Same three-slot read-and-drop as ConveneConfCallback.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        return 0;
    }

    internal static unsafe int KickConfUsersCallback(CSinkService* t, KickConfUsersInfo* info)
    {
        // Same three-slot read-and-drop, with no value reaching the sink.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        return 0;
    }

    internal static unsafe int ConfSpeakCallback(CSinkService* t, ConfSpeakInfo* info)
    {
        // The three slots at 0, 28 and 56 are converted and discarded.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        return 0;
    }

    internal static unsafe int ConfListenCallback(CSinkService* t, ConfListenInfo* info)
    {
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        return 0;
    }

    internal static unsafe int ConfTimeUpdateCallback(CSinkService* t, ConfTimeUpdateInfo* info)
    {
        // Read-and-drop like the other conference callbacks. The sink hears nothing of these
        // updates.
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)info));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 28)));
        UnmanagedStringA2ManagedString(CStr((NativeBlock*)((nint)info + 56)));
        return 0;
    }

    /// <summary>
    /// Returns without reading the record.
    /// </summary>
    internal static unsafe int QueryConfGroupCallback(CSinkService* t, QueryConfGroupInfo* info)
    {
        return 0;
    }

    internal static unsafe int SetConfGroupCallback(CSinkService* t, SetConfGroupInfo* info)
    {
        // Delegates to wpf_onSetConfGroup, which reads eight slots and forwards nothing.
        wpf_onSetConfGroup(info);
        return 0;
    }

    internal static unsafe int SetConfMemberCallback(CSinkService* t, ConfMemberInfo* info)
    {
        // Delegates to wpf_onSetConfMember, which converts five slots and forwards nothing.
        wpf_onSetConfMember(info);
        return 0;
    }
}
