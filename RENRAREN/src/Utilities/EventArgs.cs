/*
 * Defines a family of event-argument types, each deriving from EventArgs, that carry the details
 * or outcome of a telephony or administration operation, such as a group change, a call, a
 * transfer, a query or an alarm update. Every class follows the same pattern: its constructor
 * copies its parameters into readonly fields, and a getter writes those fields back out through
 * ref parameters, normally in the constructor's order. The getter is usually GetInfo, with
 * GetWaitInfo and GetHd as the two exceptions. No class checks or trims its inputs, and only
 * ExtStatusChangeEventArgs converts a value, turning a numeric status string into CsExtStatus.
 * Fields are assigned only in constructors, so the values read back never change after an instance
 * is created.
 */
using System;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// Carries the result of linking a group: the group, a relevance string, an error message, a
    /// total count, the operator and a success flag. Nothing is derived, so total is stored exactly
    /// as passed, whether it is zero or negative.
    /// </summary>
    class LinkGroupEventArgs : EventArgs
    {
        readonly String _mStrGroup;
        readonly String _mStrReleavance;
        readonly String _mStrErrMsg;
        readonly Int32 _mTotal;
        readonly String _mStrOperator;
        readonly Boolean _mBSuccess;
        /// <summary>
        /// Accepts any values, including null strings, and stores each one unchanged.
        /// </summary>
        public LinkGroupEventArgs(String strGroup, String strReleavance, String strErrMsg, Int32 total, String strOperator, Boolean bSuccess)
        {
            _mStrGroup = strGroup;
            _mStrReleavance = strReleavance;
            _mStrErrMsg = strErrMsg;
            _mTotal = total;
            _mStrOperator = strOperator;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// The caller must definitely assign every ref argument before the call, because C#
        /// requires this for ref parameters. Every argument is then overwritten, so its prior value
        /// is discarded. The argument order matches the constructor, which keeps a caller's
        /// variable list symmetrical with the raising side.
        /// </summary>
        public void GetInfo(ref String strGroup, ref String strReleavance, ref String strErrMsg, ref Int32 total, ref String strOperator, ref Boolean bSuccess)
        {
            strGroup = _mStrGroup;
            strReleavance = _mStrReleavance;
            strErrMsg = _mStrErrMsg;
            total = _mTotal;
            strOperator = _mStrOperator;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries the result of deleting a group. The fields declare the operator before the integer,
    /// but the constructor and GetInfo both take group, integer, operator, message and flag in that
    /// order. Positional callers must follow the parameter order, not the field order.
    /// </summary>
    class DeleteGroupEventArgs : EventArgs
    {
        readonly String _mStrGroup;
        readonly String _mStrOperator;
        /// <summary>
        /// Plain Int32 stored as given. No range or meaning is enforced here, so any value the
        /// raiser passes reaches the handler.
        /// </summary>
        readonly Int32 _mIKeepExtenInfo;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        /// <summary>
        /// The integer is the second parameter here even though it is assigned third below.
        /// Assignment order inside the body has no effect on what GetInfo returns.
        /// </summary>
        public DeleteGroupEventArgs(String strGroup, Int32 iKeepExtenInfo, String strOperator, String strErrMsg, Boolean bSuccess)
        {
            _mStrGroup = strGroup;
            _mStrOperator = strOperator;
            _mIKeepExtenInfo = iKeepExtenInfo;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strGroup, ref Int32 iKeepExtenInfo, ref String strOperator, ref String strErrMsg, ref Boolean bSuccess)
        {
            strGroup = _mStrGroup;
            strOperator = _mStrOperator;
            iKeepExtenInfo = _mIKeepExtenInfo;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries the result of moving an extension between groups. It holds the extension, the group
    /// quit, the group joined, a CsExtLimit value, a sync-limit string, the operator, a message and
    /// a success flag.
    /// </summary>
    class QuitGroupEventArgs : EventArgs
    {
        readonly String _mStrExt;
        readonly String _mStrQuitGroup;
        readonly String _mStrJoinGroup;
        /// <summary>
        /// Holds the CsExtLimit passed as eJoinLimit. It is the only value in this class that is
        /// neither a string nor a flag.
        /// </summary>
        readonly CsExtLimit _mStrJoinLimit;
        /// <summary>
        /// The sync limit stays a string. Unlike the join limit, it is never turned into a typed
        /// value, so readers get whatever text the raiser supplied.
        /// </summary>
        readonly String _mSyncLimit;
        readonly String _mStrOperator;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public QuitGroupEventArgs(String strExt, String strQuitGroup, String strJoinGroup, CsExtLimit eJoinLimit, String syncLimit,
            String strOperator, String strErrMsg, Boolean bSuccess)
        {
            _mStrExt = strExt;
            _mStrQuitGroup = strQuitGroup;
            _mStrJoinGroup = strJoinGroup;
            _mStrJoinLimit = eJoinLimit;
            _mSyncLimit = syncLimit;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// Eight ref outputs in constructor order. eJoinLimit comes back as the same CsExtLimit
        /// value that was stored.
        /// </summary>
        public void GetInfo(ref String strExt, ref String strQuitGroup, ref String strJoinGroup, ref CsExtLimit eJoinLimit, ref
            String syncLimit, ref String strOperator, ref String strErrMsg, ref Boolean bSuccess)
        {
            strExt = _mStrExt;
            strQuitGroup = _mStrQuitGroup;
            strJoinGroup = _mStrJoinGroup;
            eJoinLimit = _mStrJoinLimit;
            syncLimit = _mSyncLimit;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries the result of setting a group's alarm. The alarm is kept as the raw string passed
    /// in, and nothing parses or validates it.
    /// </summary>
    class SetGroupAlarmEventArgs : EventArgs
    {
        readonly String _mStrGroup;
        readonly String _mStrAlarm;
        readonly String _mStrOperator;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public SetGroupAlarmEventArgs(String strGroup, String strAlarm, String strOperator, String strErrMsg, Boolean bSuccess)
        {
            _mStrGroup = strGroup;
            _mStrAlarm = strAlarm;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strGroup, ref String strAlarm, ref String strOperator, ref String strErrMsg, ref Boolean bSuccess)
        {
            strGroup = _mStrGroup;
            strAlarm = _mStrAlarm;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Same shape as SetGroupAlarmEventArgs, but keyed by extension rather than group. Because the
    /// two are distinct types, a handler declared for one cannot receive the other.
    /// </summary>
    class SetExtAlarmEventArgs : EventArgs
    {
        readonly String _mStrExt;
        readonly String _mStrAlarm;
        readonly String _mStrOperator;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public SetExtAlarmEventArgs(String strExt, String strAlarm, String strOperator, String strErrMsg, Boolean bSuccess)
        {
            _mStrExt = strExt;
            _mStrAlarm = strAlarm;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strExt, ref String strAlarm, ref String strOperator, ref String strErrMsg, ref Boolean bSuccess)
        {
            strExt = _mStrExt;
            strAlarm = _mStrAlarm;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a caller, the caller's id, a CsCallStatus and a boolean named bJoin. All four are
    /// passed through unchanged.
    /// </summary>
    class CallWaitQueueEventArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly CsCallStatus _mStatus;
        readonly Boolean _mBJoinQueue;
        /// <summary>
        /// The parameter strCallerID feeds the field _mStrCallerId. Case differs, but the value is
        /// the same.
        /// </summary>
        public CallWaitQueueEventArgs(String strCaller, String strCallerID, CsCallStatus status, Boolean bJoin)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerID;
            _mStatus = status;
            _mBJoinQueue = bJoin;
        }
        /// <summary>
        /// The getter is named GetWaitInfo rather than GetInfo, so code written against the other
        /// classes' pattern must use this name here.
        /// </summary>
        public void GetWaitInfo(ref String strCaller, ref String strCallerID, ref CsCallStatus status, ref Boolean bJoin)
        {
            strCaller = _mStrCaller;
            strCallerID = _mStrCallerId;
            status = _mStatus;
            bJoin = _mBJoinQueue;
        }
    }

    /// <summary>
    /// Carries every extension as one string. Any splitting into individual extensions is left to
    /// the reader, and a null passed in comes back as null.
    /// </summary>
    class QueryAllExtsEventArgs : EventArgs
    {
        readonly String _mStrExts;
        public QueryAllExtsEventArgs(String strExts)
        {
            _mStrExts = strExts;
        }
        public void GetInfo(ref String strExts)
        {
            strExts = _mStrExts;
        }
    }

    /// <summary>
    /// Carries a phone number, an error message, a success flag and a pause flag. The two flags are
    /// independent, so every combination of true and false can be stored.
    /// </summary>
    class ServiceEventArgs : EventArgs
    {
        readonly String _mStrPhoneNum;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        readonly Boolean _mBPause;
        public ServiceEventArgs(String strPhoneNum, String strErrMsg, Boolean bSuccess, Boolean bPause)
        {
            _mStrPhoneNum = strPhoneNum;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
            _mBPause = bPause;
        }
        /// <summary>
        /// The strPhoeNum parameter receives the stored phone number, _mStrPhoneNum.
        /// </summary>
        public void GetInfo(ref String strPhoeNum, ref String strErrMsg, ref Boolean bSuccess, ref Boolean bPause)
        {
            strPhoeNum = _mStrPhoneNum;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
            bPause = _mBPause;
        }
    }

    /// <summary>
    /// The only class with several constructors and several getters. Each constructor fills a
    /// different subset of the five fields and leaves the rest at their default of null.
    /// </summary>
    class CallEventArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrCallee;
        readonly String _mStrCalleeId;
        readonly String _mStrTime;
        /// <summary>
        /// Sets only caller and callee, so both ids and the time stay null.
        /// </summary>
        public CallEventArgs(String strCaller, String strCallee)
        {
            _mStrCaller = strCaller;
            _mStrCallee = strCallee;
        }
        /// <summary>
        /// Sets caller, callee and both ids, and leaves the time null.
        /// </summary>
        public CallEventArgs(String strCaller, String strCallerID, String strCallee, String strCalleeID)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerID;
            _mStrCallee = strCallee;
            _mStrCalleeId = strCalleeID;
        }
        /// <summary>
        /// Overload resolution picks this constructor for three string arguments and the id
        /// constructor for four. Passing ids with only three arguments therefore stores the third
        /// value as a time, not an id.
        /// </summary>
        public CallEventArgs(String strCaller, String strCallee, String strTime)
        {
            _mStrCaller = strCaller;
            _mStrCallee = strCallee;
            _mStrTime = strTime;
        }
        /// <summary>
        /// Reads caller and callee, which every constructor sets, so this overload never returns a
        /// field that was left unset.
        /// </summary>
        public void GetInfo(ref String strCaller, ref String strCallee)
        {
            strCaller = _mStrCaller;
            strCallee = _mStrCallee;
        }
        /// <summary>
        /// With four refs this returns the ids too. If the instance came from a constructor without
        /// ids, for example ("801", "802"), the two id outputs become null while caller and callee
        /// read "801" and "802".
        /// </summary>
        public void GetInfo(ref String strCaller, ref String strCallerID, ref String strCallee, ref String strCalleeID)
        {
            strCaller = _mStrCaller;
            strCallerID = _mStrCallerId;
            strCallee = _mStrCallee;
            strCalleeID = _mStrCalleeId;
        }
        /// <summary>
        /// Three refs return the time. It is null unless the three-string constructor built the
        /// instance.
        /// </summary>
        public void GetInfo(ref String strCaller, ref String strCallee, ref String strTime)
        {
            strCaller = _mStrCaller;
            strCallee = _mStrCallee;
            strTime = _mStrTime;
        }
    }

    /// <summary>
    /// Carries an outbound call's caller, caller id, callee, call id, error message and success
    /// flag. The call id is stored as given and nothing links it to the other values.
    /// </summary>
    class CallOutEventArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrCallee;
        readonly String _mStrCallId;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        /// <summary>
        /// Six positional parameters. The call id comes after the callee, and GetInfo keeps the
        /// same order.
        /// </summary>
        public CallOutEventArgs(String strCaller, String strCallerId, String strCallee, String strCallId, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrCallee = strCallee;
            _mStrCallId = strCallId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strCallee, ref String strCallId, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strCallee = _mStrCallee;
            strCallId = _mStrCallId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }
    /// <summary>
    /// Carries the caller, caller id, message and flag for a cancelled outbound call. No callee or
    /// call id is kept.
    /// </summary>
    class CancelCallOutEventArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public CancelCallOutEventArgs(String strCaller, String strCallerId, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries an extension status change: extension number, channel id, a CsExtStatus, the peer
    /// and the peer id. It is the only class that converts an input rather than storing it as
    /// passed.
    /// </summary>
    class ExtStatusChangeEventArgs : EventArgs
    {
        readonly String _mStrChannelId;
        readonly CsExtStatus _mStatus;
        readonly String _mStrPeer;
        readonly String _mStrPeerId;
        readonly String _mStrExtNum;
        /// <summary>
        /// Status arrives as a string and is converted before storage. The parameter order is
        /// extension, channel, status, peer, peer id, while the fields are declared with the
        /// channel first.
        /// </summary>
        public ExtStatusChangeEventArgs(String strExtNum, String strChannelId, String strStatus, String strPeer, String strPeerId)
        {
            _mStrExtNum = strExtNum;
            _mStrChannelId = strChannelId;
            // Convert.ToInt32 parses the string: "3" becomes 3, surrounding whitespace is
            // accepted, and a null string becomes 0. Non-numeric text throws FormatException, and
            // a number outside the Int32 range throws OverflowException. Either exception escapes
            // the constructor, so no instance is created. The resulting integer is then cast to
            // CsExtStatus.
            _mStatus = (CsExtStatus)Convert.ToInt32(strStatus);
            _mStrPeer = strPeer;
            _mStrPeerId = strPeerId;
        }
        /// <summary>
        /// eStatus receives the converted CsExtStatus, not the original string, so the text the
        /// raiser passed cannot be recovered from this object.
        /// </summary>
        public void GetInfo(ref String strExtNum, ref String strChannelId, ref CsExtStatus eStatus, ref String strPeer, ref String strPeerId)
        {
            strExtNum = _mStrExtNum;
            strChannelId = _mStrChannelId;
            eStatus = _mStatus;
            strPeer = _mStrPeer;
            strPeerId = _mStrPeerId;
        }
    }

    /// <summary>
    /// Carries one call detail record. Every value, including start, answer, end and duration, is
    /// kept as a string, and nothing computes the duration from the times.
    /// </summary>
    class ExtCDRArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallee;
        readonly String _mStrStart;
        readonly String _mStrAnswer;
        readonly String _mStrDur;
        readonly String _mStrEnd;
        readonly String _mStrDisposition;
        readonly String _mStrCall_type;
        /// <summary>
        /// The constructor takes end before duration, while the fields declare duration before end.
        /// Positional callers must pass the end time fifth and the duration sixth, or the two are
        /// silently swapped.
        /// </summary>
        public ExtCDRArgs(String strCaller, String strCallee, String strStart, String strAnswer,
            String strEnd, String strDur, String strDisposition, String strCall_type)
        {
            _mStrCaller = strCaller;
            _mStrCallee = strCallee;
            _mStrStart = strStart;
            _mStrAnswer = strAnswer;
            _mStrEnd = strEnd;
            _mStrDur = strDur;
            _mStrDisposition = strDisposition;
            _mStrCall_type = strCall_type;
        }
        /// <summary>
        /// This getter is named GetHd and returns end before duration, matching the constructor
        /// rather than the field order.
        /// </summary>
        public void GetHd(ref String strCaller, ref String strCallee, ref String strStart, ref String strAnswer, ref String strEnd,
            ref String strDur, ref String strDisposition, ref String strCall_type)
        {
            strCaller = _mStrCaller;
            strCallee = _mStrCallee;
            strStart = _mStrStart;
            strAnswer = _mStrAnswer;
            strEnd = _mStrEnd;
            strDur = _mStrDur;
            strDisposition = _mStrDisposition;
            strCall_type = _mStrCall_type;
        }
    }

    /// <summary>
    /// Carries the result of naming an extension: number, name, operator, message and success flag,
    /// all passed through.
    /// </summary>
    class ExtenNameEventArgs : EventArgs
    {
        readonly String _mStrExtNum;
        readonly String _mStrExtName;
        readonly String _mStrOperator;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public ExtenNameEventArgs(String strExtNum, String strExtName, String strOperator, String strErrMsg, Boolean bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mStrExtName = strExtName;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        public void GetInfo(ref String strExtNum, ref String strExtName, ref String strOperator, ref String strErrMsg, ref Boolean bSuccess)
        {
            strExtNum = _mStrExtNum;
            strExtName = _mStrExtName;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }
    /// <summary>
    /// Carries the outbound routes as a single string plus a success flag. A failed query can still
    /// carry whatever route string the raiser supplied.
    /// </summary>
    class QueryOutRoutesEventArgs : EventArgs
    {
        readonly String _mStrOutRoutes;
        readonly Boolean _mBSuccess;
        public QueryOutRoutesEventArgs(String strRoutes, Boolean bSuccess)
        {
            _mStrOutRoutes = strRoutes;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strRoutes, ref Boolean bSuccess)
        {
            strRoutes = _mStrOutRoutes;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a group, its extensions as one string, and a success flag. As with
    /// QueryAllExtsEventArgs, any splitting of the list happens in the reader.
    /// </summary>
    class QueryGroupExtEventArgs : EventArgs
    {
        readonly String _mStrGroup;
        readonly String _mStrExts;
        readonly Boolean _mBSuccess;
        public QueryGroupExtEventArgs(String strGroup, String strExts, Boolean bSuccess)
        {
            _mStrGroup = strGroup;
            _mStrExts = strExts;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strGroup, ref String strExts, ref Boolean bSuccess)
        {
            strGroup = _mStrGroup;
            strExts = _mStrExts;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// The largest carrier, with eleven values. It holds an extension's group, name, alarm, two
    /// Int32 message counts, a CsExtLimit, a CsExtDndStatus, DND start and end strings, and a
    /// success flag.
    /// </summary>
    class QueryExtenInfoArgs : EventArgs
    {
        readonly String _mStrExt;
        readonly String _mStrGroup;
        readonly String _mStrName;
        readonly String _mStrAlarm;
        readonly Int32 _mILeaveNewMessage;
        readonly Int32 _mILeaveOldMessage;
        readonly CsExtLimit _mELimit;
        readonly CsExtDndStatus _mEDnd;
        readonly String _mStrDndStart;
        readonly String _mStrDndEnd;
        readonly Boolean _mBSuccess;
        /// <summary>
        /// Long positional list in which neighbouring values share a type. Swapping the two message
        /// counts, or the DND start and end, still compiles and stores the values in the wrong
        /// fields.
        /// </summary>
        public QueryExtenInfoArgs(String strExt, String strGroup, String strName, String strAlarm, Int32 iLeaveNewMessage, Int32 iLeaveOldMessage, CsExtLimit eLimit, CsExtDndStatus eDnd, String strDndStart, String strDndEnd, Boolean bSuccess)
        {
            _mStrExt = strExt;
            _mStrGroup = strGroup;
            _mStrName = strName;
            _mStrAlarm = strAlarm;
            _mILeaveNewMessage = iLeaveNewMessage;
            _mILeaveOldMessage = iLeaveOldMessage;
            _mELimit = eLimit;
            _mEDnd = eDnd;
            _mStrDndStart = strDndStart;
            _mStrDndEnd = strDndEnd;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// Eleven ref outputs in exactly the constructor's order. The two counts come back as the
        /// same integers that were stored, with nothing summed or checked.
        /// </summary>
        public void GetInfo(ref String strExt, ref String strGroup, ref String strName, ref String strAlarm, ref Int32 iLeaveNewMessage, ref Int32 iLeaveOldMessage, ref CsExtLimit eLimit, ref CsExtDndStatus eDnd, ref String strDndStart, ref String strDndEnd, ref Boolean bSuccess)
        {
            strExt = _mStrExt;
            strGroup = _mStrGroup;
            strName = _mStrName;
            strAlarm = _mStrAlarm;
            iLeaveNewMessage = _mILeaveNewMessage;
            iLeaveOldMessage = _mILeaveOldMessage;
            eLimit = _mELimit;
            eDnd = _mEDnd;
            strDndStart = _mStrDndStart;
            strDndEnd = _mStrDndEnd;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a group's limit, DND status and window, two Int32 call values, a total count and a
    /// success flag.
    /// </summary>
    class QueryGroupInfoArgs : EventArgs
    {
        readonly String _mStrGroup;
        readonly CsExtLimit _mELimit;
        readonly CsExtDndStatus _mEDnd;
        readonly String _mStrDndStart;
        readonly String _mStrDndEnd;
        /// <summary>
        /// _mStrOutCallin and _mStrInCall hold Int32 values, not strings, despite their prefix.
        /// </summary>
        readonly Int32 _mStrOutCallin;
        readonly Int32 _mStrInCall;
        readonly Int32 _mITotalCount;
        readonly Boolean _mBSuccess;
        /// <summary>
        /// The two call values arrive as Int32 parameters named strOutCallin and strInCall, placed
        /// before iTotalCount. The total is stored independently and is never computed from them.
        /// </summary>
        public QueryGroupInfoArgs(String strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd, String strDndStart, String strDndEnd, Int32 strOutCallin, Int32 strInCall, Int32 iTotalCount, Boolean bSuccess)
        {
            _mStrGroup = strGroup;
            _mELimit = eLimit;
            _mEDnd = eDnd;
            _mStrDndStart = strDndStart;
            _mStrDndEnd = strDndEnd;
            _mStrOutCallin = strOutCallin;
            _mStrInCall = strInCall;
            _mITotalCount = iTotalCount;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// The same two integers come back as iOutCallin and inCall, in positions six and seven,
        /// matching the constructor.
        /// </summary>
        public void GetInfo(ref String strGroup, ref CsExtLimit eLimit, ref CsExtDndStatus eDnd, ref String strDndStart, ref String strDndEnd, ref Int32 iOutCallin, ref Int32 inCall, ref Int32 iTotalCount, ref Boolean bSuccess)
        {
            strGroup = _mStrGroup;
            eLimit = _mELimit;
            eDnd = _mEDnd;
            strDndStart = _mStrDndStart;
            strDndEnd = _mStrDndEnd;
            iOutCallin = _mStrOutCallin;
            inCall = _mStrInCall;
            iTotalCount = _mITotalCount;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a group, its relevance string and a success flag. Compared with LinkGroupEventArgs,
    /// it holds no operator, message or total.
    /// </summary>
    class GroupRelevanceArgs : EventArgs
    {
        readonly String _mStrGroup;
        readonly String _mStrRelevance;
        readonly Boolean _mBSuccess;
        public GroupRelevanceArgs(String strGroup, String strRelevance, Boolean bSuccess)
        {
            _mStrGroup = strGroup;
            _mStrRelevance = strRelevance;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strGroup, ref String strRelevance, ref Boolean bSuccess)
        {
            strGroup = _mStrGroup;
            strRelevance = _mStrRelevance;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a transfer's caller, callee, held party, caller id, held party's id, error message,
    /// error code and success flag. The error code is a separate string from the message, so a
    /// reader may get either, both or neither.
    /// </summary>
    class TransferArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallee;
        readonly String _mStrHold;
        readonly String _mStrCallerId;
        readonly String _mStrHoldId;
        readonly String _mStrErrMsg;
        readonly String _mStrErrCode;
        readonly Boolean _mBSuccess;
        /// <summary>
        /// The three parties come first, then the two ids, so the caller id is the fourth argument
        /// and the held party's id the fifth. GetInfo uses the same order.
        /// </summary>
        public TransferArgs(String strCaller, String strCallee, String strHold, String strCallerId, String strHoldId, String strErrMsg, String strErrCode, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallee = strCallee;
            _mStrHold = strHold;
            _mStrCallerId = strCallerId;
            _mStrHoldId = strHoldId;
            _mStrErrMsg = strErrMsg;
            _mStrErrCode = strErrCode;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallee, ref String strHold, ref String strCallerId, ref String strHoldId, ref String strErrMsg, ref String strErrCode, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallee = _mStrCallee;
            strHold = _mStrHold;
            strCallerId = _mStrCallerId;
            strHoldId = _mStrHoldId;
            strErrMsg = _mStrErrMsg;
            strErrCode = _mStrErrCode;
            bSuccess = _mBSuccess;
        }
    }
    /// <summary>
    /// Same four-value shape as CancelCallOutEventArgs, CancelForceInsertArgs and
    /// CancelForceBreakArgs. Keeping them as separate types stops a handler for one cancel action
    /// from receiving another.
    /// </summary>
    class CancelTransferArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public CancelTransferArgs(String strCaller, String strCallerId, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a forced insert's caller, caller id, callee, a mode string, a message and a success
    /// flag. The mode is stored as raw text and is never mapped to a typed value.
    /// </summary>
    class ForceInsertArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrCallee;
        readonly String _mMode;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public ForceInsertArgs(String strCaller, String strCallerId, String strCallee, String mode, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrCallee = strCallee;
            _mMode = mode;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strCallee, ref String mode, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strCallee = _mStrCallee;
            mode = _mMode;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Caller, caller id, message and flag for a cancelled forced insert, passed through unchanged.
    /// </summary>
    class CancelForceInsertArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public CancelForceInsertArgs(String strCaller, String strCallerId, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a forced break's caller, caller id, callee, message and success flag. The message
    /// parameter is stored in _mStrErrmsg and returned through strErrMsg.
    /// </summary>
    class ForceBreakArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrCallee;
        readonly String _mStrErrmsg;
        readonly Boolean _mBSuccess;
        public ForceBreakArgs(String strCaller, String strCallerId, String strCallee, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrCallee = strCallee;
            _mStrErrmsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strCallee, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strCallee = _mStrCallee;
            strErrMsg = _mStrErrmsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Caller, caller id, message and flag for a cancelled forced break, with the same layout as
    /// the other cancel carriers.
    /// </summary>
    class CancelForceBreakArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public CancelForceBreakArgs(String strCaller, String strCallerId, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallerId, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerId = _mStrCallerId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a voice message's caller, callee, caller id and success flag. Here the caller id is
    /// the third argument, after the callee, unlike most classes in this file where the id follows
    /// the caller.
    /// </summary>
    class VoiceMessageArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallee;
        readonly String _mStrCallerId;
        readonly Boolean _mBSuccess;
        public VoiceMessageArgs(String strCaller, String strCallee, String strCallerId, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallee = strCallee;
            _mStrCallerId = strCallerId;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallee, ref String strCallerId, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallee = _mStrCallee;
            strCallerId = _mStrCallerId;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries the result of clearing an extension: number, operator, message and success flag.
    /// </summary>
    class ExtenCleanArgs : EventArgs
    {
        readonly String _mStrExtNum;
        readonly String _mStrOperator;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public ExtenCleanArgs(String strExtNum, String strOperator, String strErrMsg, Boolean bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strExtNum, ref String strOperator, ref String strErrMsg, ref Boolean bSuccess)
        {
            strExtNum = _mStrExtNum;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a password change: user, old password, new password, message and flag. Both password
    /// strings are stored as passed and returned to any code that calls GetInfo on the instance.
    /// </summary>
    class ChangePasswordArgs : EventArgs
    {
        readonly String _mStrUser;
        readonly String _mStrOldPsw;
        readonly String _mStrNewPsw;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public ChangePasswordArgs(String strUser, String strOldPsw, String strNewPsw, String strErrMsg, Boolean bSuccess)
        {
            _mStrUser = strUser;
            _mStrOldPsw = strOldPsw;
            _mStrNewPsw = strNewPsw;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strUser, ref String strOldPsw, ref String strNewPsw, ref String strErrMsg, ref Boolean bSuccess)
        {
            strUser = _mStrUser;
            strOldPsw = _mStrOldPsw;
            strNewPsw = _mStrNewPsw;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries an extension and two Int32 counts, new and old. Neither count is checked or
    /// combined, so new 0 with old 5 is stored and returned as is.
    /// </summary>
    class UpdateVoiceMsgArgs : EventArgs
    {
        readonly String _mStrExt;
        readonly Int32 _mINew;
        readonly Int32 _mIOld;
        public UpdateVoiceMsgArgs(String strExt, Int32 iNew, Int32 iOld)
        {
            _mStrExt = strExt;
            _mINew = iNew;
            _mIOld = iOld;
        }
        public void GetInfo(ref String strExt, ref Int32 iNew, ref Int32 iOld)
        {
            strExt = _mStrExt;
            iNew = _mINew;
            iOld = _mIOld;
        }
    }
    /// <summary>
    /// Carries only an extension and an alarm string, with no success flag or message.
    /// </summary>
    class UpdateAlarmArgs : EventArgs
    {
        readonly String _mStrExt;
        readonly String _mStrAlarm;
        public UpdateAlarmArgs(String strExt, String strAlarm)
        {
            _mStrExt = strExt;
            _mStrAlarm = strAlarm;
        }
        public void GetInfo(ref String strExt, ref String strAlarm)
        {
            strExt = _mStrExt;
            strAlarm = _mStrAlarm;
        }
    }
    /// <summary>
    /// Like UpdateAlarmArgs, but with a result string instead of a boolean. The outcome is
    /// therefore text the reader must interpret.
    /// </summary>
    class AlarmReportArgs : EventArgs
    {
        readonly String _mStrExt;
        readonly String _mStrAlarm;
        readonly String _mStrResult;
        public AlarmReportArgs(String strExt, String strAlarm, String strResult)
        {
            _mStrExt = strExt;
            _mStrAlarm = strAlarm;
            _mStrResult = strResult;
        }
        public void GetInfo(ref String strExt, ref String strAlarm, ref String strResult)
        {
            strExt = _mStrExt;
            strAlarm = _mStrAlarm;
            strResult = _mStrResult;
        }
    }
    /// <summary>
    /// Carries one page of a list query: total, page number, page count, the records as one string,
    /// and a success flag. Nothing relates these numbers to one another, so total 0 with page 3 of
    /// 2 is stored exactly as given.
    /// </summary>
    class QueryListEventArgs : EventArgs
    {
        readonly Int32 _mITotal;
        readonly Int32 _mIPageNo;
        readonly Int32 _mIPageCnt;
        readonly String _mStrRecord;
        readonly Boolean _mBSuccess;
        public QueryListEventArgs(Int32 iTotal, Int32 iPageNo, Int32 iPageCnt, String strRecord, Boolean bSuccess)
        {
            _mITotal = iTotal;
            _mIPageNo = iPageNo;
            _mIPageCnt = iPageCnt;
            _mStrRecord = strRecord;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// The three integers come back in constructor order: total, page number, then page count.
        /// </summary>
        public void GetInfo(ref Int32 iTotal, ref Int32 iPageNo, ref Int32 iPageCnt, ref String strRecord, ref Boolean bSuccess)
        {
            iTotal = _mITotal;
            iPageNo = _mIPageNo;
            iPageCnt = _mIPageCnt;
            strRecord = _mStrRecord;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries a pickup's caller, callee, message and success flag, with no ids.
    /// </summary>
    class PickUpArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallee;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public PickUpArgs(String strCaller, String strCallee, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallee = strCallee;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        public void GetInfo(ref String strCaller, ref String strCallee, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallee = _mStrCallee;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// Carries an answered queued call's caller, caller id, callee, callee id, message and success
    /// flag. Each id follows its party, the same layout as the four-string CallEventArgs
    /// constructor.
    /// </summary>
    class AnswerQueCallinArgs : EventArgs
    {
        readonly String _mStrCaller;
        readonly String _mStrCallerId;
        readonly String _mStrCallee;
        readonly String _mStrCalleeId;
        readonly String _mStrErrMsg;
        readonly Boolean _mBSuccess;
        public AnswerQueCallinArgs(String strCaller, String strCallerId, String strCallee, String strCalleeId, String strErrMsg, Boolean bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrCallee = strCallee;
            _mStrCalleeId = strCalleeId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// Six ref outputs in constructor order. The id parameters are spelled with a capital D
        /// here, but they receive the same fields.
        /// </summary>
        public void GetInfo(ref String strCaller, ref String strCallerID, ref String strCallee, ref String strCalleeID, ref String strErrMsg, ref Boolean bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerID = _mStrCallerId;
            strCallee = _mStrCallee;
            strCalleeID = _mStrCalleeId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }
}
