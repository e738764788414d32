/*
 * Declares Win32 imports for loading a library from a wide-character path and for converting text
 * between UTF-16 and a multibyte code page, plus a ThisCall import from bridgeService.dll that
 * acts on a CPbxServiceEvent object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 0626, 0437, 0535

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns null on failure, and SetLastError keeps the reason readable through
    /// Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("kernel32", EntryPoint="LoadLibraryW", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern HINSTANCE__* LoadLibraryW(char* arg0);

    /// <summary>
    /// With MultiByteBufBytes set to 0, the function writes nothing and returns the needed byte
    /// count, which lets a caller size the buffer before a second, converting call.
    /// </summary>
    [DllImport("kernel32", EntryPoint="WideCharToMultiByte", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 WideCharToMultiByte(UInt32 CodePage, UInt32 WriteFlags, char* WideCharStr, Int32 NumChars, sbyte* MultiByteStr, Int32 MultiByteBufBytes, sbyte* DefaultCharUsed_Param, Int32* DefaultCharUsed_Flag);

    [DllImport("kernel32", EntryPoint="MultiByteToWideChar", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern Int32 MultiByteToWideChar(UInt32 CodePage, UInt32 WriteFlags, sbyte* MultiByteStr, Int32 NumChars, char* WideCharStr, Int32 MultiByteBufBytes);

    /// <summary>
    /// ThisCall passes the first argument as the object pointer, so CPbxServiceEvent_Param is the
    /// instance the native method acts on.
    /// </summary>
    [DllImport("bridgeService.dll", EntryPoint="??1RENRARENLib@@$$FQAE@XZ", CallingConvention=CallingConvention.ThisCall, SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CPbxServiceEvent* DestroyServiceEvent(CPbxServiceEvent* CPbxServiceEvent_Param);
}
