/*
 * Gives the service one set of static entry points over NativeBlock records, whose Text field
 * holds a pointer to a NUL-terminated byte string. Text ownership runs through three helpers:
 * CreateString and both ConstructString overloads allocate a fresh copy with AllocHGlobal, CStr
 * reads the pointer back, and ReleaseString frees it and zeroes the field, so a block filled here
 * should be released once, after its last read. Some operations are extern imports that hand the
 * blocks straight to bridgeService.dll. The rest convert every block argument to a managed string
 * with Str and forward to PbxExchange, passing integer and enum arguments through unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.VisualC;
using StandardTypes;

#pragma warning disable 0535

internal unsafe partial class Module1
{
    /// <summary>
    /// Blocks the calling thread for the given number of milliseconds; an argument of 0 only gives
    /// up the rest of the current time slice.
    /// </summary>
    [DllImport("kernel32", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(UInt32 milliseconds);

    /// <summary>
    /// Copies the text of st into a new allocation owned by retValueArg, so the two blocks can
    /// later be released independently. st-&gt;Text must be non-zero and point at a terminated
    /// string, because CreateString scans it byte by byte. Returns retValueArg so the call can be
    /// nested.
    /// </summary>
    public static NativeBlock* ConstructString(NativeBlock* retValueArg, NativeBlock* st) => CreateString(retValueArg, CStr(st));

    /// <summary>
    /// FreeHGlobal pairs with the AllocHGlobal in CreateString, and Text is then zeroed. Because
    /// FreeHGlobal ignores IntPtr.Zero, a second release of the same block does nothing, while a
    /// CStr call after release yields a null pointer.
    /// </summary>
    public static void ReleaseString(NativeBlock* st) { Marshal.FreeHGlobal(st->Text); st->Text = IntPtr.Zero; }

    /// <summary>
    /// Reinterprets the stored IntPtr as a byte-string pointer without copying or checking it; the
    /// result stays valid only until ReleaseString runs on the same block.
    /// </summary>
    public static sbyte* CStr(NativeBlock* st) => (sbyte*)st->Text;

    /// <summary>
    /// Same as the block overload, but it takes a raw pointer for text that does not come from a
    /// NativeBlock.
    /// </summary>
    public static NativeBlock* ConstructString(NativeBlock* retValueArg, sbyte* str) => CreateString(retValueArg, str);

    /// <summary>
    /// Measures, allocates and copies in three steps, so the new buffer is exactly as long as the
    /// source plus its terminator. Ptr must be non-null and NUL-terminated. Whatever Text held
    /// before is overwritten without being freed, so a block that already owns text should be
    /// released before it is reused here.
    /// </summary>
    public static NativeBlock* CreateString(NativeBlock* retValueArg, sbyte* Ptr)
    {
        // Counts bytes up to, but not including, the first zero byte; for "abc" n ends at 3, and
        // for an empty string at 0.
        int n = 0;
        while (Ptr[n] != 0) n++;
        // Allocates n + 1 bytes so the terminator fits: 4 for "abc", and 1 for an empty string,
        // which still yields a valid empty C string.
        retValueArg->Text = Marshal.AllocHGlobal(n + 1);
        // Copies n + 1 bytes, terminator included; the destination-size argument equals the copy
        // length, so MemoryCopy's bounds check passes exactly.
        Buffer.MemoryCopy(Ptr, (void*)retValueArg->Text, n + 1, n + 1);
        return retValueArg;
    }

    /// <summary>
    /// Entry points in bridgeService.dll are bound by their exported symbol names, which must match
    /// the DLL's exports exactly or the first call throws EntryPointNotFoundException, and Cdecl
    /// must match the native declaration. SetLastError lets Marshal.GetLastWin32Error read the
    /// native error code after the call. The blocks cross as raw pointers, so the native side works
    /// on the caller's blocks in place rather than on marshalled copies.
    /// </summary>
    [DllImport("bridgeService.dll", EntryPoint="?ConfMember@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfMember(NativeBlock* PbxConfMemberInfo, NativeBlock* PbxConfMemberInfoResult, NativeBlock* PbxConfMemberInfoResultError);

    /// <summary>
    /// Takes six block pointers, and the native export reads them by position only, so reordering
    /// the parameters here would silently swap their meaning.
    /// </summary>
    [DllImport("bridgeService.dll", EntryPoint="?SetConfGroup@@$$FYAHPAUStdString@@000000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetConfGroup(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResult, NativeBlock* PbxConfGroupInfoResultError, NativeBlock* PbxConfGroupInfoResultErrorListError, NativeBlock* PbxConfGroupInfoResultErrorListError2, NativeBlock* PbxConfGroupInfoResultErrorListError3);

    [DllImport("bridgeService.dll", EntryPoint="?QueryConfGroups@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryConfGroups(NativeBlock* PbxConfGroupInfo);

    [DllImport("bridgeService.dll", EntryPoint="?ConfTimeUpdate@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfTimeUpdate(NativeBlock* PbxConfTimeUpdateInfo, NativeBlock* PbxConfTimeUpdateInfoError);

    [DllImport("bridgeService.dll", EntryPoint="?ConfListen@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfListen(NativeBlock* PbxConfListenInfo, NativeBlock* PbxConfListenInfoResultError);

    [DllImport("bridgeService.dll", EntryPoint="?ConfSpeak@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfSpeak(NativeBlock* PbxConfSpeakInfo, NativeBlock* PbxConfSpeakInfoResultError);

    [DllImport("bridgeService.dll", EntryPoint="?ConfKick@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfKick(NativeBlock* PbxConfKickInfo, NativeBlock* PbxConfKickInfoResultError);

    [DllImport("bridgeService.dll", EntryPoint="?ConfInvite@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfInvite(NativeBlock* PbxConfInviteInfo, NativeBlock* PbxConfInviteInfoResultError);

    [DllImport("bridgeService.dll", EntryPoint="?EndConf@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 EndConf(NativeBlock* PbxConfMeetmeEndInfo);

    [DllImport("bridgeService.dll", EntryPoint="?CreateConf@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CreateConf(NativeBlock* PbxConfConveneConfInfo, NativeBlock* PbxConfConveneConfInfoResultError);

    /// <summary>
    /// Shows the pattern of the forwarding wrappers below. Each block is turned into a managed
    /// string with Str before PbxExchange runs, so every pointer passed must be non-null with a
    /// live Text buffer. The wrapper itself writes nothing back into result or error blocks, and
    /// the Int32 from PbxExchange is returned unchanged.
    /// </summary>
    public static Int32 CancelExtenSpy(NativeBlock* PbxCancelExtenSpy, NativeBlock* PbxCancelExtenSpyResultError) => PbxExchange.CancelExtenSpy(Str(PbxCancelExtenSpy), Str(PbxCancelExtenSpyResultError));

    public static Int32 ExtenSpy(NativeBlock* PbxExtenSpyInfo, NativeBlock* PbxExtenSpyInfoResultError, NativeBlock* PbxExtenSpyInfoResultError2) => PbxExchange.ExtenSpy(Str(PbxExtenSpyInfo), Str(PbxExtenSpyInfoResultError), Str(PbxExtenSpyInfoResultError2));

    [DllImport("bridgeService.dll", EntryPoint="?QueryExtenVoiceMsg@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenVoiceMsg(NativeBlock* PbxExten);

    [DllImport("bridgeService.dll", EntryPoint="?QueryExtenStatus@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenStatus(NativeBlock* PbxExten);

    public static Int32 QueryCurrentTone(NativeBlock* PbxExtenInfo, NativeBlock* PbxExtenInfoResultError) => PbxExchange.QueryCurrentTone(Str(PbxExtenInfo), Str(PbxExtenInfoResultError));

    /// <summary>
    /// Enable and CallerIsQueue pass through as raw Int32 values, while all four blocks, Queue
    /// included, go through Str. Queue must therefore hold text even when CallerIsQueue is zero.
    /// </summary>
    public static Int32 SyncMsg(NativeBlock* PbxExten, Int32 Enable, NativeBlock* PbxExtenSyncMsgInfoResultError, Int32 CallerIsQueue, NativeBlock* Queue, NativeBlock* PbxExtenSyncMsgInfoResultError2) => PbxExchange.SyncMsg(Str(PbxExten), Enable, Str(PbxExtenSyncMsgInfoResultError), CallerIsQueue, Str(Queue), Str(PbxExtenSyncMsgInfoResultError2));

    public static Int32 QueryQueue(NativeBlock* PbxQueue) => PbxExchange.QueryQueue(Str(PbxQueue));

    public static Int32 SetHoldTone(NativeBlock* PbxExten, NativeBlock* PbxExtenSetToneInfoResultError) => PbxExchange.SetHoldTone(Str(PbxExten), Str(PbxExtenSetToneInfoResultError));

    public static Int32 SetTransTone(NativeBlock* PbxExten, NativeBlock* PbxExtenSetToneInfoResultError) => PbxExchange.SetTransTone(Str(PbxExten), Str(PbxExtenSetToneInfoResultError));

    /// <summary>
    /// Enable and QueueEvent pass unchanged, while PbxExte and PbxExtenSetToneInfoBakcolor are
    /// converted like the other blocks, so both need valid text.
    /// </summary>
    public static Int32 SetQueueCRBT(NativeBlock* PbxQueue, NativeBlock* PbxExte, Int32 Enable, Int32 QueueEvent, NativeBlock* PbxExtenSetToneInfoBakcolor) => PbxExchange.SetQueueCRBT(Str(PbxQueue), Str(PbxExte), Enable, QueueEvent, Str(PbxExtenSetToneInfoBakcolor));

    public static Int32 QueryNightExten(NativeBlock* FxOutExtenInfo) => PbxExchange.QueryNightExten(Str(FxOutExtenInfo));

    /// <summary>
    /// Takes no arguments and so reads no blocks; QueryOperators, ConfigApp, QueryAllExtens and
    /// DisConnectPbxSocket have the same form.
    /// </summary>
    public static Int32 QueryOutRoutes() => PbxExchange.QueryOutRoutes();

    public static Int32 QueryOperators() => PbxExchange.QueryOperators();

    public static Int32 TransSwitch(NativeBlock* PbxUserInfo, NativeBlock* PbxTransSwitchInfoResultError, NativeBlock* PbxTransSwitchInfoResultError2, NativeBlock* PbxTransSwitchInfoResultError3) => PbxExchange.TransSwitch(Str(PbxUserInfo), Str(PbxTransSwitchInfoResultError), Str(PbxTransSwitchInfoResultError2), Str(PbxTransSwitchInfoResultError3));

    public static Int32 ChangePassword(NativeBlock* PbxUser, NativeBlock* PbxUserInfoResultError, NativeBlock* PbxUserInfoResultError2) => PbxExchange.ChangePassword(Str(PbxUser), Str(PbxUserInfoResultError), Str(PbxUserInfoResultError2));

    public static Int32 ConfigApp() => PbxExchange.ConfigApp();

    public static Int32 SetGroupAlarmClock(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResultError) => PbxExchange.SetGroupAlarmClock(Str(PbxConfGroupInfo), Str(PbxConfGroupInfoResultError));

    public static Int32 SetExtName(NativeBlock* PbxExtenNameInfo, NativeBlock* PbxExtenNameInfoResultError) => PbxExchange.SetExtName(Str(PbxExtenNameInfo), Str(PbxExtenNameInfoResultError));

    public static Int32 SetExtAlarmClock(NativeBlock* PbxAlarmInfo, NativeBlock* PbxAlarmInfoResultError) => PbxExchange.SetExtAlarmClock(Str(PbxAlarmInfo), Str(PbxAlarmInfoResultError));

    /// <summary>
    /// Unlike its neighbours, the second argument is a plain Int32 rather than a block, so it is
    /// forwarded as a number and no text is read for it.
    /// </summary>
    public static Int32 DeleteGroup(NativeBlock* PbxConfDeleteGroupInfo, Int32 PbxConfDeleteGroupInfoError) => PbxExchange.DeleteGroup(Str(PbxConfDeleteGroupInfo), PbxConfDeleteGroupInfoError);

    public static Int32 VoiceMessage(NativeBlock* PbxInfo, NativeBlock* PbxInfoResultError, NativeBlock* PbxInfoCallerError) => PbxExchange.VoiceMessage(Str(PbxInfo), Str(PbxInfoResultError), Str(PbxInfoCallerError));

    public static Int32 CancelCallOut(NativeBlock* PbxCallInfo, NativeBlock* PbxCallInfoResultError) => PbxExchange.CancelCallOut(Str(PbxCallInfo), Str(PbxCallInfoResultError));

    public static Int32 CallOut(NativeBlock* PbxCallInfo, NativeBlock* PbxCallInfoResultError, NativeBlock* PbxCallInfoResultError2, NativeBlock* PbxCallInfoResultError3) => PbxExchange.CallOut(Str(PbxCallInfo), Str(PbxCallInfoResultError), Str(PbxCallInfoResultError2), Str(PbxCallInfoResultError3));

    [DllImport("bridgeService.dll", EntryPoint="?ClearExtStatus@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ClearExtStatus(NativeBlock* PbxExten);

    public static Int32 AnsQueCallin(NativeBlock* User, NativeBlock* ToExten, NativeBlock* Queue, NativeBlock* UserResultError) => PbxExchange.AnsQueCallin(Str(User), Str(ToExten), Str(Queue), Str(UserResultError));

    public static Int32 Pickup(NativeBlock* PbxCallInfo, NativeBlock* PbxMsgResult) => PbxExchange.Pickup(Str(PbxCallInfo), Str(PbxMsgResult));

    public static Int32 CancelHold(NativeBlock* User, NativeBlock* Exten, NativeBlock* Phone, NativeBlock* UserResultError) => PbxExchange.CancelHold(Str(User), Str(Exten), Str(Phone), Str(UserResultError));

    public static Int32 Hold(NativeBlock* User, NativeBlock* Exten, NativeBlock* Phone, NativeBlock* UserResultError) => PbxExchange.Hold(Str(User), Str(Exten), Str(Phone), Str(UserResultError));

    public static Int32 CancelForceBreak(NativeBlock* PbxForceBreak, NativeBlock* PbxForceBreakResultError) => PbxExchange.CancelForceBreak(Str(PbxForceBreak), Str(PbxForceBreakResultError));

    public static Int32 ForceBreak(NativeBlock* PbxForceBreak, NativeBlock* PbxForceBreakResultError, NativeBlock* PbxForceBreakResultError2, NativeBlock* PbxForceBreakResultError3) => PbxExchange.ForceBreak(Str(PbxForceBreak), Str(PbxForceBreakResultError), Str(PbxForceBreakResultError2), Str(PbxForceBreakResultError3));

    public static Int32 CancelForceInsert(NativeBlock* PbxForceInsert, NativeBlock* PbxForceInsertResultError) => PbxExchange.CancelForceInsert(Str(PbxForceInsert), Str(PbxForceInsertResultError));

    public static Int32 ForceInsert(NativeBlock* PbxForceInsert, NativeBlock* PbxForceInsertResultError, NativeBlock* PbxForceInsertResultError2, NativeBlock* PbxForceInsertResultError3) => PbxExchange.ForceInsert(Str(PbxForceInsert), Str(PbxForceInsertResultError), Str(PbxForceInsertResultError2), Str(PbxForceInsertResultError3));

    public static Int32 CancelTransfer(NativeBlock* User, NativeBlock* Phone1, NativeBlock* Phone1ResultError) => PbxExchange.CancelTransfer(Str(User), Str(Phone1), Str(Phone1ResultError));

    public static Int32 Transfer(NativeBlock* User, NativeBlock* FromExten, NativeBlock* ToExten) => PbxExchange.Transfer(Str(User), Str(FromExten), Str(ToExten));

    /// <summary>
    /// The paging and filter arguments AllRecords, PageNum, Exact, Duty and Total pass through as
    /// integers, while Start, Stop, Type and Option are read as text. Total goes in by value, so no
    /// count can come back to the caller through this parameter.
    /// </summary>
    public static Int32 QueryOperationLog(NativeBlock* Start, NativeBlock* Stop, Int32 AllRecords, NativeBlock* Type, Int32 PageNum, NativeBlock* Option, Int32 Exact, Int32 Duty, Int32 Total) => PbxExchange.QueryOperationLog(Str(Start), Str(Stop), AllRecords, Str(Type), PageNum, Str(Option), Exact, Duty, Total);

    public static Int32 QueryAlarmResultLog(NativeBlock* Start, NativeBlock* Stop, Int32 AllRecords, Int32 Pickup, NativeBlock* Option, Int32 PageNum, Int32 Total) => PbxExchange.QueryAlarmResultLog(Str(Start), Str(Stop), AllRecords, Pickup, Str(Option), PageNum, Total);

    public static Int32 QueryExtenDND(Int32 Mode, NativeBlock* Option, Int32 PageNum, Int32 AllRecords, Int32 Total) => PbxExchange.QueryExtenDND(Mode, Str(Option), PageNum, AllRecords, Total);

    public static Int32 QueryExtenClock(Int32 Mode, NativeBlock* Option, Int32 PageNum, Int32 AllRecords, Int32 Total) => PbxExchange.QueryExtenClock(Mode, Str(Option), PageNum, AllRecords, Total);

    /// <summary>
    /// Eleven arguments are forwarded by position. The seven blocks, OutRing and CompCallDuration
    /// among them, are converted with Str, while CallType, LogicCondition, PageNum and AllRecords
    /// stay integers.
    /// </summary>
    public static Int32 QueryCallList(NativeBlock* PbxRecordInfo, NativeBlock* DirectionalExten, NativeBlock* StartTime, NativeBlock* StopTime, NativeBlock* Option, Int32 CallType, NativeBlock* CompCallDuration, Int32 LogicCondition, NativeBlock* OutRing, Int32 PageNum, Int32 AllRecords) => PbxExchange.QueryCallList(Str(PbxRecordInfo), Str(DirectionalExten), Str(StartTime), Str(StopTime), Str(Option), CallType, Str(CompCallDuration), LogicCondition, Str(OutRing), PageNum, AllRecords);

    public static Int32 QueryGroupExten(NativeBlock* PbxGroupInfo) => PbxExchange.QueryGroupExten(Str(PbxGroupInfo));

    public static Int32 QueryGroupRelevance(NativeBlock* PbxGroupInfo) => PbxExchange.QueryGroupRelevance(Str(PbxGroupInfo));

    public static Int32 QueryGroupInfo(NativeBlock* PbxGroupInfo) => PbxExchange.QueryGroupInfo(Str(PbxGroupInfo));

    public static Int32 QueryExtenInfo(NativeBlock* PbxExten) => PbxExchange.QueryExtenInfo(Str(PbxExten));

    public static Int32 QueryAllExtens() => PbxExchange.QueryAllExtens();

    public static Int32 ResumeService(NativeBlock* PbxServiceInfoGroup) => PbxExchange.ResumeService(Str(PbxServiceInfoGroup));

    public static Int32 PauseService(NativeBlock* PbxServiceInfoGroup) => PbxExchange.PauseService(Str(PbxServiceInfoGroup));

    public static Int32 QuitGroup(NativeBlock* PbxUserInfo, NativeBlock* PbxUserNewGroup, Int32 IsMonitor, Int32 IsHangup) => PbxExchange.QuitGroup(Str(PbxUserInfo), Str(PbxUserNewGroup), IsMonitor, IsHangup);

    /// <summary>
    /// ExtLimit and AssignExten are forwarded by value; only the two blocks are read as text.
    /// </summary>
    public static Int32 JoinGroup(NativeBlock* PbxUserInfo, NativeBlock* PbxUserInfoResultError, Ext_Limit ExtLimit, Int32 AssignExten) => PbxExchange.JoinGroup(Str(PbxUserInfo), Str(PbxUserInfoResultError), ExtLimit, AssignExten);

    /// <summary>
    /// The two enums and the three integers NigthType, ExtenMinimum and ExtenMaximum go through as
    /// values. The four blocks, Welcome and MoreInfomation included, are converted, so each needs a
    /// valid buffer, even if it only holds an empty string.
    /// </summary>
    public static Int32 SetGroupProp(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResultError, Int32 NigthType, Ext_Limit Limit, Ext_Dnd_Status Dnd, NativeBlock* Welcome, NativeBlock* MoreInfomation, Int32 ExtenMinimum, Int32 ExtenMaximum) => PbxExchange.SetGroupProp(Str(PbxConfGroupInfo), Str(PbxConfGroupInfoResultError), NigthType, Limit, Dnd, Str(Welcome), Str(MoreInfomation), ExtenMinimum, ExtenMaximum);

    public static Int32 SetGroupDnd(NativeBlock* PbxConfGroupInfo, Ext_Dnd_Status Dnd, NativeBlock* PbxConfGroupInfoDndError, NativeBlock* PbxConfGroupInfoDndError2) => PbxExchange.SetGroupDnd(Str(PbxConfGroupInfo), Dnd, Str(PbxConfGroupInfoDndError), Str(PbxConfGroupInfoDndError2));

    /// <summary>
    /// Ext_Limit crosses to native code by value, so the enum's underlying size and member values
    /// must match the native enumeration in the export's signature. A mismatch changes the value
    /// the DLL receives without any error on this side.
    /// </summary>
    [DllImport("bridgeService.dll", EntryPoint="?SetGroupLimit@@$$FYAHPAUStdString@@W4Tag_Limit@Bridge@RENRARENLib@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetGroupLimit(NativeBlock* PbxConfGroupInfo, Ext_Limit Limit);

    /// <summary>
    /// A single block is read as text, while the Limit and Dnd enums and the SetExten and RecCall
    /// integers pass through unchanged.
    /// </summary>
    public static Int32 CreateGroup(NativeBlock* PbxConfGroupInfo, Ext_Limit Limit, Ext_Dnd_Status Dnd, Int32 SetExten, Int32 RecCall) => PbxExchange.CreateGroup(Str(PbxConfGroupInfo), Limit, Dnd, SetExten, RecCall);

    public static Int32 SetGroupRelation(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResultError, Int32 OnOff, Int32 AssignExten, Int32 UpdateRecCall) => PbxExchange.SetGroupRelation(Str(PbxConfGroupInfo), Str(PbxConfGroupInfoResultError), OnOff, AssignExten, UpdateRecCall);

    /// <summary>
    /// Parameter order here is block, enum, block, enum, block, and it must follow the native
    /// export exactly, since Cdecl arguments are matched by position only.
    /// </summary>
    [DllImport("bridgeService.dll", EntryPoint="?SetExtProp@@$$FYAHPAUStdString@@W4Tag_Limit@Bridge@RENRARENLib@@00W4Tag_Ext_Dnd@34@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetExtProp(NativeBlock* PbxExtenInfo, Ext_Limit Limit, NativeBlock* Welcome, Ext_Dnd_Status Dnd, NativeBlock* WelcomeResultError);

    public static Int32 SetExtDndStatus(NativeBlock* PbxExtenInfo, Ext_Dnd_Status Dnd, NativeBlock* PbxConfGroupInfoDndError, NativeBlock* PbxConfGroupInfoDndError2) => PbxExchange.SetExtDndStatus(Str(PbxExtenInfo), Dnd, Str(PbxConfGroupInfoDndError), Str(PbxConfGroupInfoDndError2));

    public static Int32 SetNightTransfer(NativeBlock* PbxExtenInfo, Ext_Night_Transfer_Type TransferType, NativeBlock* PbxExtenInfoResultError) => PbxExchange.SetNightTransfer(Str(PbxExtenInfo), TransferType, Str(PbxExtenInfoResultError));

    public static Int32 SetNightService(NativeBlock* PbxExtenInfo, Ext_Use Switch) => PbxExchange.SetNightService(Str(PbxExtenInfo), Switch);

    public static Int32 SetExtLimit(NativeBlock* PbxExtenInfo, Ext_Limit Limit) => PbxExchange.SetExtLimit(Str(PbxExtenInfo), Limit);

    public static Int32 BindPhoneNum(NativeBlock* PbxUserInfo, NativeBlock* PbxUserInfoResultError, NativeBlock* PbxUserInfoResultUserIPPhoneError, NativeBlock* PbxUserInfoResultUserIPPhoneError2) => PbxExchange.BindPhoneNum(Str(PbxUserInfo), Str(PbxUserInfoResultError), Str(PbxUserInfoResultUserIPPhoneError), Str(PbxUserInfoResultUserIPPhoneError2));

    public static Int32 ReBindPhone(NativeBlock* PbxUserInfo, NativeBlock* PbxUserInfoResultError, NativeBlock* PbxUserInfoResultUserIPPhoneError) => PbxExchange.ReBindPhone(Str(PbxUserInfo), Str(PbxUserInfoResultError), Str(PbxUserInfoResultUserIPPhoneError));

    public static Int32 DisConnectPbxSocket() => PbxExchange.DisConnectPbxSocket();

    /// <summary>
    /// The error block is read as text before the connection attempt, so it must already hold a
    /// valid string, even an empty one.
    /// </summary>
    public static Int32 ConnectPbxSocket(NativeBlock* PbxConnectError) => PbxExchange.ConnectPbxSocket(Str(PbxConnectError));

    public static Int32 HeartBeat(NativeBlock* PbxHeartBeatError, NativeBlock* PbxHeartBeatResultStarttime) => PbxExchange.HeartBeat(Str(PbxHeartBeatError), Str(PbxHeartBeatResultStarttime));

    public static Int32 Logout(NativeBlock* PbxUserInfo) => PbxExchange.Logout(Str(PbxUserInfo));

    /// <summary>
    /// This is the only wrapper that passes a pointer through untouched. The CPbxServiceEvent*
    /// reaches PbxExchange without any Str conversion, so the event object must stay alive and in
    /// place for as long as PbxExchange uses it.
    /// </summary>
    public static Int32 InitService(CPbxServiceEvent* CPbxServiceEvent1) => PbxExchange.InitService(CPbxServiceEvent1);

    /// <summary>
    /// The text of a block handed in by the bridge, for the stand-in of the exchange.
    /// </summary>
    private static string Str(NativeBlock* st) => UnmanagedStringA2ManagedString(CStr(st));
}
