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
    /// Blocking wait used by the bridge. It is declared StdCall, unlike the Cdecl service exports
    /// below, so the two calling conventions must not be mixed up when copying a declaration.
    /// </summary>
    [DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(UInt32 milliseconds);

    /// <summary>
    /// This overload takes two native string blocks, while the one declared further down takes a
    /// char pointer. Overload resolution picks the entry point from the static type of the second
    /// argument, so casting that argument changes which native function runs.
    /// </summary>
    [DllImport("", EntryPoint="?listIterator@?$list@AAVstring@std@@V?$allocator@AAVstring@std@@@2@@std@@QAE?AV?$_list_iterator@AAVstring@std@@PAAV23@AAPAAV23@@2@PAV32@0@Z", CallingConvention=CallingConvention.ThisCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern NativeBlock* ConstructString(NativeBlock* retValueArg, NativeBlock* st);

    /// <summary>
    /// ThisCall: the block pointer is passed as the native object. Call this only on a block that
    /// was built by one of the construct or create functions, and only once per block.
    /// </summary>
    [DllImport("", EntryPoint="?Release@StdString@@QAEXXZ", CallingConvention=CallingConvention.ThisCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ReleaseString(NativeBlock* st);

    /// <summary>
    /// Returns a pointer into the native block's own buffer. The pointer is valid only while the
    /// block stays alive and unchanged, so it is converted to a managed string at once by every
    /// handler below.
    /// </summary>
    [DllImport("", EntryPoint="?c_str@StdString@@QBEPBDXZ", CallingConvention=CallingConvention.ThisCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern sbyte* CStr(NativeBlock* st);

    /// <summary>
    /// ThisCall constructor. The first argument is caller-provided storage for the block, and the
    /// same pointer is returned. That storage must be at least as large as the native string type.
    /// </summary>
    [DllImport("", EntryPoint="??0StdString@@QAE@ABV0@@Z", CallingConvention=CallingConvention.ThisCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern NativeBlock* ConstructString(NativeBlock* retValueArg, sbyte* str);

    /// <summary>
    /// Builds a native string from a null-terminated narrow char buffer into caller-provided
    /// storage. The managed side owns that storage and must release it with ReleaseString.
    /// </summary>
    [DllImport("", EntryPoint="??0StdString@@QAE@PBD@Z", CallingConvention=CallingConvention.ThisCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern NativeBlock* CreateString(NativeBlock* retValueArg, sbyte* Ptr);

    /// <summary>
    /// The service commands below return an Int32 status that the callers here do not inspect.
    /// Results reach the application through the matching callback in Module1.cs, not through this
    /// return value.
    /// </summary>
    [DllImport("", EntryPoint="?ConfMember@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfMember(NativeBlock* PbxConfMemberInfo, NativeBlock* PbxConfMemberInfoResult, NativeBlock* PbxConfMemberInfoResultError);

    /// <summary>
    /// The six block arguments are passed positionally. Their order must match the native export,
    /// because nothing checks the names across the boundary.
    /// </summary>
    [DllImport("", EntryPoint="?SetConfGroup@@$$FYAHPAUStdString@@000000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetConfGroup(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResult, NativeBlock* PbxConfGroupInfoResultError, NativeBlock* PbxConfGroupInfoResultErrorListError, NativeBlock* PbxConfGroupInfoResultErrorListError2, NativeBlock* PbxConfGroupInfoResultErrorListError3);

    [DllImport("", EntryPoint="?QueryConfGroups@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryConfGroups(NativeBlock* PbxConfGroupInfo);

    [DllImport("", EntryPoint="?ConfTimeUpdate@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfTimeUpdate(NativeBlock* PbxConfTimeUpdateInfo, NativeBlock* PbxConfTimeUpdateInfoError);

    [DllImport("", EntryPoint="?ConfListen@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfListen(NativeBlock* PbxConfListenInfo, NativeBlock* PbxConfListenInfoResultError);

    [DllImport("", EntryPoint="?ConfSpeak@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfSpeak(NativeBlock* PbxConfSpeakInfo, NativeBlock* PbxConfSpeakInfoResultError);

    [DllImport("", EntryPoint="?ConfKick@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfKick(NativeBlock* PbxConfKickInfo, NativeBlock* PbxConfKickInfoResultError);

    [DllImport("", EntryPoint="?ConfInvite@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfInvite(NativeBlock* PbxConfInviteInfo, NativeBlock* PbxConfInviteInfoResultError);

    [DllImport("", EntryPoint="?EndConf@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 EndConf(NativeBlock* PbxConfMeetmeEndInfo);

    /// <summary>
    /// The outcome of this command arrives through ConveneConfCallback.
    /// </summary>
    [DllImport("", EntryPoint="?CreateConf@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CreateConf(NativeBlock* PbxConfConveneConfInfo, NativeBlock* PbxConfConveneConfInfoResultError);

    [DllImport("", EntryPoint="?CancelExtenSpy@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CancelExtenSpy(NativeBlock* PbxCancelExtenSpy, NativeBlock* PbxCancelExtenSpyResultError);

    /// <summary>
    /// Matched by ExtenSpyCallback. The extra block lets the native side write a second error
    /// string.
    /// </summary>
    [DllImport("", EntryPoint="?ExtenSpy@@$$FYAHPAUStdString@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ExtenSpy(NativeBlock* PbxExtenSpyInfo, NativeBlock* PbxExtenSpyInfoResultError, NativeBlock* PbxExtenSpyInfoResultError2);

    [DllImport("", EntryPoint="?QueryExtenVoiceMsg@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenVoiceMsg(NativeBlock* PbxExten);

    [DllImport("", EntryPoint="?QueryExtenStatus@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenStatus(NativeBlock* PbxExten);

    [DllImport("", EntryPoint="?QueryCurrentTone@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryCurrentTone(NativeBlock* PbxExtenInfo, NativeBlock* PbxExtenInfoResultError);

    /// <summary>
    /// Enable and CallerIsQueue are Int32 flags, not bool, because the native export takes ints.
    /// Passing a managed bool here would change the stack layout.
    /// </summary>
    [DllImport("", EntryPoint="?SyncMsg@@$$FYAHPAUStdString@@H000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SyncMsg(NativeBlock* PbxExten, Int32 Enable, NativeBlock* PbxExtenSyncMsgInfoResultError, Int32 CallerIsQueue, NativeBlock* Queue, NativeBlock* PbxExtenSyncMsgInfoResultError2);

    [DllImport("", EntryPoint="?QueryQueue@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryQueue(NativeBlock* PbxQueue);

    [DllImport("", EntryPoint="?SetHoldTone@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetHoldTone(NativeBlock* PbxExten, NativeBlock* PbxExtenSetToneInfoResultError);

    [DllImport("", EntryPoint="?SetTransTone@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetTransTone(NativeBlock* PbxExten, NativeBlock* PbxExtenSetToneInfoResultError);

    /// <summary>
    /// Enable and QueueEvent are Int32 values placed between two blocks. Their position in the list
    /// must follow the native signature exactly.
    /// </summary>
    [DllImport("", EntryPoint="?SetQueueCRBT@@$$FYAHPAUStdString@@0HH0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetQueueCRBT(NativeBlock* PbxQueue, NativeBlock* PbxExte, Int32 Enable, Int32 QueueEvent, NativeBlock* PbxExtenSetToneInfoBakcolor);

    [DllImport("", EntryPoint="?QueryNightExten@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryNightExten(NativeBlock* FxOutExtenInfo);

    /// <summary>
    /// Exported unmangled, unlike most entries. The result arrives through QueryOutRoutesCallback.
    /// </summary>
    [DllImport("", EntryPoint="QueryOutRoutes", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryOutRoutes();

    /// <summary>
    /// Takes no arguments on the managed side. The result arrives through QueryOperatorsCallback.
    /// </summary>
    [DllImport("", EntryPoint="?QueryOperators@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryOperators();

    /// <summary>
    /// Matched by TransSwitchCallback, which reads seven string fields and a success byte.
    /// </summary>
    [DllImport("", EntryPoint="?TransSwitch@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 TransSwitch(NativeBlock* PbxUserInfo, NativeBlock* PbxTransSwitchInfoResultError, NativeBlock* PbxTransSwitchInfoResultError2, NativeBlock* PbxTransSwitchInfoResultError3);

    [DllImport("", EntryPoint="?ChangePassword@@$$FYAHPAUStdString@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ChangePassword(NativeBlock* PbxUser, NativeBlock* PbxUserInfoResultError, NativeBlock* PbxUserInfoResultError2);

    /// <summary>
    /// Has no arguments and is fired by BsConfigApp, which ignores its status.
    /// </summary>
    [DllImport("", EntryPoint="?ConfigApp@@$$FYAHXZ", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConfigApp();

    [DllImport("", EntryPoint="?SetGroupAlarmClock@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetGroupAlarmClock(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResultError);

    [DllImport("", EntryPoint="?SetExtName@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetExtName(NativeBlock* PbxExtenNameInfo, NativeBlock* PbxExtenNameInfoResultError);

    [DllImport("", EntryPoint="?SetExtAlarmClock@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetExtAlarmClock(NativeBlock* PbxAlarmInfo, NativeBlock* PbxAlarmInfoResultError);

    /// <summary>
    /// The second argument is an Int32, not a string block, despite its Error-like name.
    /// </summary>
    [DllImport("", EntryPoint="?DeleteGroup@@$$FYAHPAUStdString@@H@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 DeleteGroup(NativeBlock* PbxConfDeleteGroupInfo, Int32 PbxConfDeleteGroupInfoError);

    [DllImport("", EntryPoint="?VoiceMessage@@$$FYAHPAUStdString@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 VoiceMessage(NativeBlock* PbxInfo, NativeBlock* PbxInfoResultError, NativeBlock* PbxInfoCallerError);

    [DllImport("", EntryPoint="?CancelCallOut@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CancelCallOut(NativeBlock* PbxCallInfo, NativeBlock* PbxCallInfoResultError);

    /// <summary>
    /// The reply comes back through CallOutCallback, or through CancelCallOutCallback for
    /// CancelCallOut.
    /// </summary>
    [DllImport("", EntryPoint="?CallOut@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CallOut(NativeBlock* PbxCallInfo, NativeBlock* PbxCallInfoResultError, NativeBlock* PbxCallInfoResultError2, NativeBlock* PbxCallInfoResultError3);

    [DllImport("", EntryPoint="?ClearExtStatus@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ClearExtStatus(NativeBlock* PbxExten);

    [DllImport("", EntryPoint="?AnsQueCallin@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 AnsQueCallin(NativeBlock* User, NativeBlock* ToExten, NativeBlock* Queue, NativeBlock* UserResultError);

    [DllImport("", EntryPoint="?Pickup@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 Pickup(NativeBlock* PbxCallInfo, NativeBlock* PbxMsgResult);

    [DllImport("", EntryPoint="?CancelHold@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CancelHold(NativeBlock* User, NativeBlock* Exten, NativeBlock* Phone, NativeBlock* UserResultError);

    [DllImport("", EntryPoint="?Hold@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 Hold(NativeBlock* User, NativeBlock* Exten, NativeBlock* Phone, NativeBlock* UserResultError);

    [DllImport("", EntryPoint="?CancelForceBreak@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CancelForceBreak(NativeBlock* PbxForceBreak, NativeBlock* PbxForceBreakResultError);

    [DllImport("", EntryPoint="?ForceBreak@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ForceBreak(NativeBlock* PbxForceBreak, NativeBlock* PbxForceBreakResultError, NativeBlock* PbxForceBreakResultError2, NativeBlock* PbxForceBreakResultError3);

    [DllImport("", EntryPoint="?CancelForceInsert@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CancelForceInsert(NativeBlock* PbxForceInsert, NativeBlock* PbxForceInsertResultError);

    [DllImport("", EntryPoint="?ForceInsert@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ForceInsert(NativeBlock* PbxForceInsert, NativeBlock* PbxForceInsertResultError, NativeBlock* PbxForceInsertResultError2, NativeBlock* PbxForceInsertResultError3);

    [DllImport("", EntryPoint="?CancelTransfer@@$$FYAHPAUStdString@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CancelTransfer(NativeBlock* User, NativeBlock* Phone1, NativeBlock* Phone1ResultError);

    /// <summary>
    /// Transfer takes three blocks with no error block. Its result is reported only through
    /// TransferCallback.
    /// </summary>
    [DllImport("", EntryPoint="?Transfer@@$$FYAHPAUStdString@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 Transfer(NativeBlock* User, NativeBlock* FromExten, NativeBlock* ToExten);

    /// <summary>
    /// Paging query. PageNum and Total are plain ints. The rows come back as one string in
    /// RecordInfo through QueryOperationLogCallback.
    /// </summary>
    [DllImport("", EntryPoint="?QueryOperationLog@@$$FYAHPAUStdString@@0HPAU2@0HH00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryOperationLog(NativeBlock* Start, NativeBlock* Stop, Int32 AllRecords, NativeBlock* Type, Int32 PageNum, NativeBlock* Option, Int32 Exact, Int32 Duty, Int32 Total);

    /// <summary>
    /// Same paging pattern as above. The result arrives through QueryAlarmResultLogCallback.
    /// </summary>
    [DllImport("", EntryPoint="?QueryAlarmResultLog@@$$FYAHPAUStdString@@0HH0HH@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryAlarmResultLog(NativeBlock* Start, NativeBlock* Stop, Int32 AllRecords, Int32 Pickup, NativeBlock* Option, Int32 PageNum, Int32 Total);

    /// <summary>
    /// Mode comes first as an int here, unlike the string-first queries. The result arrives through
    /// QueryExtenDndCallback.
    /// </summary>
    [DllImport("", EntryPoint="?QueryExtenDND@@$$FYAHH0H00H@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenDND(Int32 Mode, NativeBlock* Option, Int32 PageNum, Int32 AllRecords, Int32 Total);

    /// <summary>
    /// The result arrives through QueryExtenClockCallback, which uses the same RecordInfo layout.
    /// </summary>
    [DllImport("", EntryPoint="?QueryExtenClock@@$$FYAHH0H00H@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenClock(Int32 Mode, NativeBlock* Option, Int32 PageNum, Int32 AllRecords, Int32 Total);

    /// <summary>
    /// Eleven positional arguments. CallType is passed as an Int32, matching a native enum
    /// parameter. The result arrives through QueryCallListCallback.
    /// </summary>
    [DllImport("", EntryPoint="?QueryCallList@@$$FYAHPAUStdString@@000W4WebFlag@Bridge@RENRARENLib@@0HHPAU2@0HHH@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryCallList(NativeBlock* PbxRecordInfo, NativeBlock* DirectionalExten, NativeBlock* StartTime, NativeBlock* StopTime, NativeBlock* Option, Int32 CallType, NativeBlock* CompCallDuration, Int32 LogicCondition, NativeBlock* OutRing, Int32 PageNum, Int32 AllRecords);

    [DllImport("", EntryPoint="?QueryGroupExten@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryGroupExten(NativeBlock* PbxGroupInfo);

    [DllImport("", EntryPoint="?QueryGroupRelevance@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryGroupRelevance(NativeBlock* PbxGroupInfo);

    [DllImport("", EntryPoint="?QueryGroupInfo@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryGroupInfo(NativeBlock* PbxGroupInfo);

    [DllImport("", EntryPoint="?QueryExtenInfo@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryExtenInfo(NativeBlock* PbxExten);

    /// <summary>
    /// Exported unmangled. The result is one string delivered to QueryAllExtensCallback.
    /// </summary>
    [DllImport("", EntryPoint="QueryAllExtens", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QueryAllExtens();

    [DllImport("", EntryPoint="?ResumeService@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ResumeService(NativeBlock* PbxServiceInfoGroup);

    [DllImport("", EntryPoint="?PauseService@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 PauseService(NativeBlock* PbxServiceInfoGroup);

    /// <summary>
    /// IsMonitor and IsHangup are Int32 flags. Nonzero means set.
    /// </summary>
    [DllImport("", EntryPoint="?QuitGroup@@$$FYAHPAUStdString@@00HH@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 QuitGroup(NativeBlock* PbxUserInfo, NativeBlock* PbxUserNewGroup, Int32 IsMonitor, Int32 IsHangup);

    /// <summary>
    /// Ext_Limit is passed by value as a native enum, so its underlying size must stay 32-bit.
    /// </summary>
    [DllImport("", EntryPoint="?JoinGroup@@$$FYAHPAUStdString@@0W4Tag_Limit@Bridge@RENRARENLib@@H@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 JoinGroup(NativeBlock* PbxUserInfo, NativeBlock* PbxUserInfoResultError, Ext_Limit ExtLimit, Int32 AssignExten);

    /// <summary>
    /// Mixes blocks, ints and two native enums. NigthType is an Int32, and Limit and Dnd must keep
    /// the native enum width.
    /// </summary>
    [DllImport("", EntryPoint="?SetGroupProp@@$$FYAHPAUStdString@@00HW4Tag_Limit@Bridge@RENRARENLib@@W4Tag_Ext_Dnd@34@000HHPAU2@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetGroupProp(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResultError, Int32 NigthType, Ext_Limit Limit, Ext_Dnd_Status Dnd, NativeBlock* Welcome, NativeBlock* MoreInfomation, Int32 ExtenMinimum, Int32 ExtenMaximum);

    [DllImport("", EntryPoint="?SetGroupDnd@@$$FYAHPAUStdString@@W4Tag_Ext_Dnd@Bridge@RENRARENLib@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetGroupDnd(NativeBlock* PbxConfGroupInfo, Ext_Dnd_Status Dnd, NativeBlock* PbxConfGroupInfoDndError, NativeBlock* PbxConfGroupInfoDndError2);

    [DllImport("", EntryPoint="?SetGroupLimit@@$$FYAHPAUStdString@@W4Tag_Limit@Bridge@RENRARENLib@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetGroupLimit(NativeBlock* PbxConfGroupInfo, Ext_Limit Limit);

    /// <summary>
    /// The reply arrives through CreateGroupCallback, which reads Limit, Dnd and the two ints back
    /// from the record.
    /// </summary>
    [DllImport("", EntryPoint="?CreateGroup@@$$FYAHPAUStdString@@W4Tag_Limit@Bridge@RENRARENLib@@W4Tag_Ext_Dnd@34@HH@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 CreateGroup(NativeBlock* PbxConfGroupInfo, Ext_Limit Limit, Ext_Dnd_Status Dnd, Int32 SetExten, Int32 RecCall);

    [DllImport("", EntryPoint="?SetGroupRelation@@$$FYAHPAUStdString@@0HHH@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetGroupRelation(NativeBlock* PbxConfGroupInfo, NativeBlock* PbxConfGroupInfoResultError, Int32 OnOff, Int32 AssignExten, Int32 UpdateRecCall);

    [DllImport("", EntryPoint="?SetExtProp@@$$FYAHPAUStdString@@W4Tag_Limit@Bridge@RENRARENLib@@00W4Tag_Ext_Dnd@34@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetExtProp(NativeBlock* PbxExtenInfo, Ext_Limit Limit, NativeBlock* Welcome, Ext_Dnd_Status Dnd, NativeBlock* WelcomeResultError);

    [DllImport("", EntryPoint="?SetExtDndStatus@@$$FYAHPAUStdString@@W4Tag_Ext_Dnd@Bridge@RENRARENLib@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetExtDndStatus(NativeBlock* PbxExtenInfo, Ext_Dnd_Status Dnd, NativeBlock* PbxConfGroupInfoDndError, NativeBlock* PbxConfGroupInfoDndError2);

    /// <summary>
    /// TransferType must use the same numeric values as the native enum. The callback casts the raw
    /// int back to the managed type.
    /// </summary>
    [DllImport("", EntryPoint="?SetNightTransfer@@$$FYAHPAUStdString@@W4Tag_Ext_Night_Transfer_Type@Bridge@RENRARENLib@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetNightTransfer(NativeBlock* PbxExtenInfo, Ext_Night_Transfer_Type TransferType, NativeBlock* PbxExtenInfoResultError);

    [DllImport("", EntryPoint="?SetNightService@@$$FYAHPAUStdString@@W4Tag_Ext_Use@Bridge@RENRARENLib@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetNightService(NativeBlock* PbxExtenInfo, Ext_Use Switch);

    [DllImport("", EntryPoint="?SetExtLimit@@$$FYAHPAUStdString@@W4Tag_Limit@Bridge@RENRARENLib@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 SetExtLimit(NativeBlock* PbxExtenInfo, Ext_Limit Limit);

    [DllImport("", EntryPoint="?BindPhoneNum@@$$FYAHPAUStdString@@000@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 BindPhoneNum(NativeBlock* PbxUserInfo, NativeBlock* PbxUserInfoResultError, NativeBlock* PbxUserInfoResultUserIPPhoneError, NativeBlock* PbxUserInfoResultUserIPPhoneError2);

    [DllImport("", EntryPoint="?ReBindPhone@@$$FYAHPAUStdString@@00@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ReBindPhone(NativeBlock* PbxUserInfo, NativeBlock* PbxUserInfoResultError, NativeBlock* PbxUserInfoResultUserIPPhoneError);

    /// <summary>
    /// Exported unmangled. It is called from BsDisConnectSocket, which discards its status.
    /// </summary>
    [DllImport("", EntryPoint="DisConnectPbxSocket", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 DisConnectPbxSocket();

    /// <summary>
    /// The result arrives through ConnectPbxSocketCallback as a single bool.
    /// </summary>
    [DllImport("", EntryPoint="?ConnectPbxSocket@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 ConnectPbxSocket(NativeBlock* PbxConnectError);

    /// <summary>
    /// The result arrives through HeartBeatCallback. The second block receives a start-time string
    /// from the native side.
    /// </summary>
    [DllImport("", EntryPoint="?HeartBeat@@$$FYAHPAUStdString@@0@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 HeartBeat(NativeBlock* PbxHeartBeatError, NativeBlock* PbxHeartBeatResultStarttime);

    [DllImport("", EntryPoint="?Logout@@$$FYAHPAUStdString@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 Logout(NativeBlock* PbxUserInfo);

    /// <summary>
    /// Registers the native event object that drives every callback in Module1.cs. No callback
    /// fires before this call.
    /// </summary>
    [DllImport("", EntryPoint="?InitService@@$$FYAHPAUCPbxServiceEvent@@@Z", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 InitService(CPbxServiceEvent* CPbxServiceEvent1);
}
