/*
 * Defines read-only event-argument carriers for telephony operation results: hold and internal
 * call, barge-in and listen, cancelling barge-in, room change, check-in, transfer, call-record and
 * queue queries, queue and ringback tone settings, live call monitoring messages and current tone
 * lookups. Each class takes every value in its constructor and keeps it in readonly fields. Its
 * GetInfo method then hands all of them back at once through ref parameters, in the same order as
 * the constructor. Nothing is validated or derived, so nulls, empty strings and out-of-range codes
 * pass through unchanged. Whether the success flag agrees with the error text is left to whoever
 * builds the object.
 */
using System;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 内部呼叫及通话保持参数
    /// </summary>
    internal class HoldEventArgs : EventArgs
    {
        /// <summary>
        /// All six fields are assigned once in the constructor and never changed afterwards, so
        /// several handlers of one event read identical values from the same instance.
        /// </summary>
        private readonly string _mStrCaller;                   // 当前拨打话机
        private readonly string _mStrCallerId;                 // 当前拨打话机名称
        private readonly string _mStrCallee;                   // 被拨打话机
        private readonly string _mStrCalleeId;                 // 被拨打话机名称
        private readonly string _mStrErrMsg;                   // 错误信息
        private readonly bool _mBSuccess;                      // 操作成功标志

        /// <summary>
        /// Arguments are positional and the first five are all strings. Swapping caller and callee,
        /// or a number with its name, still compiles and silently mislabels the event, so call
        /// sites must keep the declared order.
        /// </summary>
        public HoldEventArgs
            (string strCaller, string strCallerId,
            string strCallee, string strCalleeId,
            string strErrMsg, bool bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrCallee = strCallee;
            _mStrCalleeId = strCalleeId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }
        /// <summary>
        /// The parameters are ref rather than out, so the caller must assign each variable before
        /// the call. Every one is then overwritten with the stored value, including null if null
        /// was stored. Strings are immutable, so nothing the caller does with the results changes
        /// this object.
        /// </summary>
        public void GetInfo(ref string strCaller, ref string strCallerID, ref string strCallee,
             ref string strCalleeID, ref string strErrMsg, ref bool bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerID = _mStrCallerId;
            strCallee = _mStrCallee;
            strCalleeID = _mStrCalleeId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 强插、监听参数
    /// </summary>
    internal class ExtenSpyEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike HoldEventArgs there is no callee-name field; the single name field is the one
        /// described as the sounding or ringing phone's name.
        /// </summary>
        private readonly string _mStrCaller;                   // 当前拨打话机
        private readonly string _mStrCallerId;                 // 发音话机、响铃话机名称
        private readonly string _mStrCallee;                   // 被拨打话机
        private readonly string _mStrErrMsg;                   // 错误信息
        private readonly bool _mBSuccess;                      // 操作成功标志

        /// <summary>
        /// bSuccess and strErrMsg are stored independently and never compared. Whether strErrMsg is
        /// empty therefore does not tell a handler whether the operation succeeded; only bSuccess
        /// carries that.
        /// </summary>
        public ExtenSpyEventArgs
            (string strCaller, string strCallerId,
            string strCallee, string strErrMsg, bool bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrCallee = strCallee;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Returns the five stored values in constructor order. A handler that needs only some of
        /// them must still pass an assigned variable for each.
        /// </summary>
        public void GetInfo(ref string strCaller, ref string strCallerID,
            ref string strCallee, ref string strErrMsg, ref bool bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerID = _mStrCallerId;
            strCallee = _mStrCallee;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 转强插参数参数
    /// </summary>
    internal class CancelExtenSpyEventArgs : EventArgs
    {
        private readonly string _mStrCaller;                   // 强插话机
        private readonly string _mStrCallerId;                 // 强插话机名称
        private readonly string _mStrErrMsg;                   // 错误信息
        /// <summary>
        /// Success flag, kept separately from the error text and set only by the constructor.
        /// </summary>
        private readonly bool _mBSuccess;

        /// <summary>
        /// Four positional arguments with no checks; caller number and caller name are both
        /// strings, so their order at the call site is what tells them apart.
        /// </summary>
        public CancelExtenSpyEventArgs
            (string strCaller, string strCallerId, string strErrMsg, bool bSuccess)
        {
            _mStrCaller = strCaller;
            _mStrCallerId = strCallerId;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Copies out the barge-in phone, its name, the error text and the success flag; each ref
        /// variable is overwritten regardless of its prior value.
        /// </summary>
        public void GetInfo(ref string strCaller, ref string strCallerID,
             ref string strErrMsg, ref bool bSuccess)
        {
            strCaller = _mStrCaller;
            strCallerID = _mStrCallerId;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        } 
    }

    /// <summary>
    /// 换房操作参数
    /// </summary>
    internal class ChangeRoomEventArgs : EventArgs
    {
        /// <summary>
        /// Old and new room numbers are adjacent string parameters. Their position in the
        /// constructor call is the only thing marking which room is the source and which the
        /// destination.
        /// </summary>
        private readonly string _mStrExtFromNum;               // 原房话机号
        private readonly string _mStrExtToNum;                 // 新房话机号
        private readonly string _mStrOperator;                 // 操作员
        private readonly string _mStrErrMsg;                   // 错误提示
        private readonly bool _mBSuccess;                      // 操作成功标志

        public ChangeRoomEventArgs
            (string strExtFromNum, string strExtToNum, string strOperator,
            string strErrMsg, bool bSuccess)
        {
            _mStrExtFromNum = strExtFromNum;
            _mStrExtToNum = strExtToNum;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        public void GetInfo
            (ref string strExtFromNum, ref string strExtToNum, ref string strOperator,
            ref string strErrMsg, ref bool bSuccess)
        {
            strExtFromNum = _mStrExtFromNum;
            strExtToNum = _mStrExtToNum;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 入住操作参数
    /// </summary>
    internal class CheckInEventArgs : EventArgs
    {
        private readonly string _mStrExtNum;                   // 分机号（话机号）
        private readonly string _mStrExtName;                  // 分机名称 
        /// <summary>
        /// The CsExtLimit value is copied in as given; this class neither inspects it nor restricts
        /// which value it may hold.
        /// </summary>
        private readonly CsExtLimit _mELimit;                  // 分机入住级别
        private readonly string _mStrOperator;                 // 操作员
        private readonly string _mStrErrMsg;                   // 错误提示
        private readonly bool _mBSuccess;                      // 操作成功标志

        public CheckInEventArgs
            (string strExtNum, string strExtName, CsExtLimit eLimit, string strOperator,
            string strErrMsg, bool bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mStrExtName = strExtName;
            _mELimit = eLimit;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// eLimit is a ref of type CsExtLimit, so the caller must supply an already-assigned
        /// variable of that type alongside the five strings and flag.
        /// </summary>
        public void GetInfo
            (ref string strExtNum, ref string strExtName, ref CsExtLimit eLimit,
            ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strExtNum = _mStrExtNum;
            strExtName = _mStrExtName;
            eLimit = _mELimit;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 转接参数参数
    /// </summary>
    internal class TransSwitchEventArgs : EventArgs
    {
        /// <summary>
        /// Three parties are described, each as a number-and-name pair: the caller, the transfer
        /// target and the held party.
        /// </summary>
        private readonly string _strCaller;                    // 呼叫方
        private readonly string _strCallerId;                  // 呼叫方名称
        private readonly string _strSwitchTo;                  // 转接方
        private readonly string _strSwitchId;                  // 转接方名称
        private readonly string _strHold;                      // 被保持方
        private readonly string _strHoldId;                    // 被保持方名称
        private readonly string _strErrMsg;                    // 错误提示
        private readonly bool _bSuccess;                       // 操作成功标志

        /// <summary>
        /// Eight positional arguments, seven of them strings. For example, passing the held party's
        /// number where strSwitchTo is expected would make handlers report the held phone as the
        /// transfer target, with no compiler error.
        /// </summary>
        public TransSwitchEventArgs
            (string strCaller, string strCallerId, string strSwitchTo, string strSwitchId,
            string strHold, string strHoldId, string strErrMsg, bool bSuccess)
        {
            _strCaller = strCaller;
            _strCallerId = strCallerId;
            _strSwitchTo = strSwitchTo;
            _strSwitchId = strSwitchId;
            _strHold = strHold;
            _strHoldId = strHoldId;
            _strErrMsg = strErrMsg;
            _bSuccess = bSuccess;
        }

        /// <summary>
        /// Returns all eight values in constructor order; the three number-name pairs come back as
        /// adjacent ref strings, so the same ordering care applies at the receiving end.
        /// </summary>
        public void GetInfo
            (ref string strCaller, ref string strCallerId, ref string strSwitchTo, ref string strSwitchId,
            ref string strHold, ref string strHoldId, ref string strErrMsg, ref bool bSuccess)
        {
            strCaller = _strCaller;
            strCallerId = _strCallerId;
            strSwitchTo = _strSwitchTo;
            strSwitchId = _strSwitchId;
            strHold = _strHold;
            strHoldId = _strHoldId;
            strErrMsg = _strErrMsg;
            bSuccess = _bSuccess;
        }
    }

    /// <summary>
    /// 话单查询参数
    /// </summary>
    internal class QueryRecordEventArgs : EventArgs
    {
        /// <summary>
        /// The whole call-record result travels as one string; this class does not split or parse
        /// it into individual records.
        /// </summary>
        private readonly string _strRecord;                    // 话单记录
        private readonly string _strErrMsg;                    // 错误提示
        private readonly bool _bSuccess;                       // 操作成功标志

        /// <summary>
        /// Stores the record text, error text and flag as given; a failed query may still carry
        /// non-empty record text, since nothing ties the three together.
        /// </summary>
        public QueryRecordEventArgs(string strRecord, string strErrMsg, bool bSuccess)
        {
            _strRecord = strRecord;
            _strErrMsg = strErrMsg;
            _bSuccess = bSuccess;
        }

        public void GetInfo(ref string strRecord, ref string strErrMsg, ref bool bSuccess)
        {
            strRecord = _strRecord;
            strErrMsg = _strErrMsg;
            bSuccess = _bSuccess;
        }
    }

    /// <summary>
    /// 排队组全局参数查询事件参数
    /// 当前分机绑定的队列、所有队列
    /// </summary>
    internal class QueryQueueEventArgs : EventArgs
    {
        /// <summary>
        /// The bound queue and the full queue list are both single strings. This class does not
        /// parse either one or check that the bound queue appears among the listed queues.
        /// </summary>
        private readonly string _strBindQueue;                 // 当前分机绑定的队列
        private readonly string _strQueues;                    // 所有队列
        private readonly string _strErrMsg;                    // 错误提示
        private readonly bool _bSuccess;                       // 操作成功标志

        /// <summary>
        /// Four positional arguments; the bound queue comes before the queue list, and swapping
        /// them still compiles.
        /// </summary>
        public QueryQueueEventArgs(string strBindQueue, string strQueues,
                                    string strErrMsg, bool bSuccess)
        {
            _strBindQueue = strBindQueue;
            _strQueues = strQueues;
            _strErrMsg = strErrMsg;
            _bSuccess = bSuccess;
        }

        public void GetInfo(ref string strBindQueue, ref string strQueues,
                            ref string strErrMsg, ref bool bSuccess)
        {
            strBindQueue = _strBindQueue;
            strQueues = _strQueues;
            strErrMsg = _strErrMsg;
            bSuccess = _bSuccess;
        }
    }

    /// <summary>
    /// 设置排队组铃声参数
    /// </summary>
    internal class SetQueueCrbtEventArgs : EventArgs
    {
        private readonly string _strCaller;                    // 呼叫方
        private readonly string _strQueueNum;                  // 队列号
        /// <summary>
        /// The enable and member-sync flags are ints, not bools, and are stored without range
        /// checks, so any integer a producer passes reaches the handler unchanged.
        /// </summary>
        private readonly int _iUse;                            // 启用标志
        private readonly int _iSyncMember;                     // 成员同步标志
        private readonly string _strToneFile;                  // 铃声文件名
        private readonly string _strOperator;                  // 操作员
        private readonly string _strErrMsg;                    // 错误提示
        private readonly bool _bSuccess;                       // 操作成功标志

        /// <summary>
        /// Eight positional arguments carry the caller, target queue, both int flags, tone file
        /// name, operator and outcome; none is validated.
        /// </summary>
        public SetQueueCrbtEventArgs
            (string strCaller, string strQueueNum, int iUse, int iSyncMember, string strToneFile,
                string strOperator, string strErrMsg, bool bSuccess)
        {
            _strCaller = strCaller;
            _strQueueNum = strQueueNum;
            _iUse = iUse;
            _iSyncMember = iSyncMember;
            _strToneFile = strToneFile;
            _strOperator = strOperator;
            _strErrMsg = strErrMsg;
            _bSuccess = bSuccess;
        }

        /// <summary>
        /// Returns every stored value in constructor order; the two ints come back through ref int
        /// parameters.
        /// </summary>
        public void GetInfo
            (ref string strCaller, ref string strQueueNum, ref int iUse, ref int iSyncMember, ref string strToneFile,
                ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strCaller = _strCaller;
            strQueueNum = _strQueueNum;
            iUse = _iUse;
            iSyncMember = _iSyncMember;
            strToneFile = _strToneFile;
            strOperator = _strOperator;
            strErrMsg = _strErrMsg;
            bSuccess = _bSuccess;
        }
    }

    /// <summary>
    /// 设置呼叫方会议回铃及设置租户默认会议回铃参数
    /// </summary>
    internal class ToneEventArgs : EventArgs
    {
        private readonly string _strCaller;                    // 呼叫方
        private readonly string _strToneFile;                  // 铃声文件名
        private readonly string _strOperator;                  // 操作员
        private readonly string _strErrMsg;                    // 错误提示
        private readonly bool _bSuccess;                       // 操作成功标志

        /// <summary>
        /// Per its summary this type serves both the per-caller and the tenant-default tone
        /// operations. Nothing in the object records which of the two produced it.
        /// </summary>
        public ToneEventArgs(string strCaller, string strToneFile, string strOperator,
                                string strErrMsg, bool bSuccess)
        {
            _strCaller = strCaller;
            _strToneFile = strToneFile;
            _strOperator = strOperator;
            _strErrMsg = strErrMsg;
            _bSuccess = bSuccess;
        }

        /// <summary>
        /// Copies out caller, tone file, operator, error text and flag in the order the constructor
        /// received them.
        /// </summary>
        public void GetInfo(ref string strCaller, ref string strToneFile, ref string strOperator,
                            ref string strErrMsg, ref bool bSuccess)
        {
            strCaller = _strCaller;
            strToneFile = _strToneFile;
            strOperator = _strOperator;
            strErrMsg = _strErrMsg;
            bSuccess = _bSuccess;
        }
    }

    /// <summary>
    /// 实时呼叫消息参数
    /// </summary>
    internal class SyncMsgEventArgs : EventArgs
    {
        private readonly string _strCaller;                    // 呼叫方
        private readonly string _strType;                      // 监视类型
        /// <summary>
        /// The 0 and 1 meanings are only documented; the constructor accepts any int and GetInfo
        /// returns it unchanged.
        /// </summary>
        private readonly int _operate;                         // 操作标志 0开启 1关闭监视
        /// <summary>
        /// There is no separate error-message field here; _strMsg carries the message content
        /// whether bSuccess is true or false.
        /// </summary>
        private readonly string _strMsg;                       // 消息信息
        private readonly string _strOperator;                  // 操作员
        private readonly bool _bSuccess;                       // 操作成功标志

        public SyncMsgEventArgs
            (string strCaller, string strType, int operate, string strMsg,
                string strOperator, bool bSuccess)
        {
            _strCaller = strCaller;
            _strType = strType;
            _operate = operate;
            _strMsg = strMsg;
            _strOperator = strOperator;
            _bSuccess = bSuccess;
        }

        /// <summary>
        /// Returns all six values; operate comes back through a ref int, so callers read the open
        /// or close code directly.
        /// </summary>
        public void GetInfo
            (ref string strCaller, ref string strType, ref int operate, ref string strMsg,
                ref string strOperator, ref bool bSuccess)
        {
            strCaller = _strCaller;
            strType = _strType;
            operate = _operate;
            strMsg = _strMsg;
            strOperator = _strOperator;
            bSuccess = _bSuccess;
        }
    }

    /// <summary>
    /// 获取队列、呼叫方会议回铃参数
    /// </summary>
    internal class CurrentToneEventArgs : EventArgs
    {
        /// <summary>
        /// Kept as a string, so the leading zero in codes such as 01 and 02 is preserved;
        /// comparisons must use the two-character strings.
        /// </summary>
        private readonly string _strType;                      // 01:呼叫员工会议回铃 02:呼叫队列会议回铃
        private readonly string _strQueueNum;                  // 队列号
        private readonly string _strToneFile;                  // 铃声文件名
        /// <summary>
        /// No error-message field exists in this class, so a failed lookup is signalled only by
        /// bSuccess being false.
        /// </summary>
        private readonly bool _bSuccess;                       // 操作成功标志

        public CurrentToneEventArgs
            (string strType, string strQueueNum, string strToneFile, bool bSuccess)
        {
            _strType = strType;
            _strQueueNum = strQueueNum;
            _strToneFile = strToneFile;
            _bSuccess = bSuccess;
        }

        /// <summary>
        /// Copies out type code, queue number, tone file name and flag; the queue number is
        /// returned as stored even when the type code is 01.
        /// </summary>
        public void GetInfo
            (ref string strType, ref string strQueueNum, ref string strToneFile, ref bool bSuccess)
        {
            strType = _strType;
            strQueueNum = _strQueueNum;
            strToneFile = _strToneFile;
            bSuccess = _bSuccess;
        }
    }
}
