/*
 * Declares shared static string state and a set of delegate types on the main window class. All
 * but one delegate take a leading string named nouse followed by the event's data, and many end
 * with an error message and a success flag. A delegate type fixes the exact order and types of its
 * arguments. So any change to a signature here must be matched by every method bound to it and
 * every argument list passed with it.
 */
#region Using Directives

using System.Windows;
using DockingLibrary;
using RENRAREN.Base;
using RENRAREN.UserControls;
using System.Windows.Controls;
using System.Windows.Threading;
using RENRAREN.Utilities;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
#endregion

namespace RENRAREN
{
    public partial class MainWindow : System.Windows.Window
    {
        #region Fields

        /// <summary>
        /// Because the field is static, one value is shared by every MainWindow instance rather
        /// than held per window. It starts as an empty string, so a read before any assignment
        /// gives "" rather than null, and string operations on it need no null check.
        /// </summary>
        private static string _strLog = string.Empty;
        /// <summary>
        /// Static like the field above, so setting it from one window changes what every other
        /// window instance reads. It also starts as an empty string rather than null.
        /// </summary>
        private static string _bindPhone = string.Empty;
        /// <summary>
        /// Shared static state, initialised to an empty string, so a read before assignment is ""
        /// and not null.
        /// </summary>
        private static string _baseDirectory = string.Empty;

        #endregion Fields

        #region Delegates

        /// <summary>
        /// Each delegate in this region, except the parameterless InvokeDelegate, takes the string
        /// nouse first. A method bound to one must declare that leading string parameter even if it
        /// ignores it. If an instance goes through Dispatcher.Invoke or BeginInvoke with an object
        /// array, arguments are matched by position at run time. A wrong count or type then fails
        /// when the call runs, not at compile time.
        /// </summary>
        private delegate void AlarmReportDelegate(string nouse, string strExt, string strAlarm, string strResult);
        private delegate void AlarmUpdateDelegate(string nouse, string strExt, string strAlarm);
        private delegate void AnswerQueCallInDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess);
        /// <summary>
        /// Beyond user, phone number and rights, this signature carries the server type and version
        /// strings. A handler matching it must accept all eight arguments in this order.
        /// </summary>
        private delegate void BindPhoneDelegate(string nouse, string strUser, string strPhoneNum, string strRights, string serverType, string serverVersion, string strErrMsg, bool bSuccess);
        private delegate void BoolDelegate(string nouse, bool bSuccess);
        private delegate void CallDelegate(string nouse, string strCaller, string strCallee);
        private delegate void CallEndDelegate(string nouse, string strCaller, string strCallee, string strTime);
        private delegate void CallOutDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strCallId, string strErrMsg, bool bSuccess);
        private delegate void CallTalkDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId);
        /// <summary>
        /// The status is the CsCallStatus enum rather than a string. bJoin is a separate flag
        /// passed alongside it.
        /// </summary>
        private delegate void CallWaitQueueDelegate(string nouse, string strCaller, string strCallerId, CsCallStatus status, bool bJoin);
        private delegate void CancelCallOutDelegate(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess);
        private delegate void CancelExtenSpyDelegate(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess);
        private delegate void CancelForceBreakDelegate(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess);
        private delegate void CancelForceInsertDelegate(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess);
        private delegate void CancelHoldDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess);
        private delegate void CancelTransferDelegate(string nouse, string strCaller, string strCallerId, string strErrMsg, bool bSuccess);
        private delegate void ChangeRoomDelegate(string nouse, string strExtFromNum, string strExtToNum, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void CheckInDelegate(string nouse, string strExtNum, string strExtName, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void CreateGroupDelegate(string nouse, string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd, int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess);
        /// <summary>
        /// This is the only public delegate in the region, so code outside MainWindow can construct
        /// instances of it. The final int is named iSecond and is a plain integer, not a TimeSpan.
        /// </summary>
        public delegate void CreatePalletDelegate(string nouse, string strText, string strTipText, string strIconPath, int iSecond);
        private delegate void DeleteGroupDelegate(string nouse, string strGroup, int iKeepExtenInfo, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void ExtStatusChangeDelegate(string nouse, string strExtNum, string strChannelId, CsExtStatus eStatus, string strPeer, string strPeerId);
        /// <summary>
        /// Unlike ExtStatusChangeDelegate above, every data argument here is a string, including
        /// the call record fields. No CsExtStatus enum appears, so a handler must parse any
        /// durations or times itself.
        /// </summary>
        private delegate void ExtStatusChangeDelegatehd(string nouse, string strCaller, string strCallee, string strStart, string strAnswer, string strEnd, string strDur, string strDisposition, string strCall_Type);
        private delegate void ExtenCleanDelegate(string nouse, string strExtNum, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void ExtenNameDelegate(string nouse, string strExtNum, string strExtName, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void ExtenSpyDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strErrMsg, bool bSuccess);
        private delegate void ForceBreakDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strErrMsg, bool bSuccess);
        private delegate void ForceInsertDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string mode, string strErrMsg, bool bSuccess);
        private delegate void GetNightTransferDelegate(string nouse, string strExtNum, CsExtNightTransferType eType, string strTransferTo, string strErrMsg, bool bSuccess);
        private delegate void GetOperatorDelegate(string nouse, string strOperators, string strErrMsg, bool bSuccess);
        private delegate void HoldDelegate(string nouse, string strCaller, string strCallerId, string strCallee, string strCalleeId, string strErrMsg, bool bSuccess);
        /// <summary>
        /// It has no parameters and returns void, so any argumentless void method or lambda can be
        /// wrapped in it without an argument array.
        /// </summary>
        private delegate void InvokeDelegate();
        /// <summary>
        /// The argument order differs from most result delegates here. strErrMsg comes before the
        /// CsExtLimit and syncLimit values, and bSuccess is last after strOperator. Positional
        /// calls must follow this exact order.
        /// </summary>
        private delegate void JoinGroupDelegate(string nouse, string strGroup, string strExts, string strErrMsg, CsExtLimit eLimit, string syncLimit, string strOperator, bool bSuccess);
        /// <summary>
        /// The int total sits between strErrMsg and strOperator, so the error message is not next
        /// to the success flag as in most other signatures.
        /// </summary>
        private delegate void LinkGroupDelegate(string nouse, string strGroup, string strReleavance, string strErrMsg, int total, string strOperator, bool bSuccess);
        private delegate void OutRouteDelegate(string nouse, string strRoutes, bool bSuccess);
        /// <summary>
        /// Two bools follow the error message, bSuccess and then bPause. Swapping them positionally
        /// compiles as long as both are bool, so order must be checked by hand.
        /// </summary>
        private delegate void PauseServiceDelegate(string nouse, string strPhoneNum, string strErrMsg, bool bSuccess, bool bPause);
        private delegate void PickUpDelegate(string nouse, string strCaller, string strCallee, string strErrMsg, bool bSuccess);
        private delegate void QueryAllExtsDelegate(string nouse, string strExts);
        private delegate void QueryExtenInfoDelegate(string nouse, string strExt, string strGroup, string strName, string strAlarm, int iNewLeaveMessage, int iOldLeaveMessage, CsExtLimit eLimit, CsExtDndStatus eDnd, string strDndStart, string strDndEnd);
        private delegate void QueryGroupExtenDelegate(string nouse, string strGroup, string strExts);
        private delegate void QueryGroupInfoDelegate(string nouse, string strGroup, CsExtLimit eLimit, CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall, int iTotalCount);
        private delegate void QueryQueueDelegate(string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess);
        /// <summary>
        /// The parameter strJoinLimit is typed CsExtLimit, an enum, not a string. Callers must pass
        /// the enum value.
        /// </summary>
        private delegate void QuitGroupDelegate(string nouse, string strExt, string strQuitGroup, string strJoinGroup, CsExtLimit strJoinLimit, string syncLimit, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetExtAlarmDelegate(string nouse, string strExt, string strAlarm, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetExtDndDelegate(string nouse, string strExt, CsExtDndStatus eDnd, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetExtLimitDelegate(string nouse, string strExt, CsExtLimit eLimit, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetGroupAlarmDelegate(string nouse, string strGroup, string strAlarm, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetGroupDndDelegate(string nouse, string strGroup, CsExtDndStatus status, string strStart, string strEnd, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetGroupPropDelegate(string nouse, string strOldGroup, string newGroup, string strKeepLimit, CsExtLimit eLimit, CsExtDndStatus eDnd, string strStart, string strEnd, int iAllowOut, int iAllowMemberCall, string strOperator, string strErrMsg, bool bSuccess);
        private delegate void SetNightServiceDelegate(string nouse, string strExtNum, CsExtUse eUse, string strErrMsg, bool bSuccess);
        private delegate void SetNightTransferDelegate(string nouse, string strExtNum, CsExtNightTransferType eType, string strTransferTo, string strOperator, string strErrMsg, bool bSuccess);
        /// <summary>
        /// This signature has no error message argument. It carries an int operate and the message
        /// text, with the success flag last.
        /// </summary>
        private delegate void SetSyncMsgDelegate(string nouse, string strCaller, string strType, int operate, string strMsg, string strOperator, bool bSuccess);
        private delegate void TransSwitchDelegate(string nouse, string strCaller, string strCallerId, string strSwitchTo, string strSwitchId, string strHold, string strHoldId, string strErrMsg, bool bSuccess);
        /// <summary>
        /// An extra strErrCode string sits between strErrMsg and bSuccess. Three adjacent strings
        /// can be swapped positionally without any compile error.
        /// </summary>
        private delegate void TransferDelegate(string nouse, string strCaller, string strCallee, string strHold, string strCallerId, string strHoldId, string strErrMsg, string strErrCode, bool bSuccess);
        private delegate void VoiceMessageDelegate(string nouse, string strCaller, string strCallee, string strCallerId, bool bSuccess);
        /// <summary>
        /// The two ints are passed separately as iNew and iOld, in that order. Swapping them
        /// compiles without error because both are int.
        /// </summary>
        private delegate void VoiceMessageUpdateDelegate(string nouse, string strExt, int iNew, int iOld);

        #endregion Delegates
    }
}
