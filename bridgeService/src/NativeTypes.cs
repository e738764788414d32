/*
 * Declares the client library's types for P/Invoke. The records and enums have sizes but no
 * fields, the string block names only its text pointer, a few handle types have neither fields nor
 * size, and a static holder keeps the sink that callbacks report to. The declared sizes let the
 * marshaller reserve buffers large enough for the native functions to fill.
 */
using System;
using System.Runtime.InteropServices;

// The native types of the exchange's client library that Module1 uses. The records are opaque:
// Module1 reads them at fixed byte offsets, so each is only as large as those offsets require.
namespace StandardTypes
{
    /// <summary>
    /// The library's 28-byte string block. Its first field points to the zero-terminated ANSI text
    /// the block owns (allocated by CreateString, freed by ReleaseString); CStr returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    public struct NativeBlock
    {
        /// <summary>
        /// Only the start of the block is named; the rest of the 28 bytes has no managed field and
        /// can be reached only by offset.
        /// </summary>
        public IntPtr Text;
    }

    /// <summary>
    /// Has no fields and no declared size, so managed code neither reads nor writes anything inside
    /// it.
    /// </summary>
    public struct CSinkService { }

    // Passed by value to the native functions, so they keep the native enums' 32-bit width.
    public enum Ext_Limit { }
    /// <summary>
    /// These enums declare no named members: each value from the library is held as a cast number,
    /// and any 32-bit value is accepted.
    /// </summary>
    public enum Ext_Dnd_Status { }
    public enum Ext_Night_Transfer_Type { }
    public enum Ext_Use { }

    /// <summary>
    /// Each record is Sequential with a Size and no fields, so Marshal.SizeOf returns the declared
    /// Size. Reading at a larger offset needs a larger Size here first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct AlarmReportInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 144)] public struct AnsQueInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 172)] public struct BindInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 224)] public struct CDRInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 140)] public struct CallInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 144)] public struct CallOutInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 88)] public struct CancelExtenSpyInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct ChangePswInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct ChangeRoomInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 120)] public struct CheckInInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct ConfListenInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 140)] public struct ConfMemberInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct ConfSpeakInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct ConfTimeUpdateInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct ConveneConfInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 104)] public struct CreateGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 88)] public struct CurrentToneInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 92)] public struct DeleteGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct ExtAlarmInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 88)] public struct ExtenCleanInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 216)] public struct ExtenInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct ExtenNameInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct ExtenSpyInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 140)] public struct ExtenStatusInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 144)] public struct ForceBreakInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 144)] public struct ForceInsertInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct GroupAlarmInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 100)] public struct GroupExtenInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 108)] public struct GroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 60)] public struct GroupRelevanceInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 144)] public struct HoldInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct InviteConfUsersInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 148)] public struct JoinGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 84)] public struct KickConfUsersInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 120)] public struct LinkGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct LogoutInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 56)] public struct MeetmeEndInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 60)] public struct OperatorInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct OutRoutesInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 88)] public struct PickupInfo { }
    /// <summary>
    /// Declared without a StructLayout size, like CSinkService.
    /// </summary>
    public struct QueryConfGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 152)] public struct QueueCRBTInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 88)] public struct QueueInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 176)] public struct QuitGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 48)] public struct RecordInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 60)] public struct ServiceInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 224)] public struct SetConfGroupInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 148)] public struct SetExtDndInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 92)] public struct SetExtLimitInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 216)] public struct SetGroupPropInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 120)] public struct SetNightExtenInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 64)] public struct SetNightServiceInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 120)] public struct SyncMsgInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 116)] public struct ToneInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 200)] public struct TransSwitchInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 200)] public struct TransferInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 56)] public struct UpdateAlarmInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 36)] public struct UpdateVoiceMessageInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 88)] public struct VoiceMessageInfo { }
    [StructLayout(LayoutKind.Sequential, Size = 60)] public struct WaitQueueInfo { }

}

/// <summary>
/// Declared in the global namespace, with no fields and no size.
/// </summary>
public struct CPbxServiceEvent { }

/// <summary>
/// Named after the windows.h struct that HINSTANCE points to, so a pointer to it stands for a
/// module instance handle.
/// </summary>
public struct HINSTANCE__ { }

/// <summary>
/// Holds the sink that Module1's callbacks report to; BsInitService creates it.
/// </summary>
internal static class WPFHost
{
    /// <summary>
    /// Static, so one sink serves the whole process. It stays null until BsInitService sets it, so
    /// callbacks must not report before that.
    /// </summary>
    public static RENRAREN.SinkBridgeService sinkService;
}
