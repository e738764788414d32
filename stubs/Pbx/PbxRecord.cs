// Stands in for the telephone exchange and its client library (the native half of
// bridgeService.dll): how the library lays out a reply record and hands it to Module1's callback,
// from its own thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using StandardTypes;

internal static unsafe partial class PbxExchange
{
    /// <summary>
    /// A Module1 callback taking one reply record, e.g. Module1.SetExtLimitCallback.
    /// </summary>
    internal delegate int Callback<T>(CSinkService* t, T* info) where T : unmanaged;

    // The service event registered by InitService; no callback fires before it.
    private static CSinkService* _sink;
    private static bool _registered;

    // Requests and the exchange's own events, done one at a time on the exchange's thread in the
    // order they came, each after the exchange's round trip: the answer arrives after the request
    // has returned and the screen has gone on with what follows it.
    private static readonly TimeSpan RoundTrip = TimeSpan.FromMilliseconds(100);
    private static readonly BlockingCollection<KeyValuePair<DateTime, Action>> Pending = new BlockingCollection<KeyValuePair<DateTime, Action>>();

    private static int Post(Action work)
    {
        Pending.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow + RoundTrip, work));
        return 0;
    }

    private static void Serve()
    {
        foreach (KeyValuePair<DateTime, Action> work in Pending.GetConsumingEnumerable())
        {
            TimeSpan wait = work.Key - DateTime.UtcNow;
            if (wait > TimeSpan.Zero)
            {
                Thread.Sleep(wait);
            }
            work.Value();
        }
    }

    /// <summary>
    /// Lays out a reply record of type T from (offset, value) pairs, strings as 28-byte string
    /// blocks, ints and enums as 4 bytes and bools as one byte, the rest zero, hands it to the
    /// callback and frees it when the callback returns.
    /// </summary>
    private static void Answer<T>(Callback<T> callback, params object[] fields) where T : unmanaged
    {
        if (!_registered)
        {
            return;
        }
        byte* record = (byte*)Marshal.AllocHGlobal(sizeof(T));
        var blocks = new List<IntPtr>();
        for (int i = 0; i < sizeof(T); i++)
        {
            record[i] = 0;
        }
        for (int i = 0; i < fields.Length; i += 2)
        {
            byte* at = record + (int)fields[i];
            switch (fields[i + 1] ?? string.Empty)
            {
                case string text:
                    Write(at, text);
                    blocks.Add((IntPtr)at);
                    break;
                case bool flag:
                    *at = flag ? (byte)1 : (byte)0;
                    break;
                default:
                    *(int*)at = Convert.ToInt32(fields[i + 1]);
                    break;
            }
        }
        try
        {
            callback(_sink, (T*)record);
        }
        finally
        {
            foreach (IntPtr block in blocks)
            {
                Module1.ReleaseString((NativeBlock*)block);
            }
            Marshal.FreeHGlobal((IntPtr)record);
        }
    }

    /// <summary>
    /// Builds a string block at the given place from the text's ANSI bytes (system code page).
    /// </summary>
    private static void Write(byte* at, string text)
    {
        fixed (byte* ansi = Encoding.Default.GetBytes(text + "\0"))
        {
            Module1.CreateString((NativeBlock*)at, (sbyte*)ansi);
        }
    }

    /// <summary>
    /// One page of a paged query: success at 0, total at 4, page number at 8, page size at 12 and
    /// the '&amp;'-terminated rows at 20.
    /// </summary>
    private static int Page(Callback<RecordInfo> callback, List<string> rows, int pageCount, int pageNo)
    {
        var page = new StringBuilder();
        int first = pageCount > 0 ? (Math.Max(pageNo, 1) - 1) * pageCount : 0;
        for (int i = first; i < rows.Count && (pageCount <= 0 || i < first + pageCount); i++)
        {
            page.Append(rows[i]).Append('&');
        }
        Answer(callback, 0, true, 4, rows.Count, 8, pageNo, 12, pageCount, 20, page.ToString());
        return 0;
    }
}
