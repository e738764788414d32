/*
 * Keeps one shared set of call-handling flags and a list of held phones in OperationDefect, and
 * defines EventArgs subclasses that carry the results of client operations: login, phone binding,
 * extension and operator-group limits, night service, night transfer, do-not-disturb, group
 * creation and group membership. OperationDefect is reached only through GetInstance, so every
 * caller reads and writes the same flags and the same list. Each EventArgs subclass copies its
 * constructor arguments into readonly fields and hands them back together through one getter. That
 * getter uses ref parameters, so a payload cannot change once the event is raised.
 */
using System;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 操作缺陷类
    /// </summary>
    internal class OperationDefect
    {
        /// <summary>
        /// Holds the one instance. It is null until the first GetInstance call, and nothing in this
        /// class resets it afterwards.
        /// </summary>
        private static OperationDefect _mInstance;

        //迁移：取回、强插、强拆、班长监听单播等采用事件发布的方式
        private bool _pickUpStatus;      //取回过程，不播放铃声(剔除SendMessageTimeOut)

        private bool _forceInsertStatus;  //强插不走IdleInvite过程(替换Idle_Invite)

        private bool _forceBreakStatus;  //强拆不走idle_close过程(替换Idle_Close)

        private bool _extenSpyStatus;   //班长监听单播

        private readonly System.Collections.Generic.List<string> _holdList = new System.Collections.Generic.List<string>();    //被三方，呼叫播放回铃处理(替换ExtInHold)

        //操作缺陷单例
        private OperationDefect()
        {
        }

        /// <summary>
        /// 获取操作缺陷单例
        /// </summary>
        /// <returns>OperationDefect实例</returns>
        public static OperationDefect GetInstance()
        {
            // The instance is created on the first call and reused after that. A flag set through
            // one caller's reference is therefore seen by every other caller.
            if (_mInstance != null)
            {
                return _mInstance;
            }
            _mInstance = new OperationDefect();
            return _mInstance;
        }

        #region getter&&setter

        /// <summary>
        /// 设置交换状态
        /// </summary>
        /// <param name="status">状态值</param>
        public void SetPickUpStatus(bool status)
        {
            // The four flags start as false and keep whatever was last written. Nothing here
            // clears them, so a flag stays true until some caller sets it back to false.
            _pickUpStatus = status;
        }

        /// <summary>
        /// 获取交换状态
        /// </summary>
        /// <returns>状态值</returns>
        public bool GetPickUpStatus()
        {
            // Returns the last stored value, or false if SetPickUpStatus has never been called.
            return _pickUpStatus;
        }

        /// <summary>
        /// 设置强插状态
        /// </summary>
        /// <param name="status">状态值</param>
        public void SetForceInsertStatus(bool status)
        {
            // This is a plain overwrite with no check of the other flags, so several flags can be
            // true at the same time.
            _forceInsertStatus = status;
        }

        /// <summary>
        /// 获取强插状态
        /// </summary>
        /// <returns>状态值</returns>
        public bool GetForceInsertStatus()
        {
            return _forceInsertStatus;
        }

        /// <summary>
        /// Follows the same overwrite rule as the other setters. The value is read back only
        /// through GetExtenSpyStatus.
        /// </summary>
        public void SetExtenSpyStatus(bool status)
        {
            _extenSpyStatus = status;
        }

        /// <summary>
        /// Returns false until SetExtenSpyStatus(true) has been called.
        /// </summary>
        public bool GetExtenSpyStatus()
        {
            return _extenSpyStatus;
        }

        /// <summary>
        /// 设置强拆状态
        /// </summary>
        /// <param name="status">状态值</param>
        public void SetForceBreakStatus(bool status)
        {
            // This overwrites only the force-break flag. It does not touch the force-insert or
            // pick-up flags, even though those describe related call actions.
            _forceBreakStatus = status;
        }

        /// <summary>
        /// 获取强拆状态
        /// </summary>
        /// <returns>状态值</returns>
        public bool GetForceBreakStatus()
        {
            return _forceBreakStatus;
        }

        /// <summary>
        /// 增加Hold处理
        /// </summary>
        /// <param name="phone">增加Hold状态</param>
        public void AddToHoldList(string phone)
        {
            // List.Add does not check for duplicates. The same number can be added twice and then
            // occupies two entries.
            _holdList.Add(phone);
        }

        /// <summary>
        /// 移除Hold处理
        /// </summary>
        /// <param name="phone">移除Hold状态</param>
        public void RemoveFromHoldList(string phone)
        {
            // List.Remove drops only the first matching entry and does nothing if none matches.
            // For example, after "8001" is added twice and removed once, IsInHoldList("8001") is
            // still true.
            _holdList.Remove(phone);
        }

        /// <summary>
        /// 是否在Hold处理之中
        /// </summary>
        /// <param name="phone">是否Hold</param>
        /// <returns>True:是，False:否</returns>
        public bool IsInHoldList(string phone)
        {
            // Uses string equality, which is case- and whitespace-sensitive, so "8001" and " 8001"
            // count as different phones.
            return _holdList.Contains(phone);
        }

        #endregion
    }

    /// <summary>
    /// bool类型的EventArgs
    /// </summary>
    internal class BoolEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor; GetValue is the only way to read it.
        /// </summary>
        private readonly bool _mBValue;

        public BoolEventArgs(bool bValue)
        {
            _mBValue = bValue;
        }

        public bool GetValue()
        {
            return _mBValue;
        }
    }

    /// <summary>
    /// 客户端登录结果
    /// </summary>
    internal class LoginEventArgs : EventArgs
    {
        private readonly string _mStrUser;
        private readonly string _mStrRights;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        public LoginEventArgs(string strUser, string strRights, string strErrMsg, bool bSuccess)
        {
            _mStrUser = strUser;
            _mStrRights = strRights;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// All arguments are ref, so callers must pass variables that are already assigned. Their
        /// previous values are never read, only overwritten with the stored ones.
        /// </summary>
        public void GetInfo(ref string strUser, ref string strRights, ref string strErrMsg, ref bool bSuccess)
        {
            strUser = _mStrUser;
            strRights = _mStrRights;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 话机绑定后返回信息
    /// </summary>
    internal class BindPhoneEventArgs : EventArgs
    {
        private readonly string _mStrUser;
        private readonly string _mStrPhoneNum;
        private readonly bool _mBSuccess;
        private readonly string _mBStrErrMsg;
        private readonly string _mRights;
        private readonly string _mServerType;
        private readonly string _mServerVersion;

        public BindPhoneEventArgs(string strUser, string strPhoneNum, string strUserRights, string serverType, string serverVersion, string strErrMsg, bool bSuccess)
        {
            _mStrUser = strUser;
            _mStrPhoneNum = strPhoneNum;
            _mBSuccess = bSuccess;
            _mRights = strUserRights;
            _mServerType = serverType;
            _mServerVersion = serverVersion;
            _mBStrErrMsg = strErrMsg;
        }

        /// <summary>
        /// Fills all seven ref arguments in the same order as the constructor's parameters. The
        /// rights value given to the constructor as strUserRights comes back through strRights.
        /// </summary>
        public void GetBindInfo(ref string strUser, ref string strPhoneNum, ref string strRights, ref string serverType, ref string serverVersion, ref string strErrMsg, ref bool bSuccess)
        {
            strUser = _mStrUser;
            strPhoneNum = _mStrPhoneNum;
            strRights = _mRights;
            serverType = _mServerType;
            serverVersion = _mServerVersion;
            strErrMsg = _mBStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置分机权限结果
    /// </summary>
    internal class SetExtLimitEventArgs : EventArgs
    {
        private readonly string _mStrExtNum;
        /// <summary>
        /// Holds the limit as a CsExtLimit value. Utils.GetLimitationStr turns such a value into
        /// its display text.
        /// </summary>
        private readonly CsExtLimit _mLimit;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        public SetExtLimitEventArgs(string strExtNum, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mLimit = eLimit;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Returns the extension, limit, operator, error text and success flag exactly as they were
        /// passed to the constructor.
        /// </summary>
        public void GetExtLimitInfo(ref string strExtNum, ref CsExtLimit eLimit, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strExtNum = _mStrExtNum;
            eLimit = _mLimit;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置分机夜服使能结果
    /// </summary>
    internal class SetNightServiceEventArgs : EventArgs
    {
        private readonly string _mStrExtNum;
        /// <summary>
        /// Holds the night-service setting as a CsExtUse value, copied unchanged.
        /// </summary>
        private readonly CsExtUse _mEUse;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        public SetNightServiceEventArgs(string strExtNum, CsExtUse eUse, string strErrMsg, bool bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mEUse = eUse;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Parameter order matches the constructor: extension, setting, error text, success flag.
        /// </summary>
        public void GetNightServiceInfo(ref string strExtNum, ref CsExtUse eUse, ref string strErrMsg, ref bool bSuccess)
        {
            strExtNum = _mStrExtNum;
            eUse = _mEUse;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置夜服转移状态结果
    /// </summary>
    internal class SetNightTransferEventArgs : EventArgs
    {
        private readonly string _mStrExtNum;
        private readonly CsExtNightTransferType _mType;
        /// <summary>
        /// Holds the transfer target as given. It is stored alongside the transfer type, and
        /// nothing here checks that the two agree.
        /// </summary>
        private readonly string _mStrTransferTo;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        public SetNightTransferEventArgs(string strExtNum, CsExtNightTransferType eType, string strTransferTo, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mType = eType;
            _mStrTransferTo = strTransferTo;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Returns all six values in constructor order; the operator comes just before the error
        /// text.
        /// </summary>
        public void GetNightTransferInfo(ref string strExtNum, ref CsExtNightTransferType eType, ref string strTransferTo, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strExtNum = _mStrExtNum;
            eType = _mType;
            strTransferTo = _mStrTransferTo;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置话务员权限结果
    /// </summary>
    internal class SetGroupLimitEventArgs : EventArgs
    {
        private readonly string _mStrGroup;
        private readonly CsExtLimit _mLimit;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        /// <summary>
        /// Same payload shape as SetExtLimitEventArgs, but keyed by a group name instead of an
        /// extension number.
        /// </summary>
        public SetGroupLimitEventArgs(string strGroup, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrGroup = strGroup;
            _mLimit = eLimit;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// The ref order is group, limit, operator, error text, success flag.
        /// </summary>
        public void GetSetGroupLimitInfo(ref string strGroup, ref CsExtLimit eLimit, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strGroup = _mStrGroup;
            eLimit = _mLimit;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置话务员属性结果
    /// </summary>
    internal class SetGroupPropEventArgs : EventArgs
    {
        /// <summary>
        /// Carries both the old and the new group name exactly as passed in. This class does not
        /// compare them.
        /// </summary>
        private readonly string _mStrOldGroup;
        private readonly string _mStrNewGroup;
        private readonly string _mStrKeepLimit;
        private readonly CsExtLimit _mLimit;
        private readonly CsExtDndStatus _mEDnd;
        private readonly string _mStrStart;
        private readonly string _mStrEnd;
        /// <summary>
        /// _mIAllowOut and _mIAllowMemberCall are plain ints copied as given; nothing here limits
        /// their range.
        /// </summary>
        private readonly int _mIAllowOut;
        private readonly int _mIAllowMemberCall;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        public SetGroupPropEventArgs(string strOldGroup, string strNewGroup, string strKeepLimit, CsExtLimit eLimit, CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrOldGroup = strOldGroup;
            _mStrNewGroup = strNewGroup;
            _mStrKeepLimit = strKeepLimit;
            _mLimit = eLimit;
            _mEDnd = eDnd;
            _mStrStart = strStart;
            _mStrEnd = strEnd;
            _mIAllowOut = iAllowOut;
            _mIAllowMemberCall = iAllowMemberCall;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Twelve ref parameters, in the same order as the constructor's twelve parameters. Callers
        /// must supply a variable for every one of them.
        /// </summary>
        public void GetGroupPropInfo(ref string strOldGroup, ref string strNewGroup, ref string strKeepLimit, ref CsExtLimit eLimit, ref CsExtDndStatus eDnd, ref string strStart, ref string strEnd, ref int iAllowOut, ref int iAllowMemberCall, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strOldGroup = _mStrOldGroup;
            strNewGroup = _mStrNewGroup;
            strKeepLimit = _mStrKeepLimit;
            eLimit = _mLimit;
            eDnd = _mEDnd;
            strStart = _mStrStart;
            strEnd = _mStrEnd;
            iAllowOut = _mIAllowOut;
            iAllowMemberCall = _mIAllowMemberCall;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置分机DND结果
    /// </summary>
    internal class SetDndStatusEventArgs : EventArgs
    {
        private readonly string _mStrExtNum;
        private readonly string _mStrStart;
        private readonly string _mStrEnd;
        private readonly CsExtDndStatus _mStatus;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        /// <summary>
        /// The status comes second in the constructor, ahead of the start and end strings, and the
        /// getter keeps that same order.
        /// </summary>
        public SetDndStatusEventArgs(string strExtNum, CsExtDndStatus eStatus, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mStatus = eStatus;
            _mStrStart = strStart;
            _mStrEnd = strEnd;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        public void GetDndStatusInfo(ref string strExtNum, ref CsExtDndStatus eStatus, ref string strStart, ref string strEnd, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strExtNum = _mStrExtNum;
            eStatus = _mStatus;
            strStart = _mStrStart;
            strEnd = _mStrEnd;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置分机属性结果
    /// </summary>
    internal class SetExtPropEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike every other class here that carries a success flag, this one has no error message
        /// field. Only _mBSuccess reports the outcome.
        /// </summary>
        private readonly string _mStrExtNum;
        private readonly CsExtLimit _mLimit;
        private readonly string _mStrGroup;
        private readonly CsExtDndStatus _mStatus;
        private readonly string _mStrAlarmClock;
        private readonly bool _mBSuccess;

        public SetExtPropEventArgs(string strExtNum, CsExtLimit eLimit, string strGroup, CsExtDndStatus eStatus, string strAlarm, bool bSuccess)
        {
            _mStrExtNum = strExtNum;
            _mLimit = eLimit;
            _mStrGroup = strGroup;
            _mStatus = eStatus;
            _mStrAlarmClock = strAlarm;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Returns six values; the alarm-clock string comes back through strAlarm.
        /// </summary>
        public void GetExtPropInfo(ref string strExtNum, ref CsExtLimit eLimit, ref string strGroup, ref CsExtDndStatus eStatus, ref string strAlarm, ref bool bSuccess)
        {
            strExtNum = _mStrExtNum;
            eLimit = _mLimit;
            strGroup = _mStrGroup;
            eStatus = _mStatus;
            strAlarm = _mStrAlarmClock;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 创建话务员结果
    /// </summary>
    internal class CreateGroupEventArgs : EventArgs
    {
        private readonly string _mStrGroup;
        private readonly CsExtLimit _mLimit;
        private readonly CsExtDndStatus _mDnd;
        private readonly int _mIAllowOut;
        private readonly int _mIAllowMemberCall;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        /// <summary>
        /// Same limit, DND and allow fields as SetGroupPropEventArgs, but for a single new group
        /// with no old name or time window.
        /// </summary>
        public CreateGroupEventArgs(string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd, int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrGroup = strGroup;
            _mLimit = eLimit;
            _mDnd = eDnd;
            _mIAllowOut = iAllowOut;
            _mIAllowMemberCall = iAllowMemberCall;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Fills the eight ref arguments in constructor order.
        /// </summary>
        public void GetCreateGroupInfo(ref string strGroup, ref CsExtLimit eLimit, ref CsExtDndStatus eDnd, ref int iAllowOut, ref int iAllowMemberCall, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strGroup = _mStrGroup;
            eLimit = _mLimit;
            eDnd = _mDnd;
            iAllowOut = _mIAllowOut;
            iAllowMemberCall = _mIAllowMemberCall;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置话务员DND结果
    /// </summary>
    internal class SetGroupDndEventArgs : EventArgs
    {
        private readonly string _mStrGroup;
        private readonly CsExtDndStatus _mStatus;
        private readonly string _mStrStart;
        private readonly string _mStrEnd;
        private readonly string _mStrOperator;
        private readonly string _mStrErrMsg;
        private readonly bool _mBSuccess;

        /// <summary>
        /// The start and end strings are stored as text; nothing here parses them or checks their
        /// order.
        /// </summary>
        public SetGroupDndEventArgs(string strGroup, CsExtDndStatus status, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess)
        {
            _mStrGroup = strGroup;
            _mStatus = status;
            _mStrStart = strStart;
            _mStrEnd = strEnd;
            _mStrOperator = strOperator;
            _mStrErrMsg = strErrMsg;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Same field order as SetDndStatusEventArgs, with a group name in place of the extension
        /// number.
        /// </summary>
        public void GetGroupDndInfo(ref string strGroup, ref CsExtDndStatus status, ref string strStart, ref string strEnd, ref string strOperator, ref string strErrMsg, ref bool bSuccess)
        {
            strGroup = _mStrGroup;
            status = _mStatus;
            strStart = _mStrStart;
            strEnd = _mStrEnd;
            strOperator = _mStrOperator;
            strErrMsg = _mStrErrMsg;
            bSuccess = _mBSuccess;
        }
    }

    /// <summary>
    /// 设置话务员成员结果
    /// </summary>
    internal class JoinGroupEventArgs : EventArgs
    {
        private readonly string _mStrGroup;
        /// <summary>
        /// All member extensions arrive in one string; its format is not parsed here.
        /// </summary>
        private readonly string _mStrExts;
        private readonly string _mStrErrMsg;
        private readonly CsExtLimit _mLimit;
        private readonly string _mSyncLimit;
        private readonly string _mStrOperator;
        private readonly bool _mBSuccess;

        /// <summary>
        /// Here the error text is the third argument, before the limit, and the operator sits just
        /// before the success flag. In most other classes the error text is the last value before
        /// the success flag, so pass the arguments carefully.
        /// </summary>
        public JoinGroupEventArgs(string strGroup, string strExts, string strErrMsg, CsExtLimit eLimit, string syncLimit, string strOperator, bool bSuccess)
        {
            _mStrGroup = strGroup;
            _mStrExts = strExts;
            _mStrErrMsg = strErrMsg;
            _mLimit = eLimit;
            _mSyncLimit = syncLimit;
            _mStrOperator = strOperator;
            _mBSuccess = bSuccess;
        }

        /// <summary>
        /// Returns the seven values in the same order as the constructor.
        /// </summary>
        public void GetJoinGroupInfo(ref string strGroup, ref string strExts, ref string strErrMsg, ref CsExtLimit eLimit, ref string syncLimit, ref string strOperator, ref bool bSuccess)
        {
            strGroup = _mStrGroup;
            strExts = _mStrExts;
            strErrMsg = _mStrErrMsg;
            eLimit = _mLimit;
            syncLimit = _mSyncLimit;
            strOperator = _mStrOperator;
            bSuccess = _mBSuccess;
        }
    }
}
