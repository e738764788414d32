/*
 * Partial WPF window code for a telephone operator console: it declares the window's message
 * texts, shared state fields and the click handlers for hold, pickup, transfer, dial and force
 * insert. Each handler first runs a chain of guard checks against the bound phone's status, the
 * current call held in ExpandInfo and the talk state in CommonMgr. A failed check either shows a
 * warning box or returns silently. If the checks pass, the handler records the number in history,
 * sends one WrapBridgeService request and marks the operation as pending in OperationDefect,
 * _mExtMgr or a frequency flag, so a second click cannot send a duplicate request. The transfer,
 * dial and force-insert buttons act as toggles: while their operation is active, the same click
 * sends the matching cancel request instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Office.Interop.Excel;
using RENRAREN.Base;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using ApplicationException = System.ApplicationException;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ColorConverter = System.Windows.Media.ColorConverter;
using Color = System.Windows.Media.Color;
using Cursor = System.Windows.Input.Cursor;
using Image = System.Windows.Controls.Image;
using ListView = System.Windows.Controls.ListView;
using MenuItem = System.Windows.Controls.MenuItem;
using Window = System.Windows.Window;

namespace RENRAREN
{
    using DockingLibrary;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        #region member
        /// <summary>
        /// Holds the console's current mode as a plain integer; none of the handlers below read it.
        /// </summary>
        private int _currentMode;

        /// <summary>
        /// User-facing warning texts. The handlers pass them to Utils.ShowWarnMessageBox or
        /// Utils.ShowMessageCountDownBox when a guard check fails.
        /// </summary>
        private const String ExtenNotExistInCurrentPanel = "该分机不在当前分组！";
        private const String ExtenNotExistInAll = "不存在该分机！";
        private const String ExtenHidden = "该分机已被隐藏，请先解除隐藏！";
        private const String StrFrequecyOperation = "操作过于频繁！";
        private const String StrOperateQuickTip = "您操作太快！";
        private const String StrCanNotCallBindPhone = "该号码为话务台号码，不能呼叫！";
        private const String StrCanNotHoldInForceInsert = "强插状态下不可以进行保持！";
        private const String StrCanNotHoldInTransfer = "转接过程中不可以进行保持！";
        private const String StrCanNotHoldInCalling = "呼叫过程中不可以进行保持！";
        private const String StrInputPhoneNum = "请输入号码！";
        private const String StrBindPhoneBusy = "绑定分机不空闲！";
        private const String StrHookPhone = "绑定话机在振铃状态不能进行该操作，请取机！";
        private const String StrNoCalling = "该分机没有来电！";
        private const String StrNotTransferInInsert = "强插状态下不可以进行转接操作！";
        private const String StrNotTransferInCallOut = "呼叫过程中不可以进行转接！";
        private const String StrNotCancelTransferInCallOut = "呼叫过程中不可以进行取回转接！";
        private const String StrNotTransferNoCall = "当前无通话，不可以转接！";
        private const String StrNotTransferInRing = "当前绑定分机正在振铃，不能进行转接！";
        private const String StrNotTransferSelf = "该分机为当前绑定分机,不可转接!";
        private const String StrNotTransferInCalling = "该分机正在和本话务台的话务员通话中，不可以转接！";
        private const String StrTransferExtenInBusy = "你要转接的分机正忙！";
        private const String StrExtenNotCall = "当前分机不在通话状态，不能进行强插操作，若要与该用户通话，请直接呼叫该用户！";
        private const String StrNotBreakNotCall = "当前分机不在通话状态，不能进行强拆操作！";
        private const String StrNotMessageNotCall = "当前无通话，不可以留言！";
        private const String StrNotMessageInRing = "当前绑定分机正在振铃，不能进行留言！";
        private const String StrNotMessageSelf = "该分机为当前绑定分机，不可留言！";
        private const String StrNotMessageInCall = "该分机正在和本话务台的话务员通话中，不可以留言！";
        /// <summary>
        /// Passed unchanged as the mode argument of WrapBridgeService.BsForceInsert when a force
        /// insert is started.
        /// </summary>
        private const String StrForceInsertMode = "w";
        private const String StrPickPhone = "请先摘机！";
        private const String StrHiddenExtenInfo = "隐藏分机设置{0}";
        /// <summary>
        /// Upper limits for heartbeat and PBX reconnect attempts; only the constants are declared
        /// here.
        /// </summary>
        private const int HeartBeatMaxTimes = 3;
        private const int ReconnectPbxMaxTimes = 3;
        private const String StrPhoneNum = "号码";
        private const String StrTime = "时间";
        private const String ExportWarningInfo = "请选择要导出的数据行！";
        private const String StrExtenHidden = "分机隐藏";
        private const String StrUserName = "姓名";
        private const String StrCallRights = "拨号权限";
        private const String StrAlarmMusic = "叫醒提示音";
        private const String StrLeaveMessageHeader = "留言";
        private const String StrSemicolon = "；";
        private const String StrSingleQuote = "'";
        private const String StrExportFileName = "USERS{0}";
        private const String StrOpenMain = "打开主界面";
        private const String StrLaunchNight = "备用";
        private const String StrLeaveService = "备用";
        private const String ReasonInfo = "{0} Reason: {1}";
        private const String StrLeaveLocation = "离席";
        private const String StrBackLocation = "回席";
        private const String StrHold = "保持";
        private const String StrSetLeaveLocationInfo = "设置离席{0}";
        private const String StrSetBackLocationInfo = "设置回席{0}";
        private const String StrCancelNightService = "取消夜服";
        private const String StrSetNightService = "启动夜服";
        private const String StrNightServiceSuccess = "夜服成功";
        private const String StrNightServiceFail = "夜服失败";
        /// <summary>
        /// From here on, most texts are composite format templates. The argument count passed when
        /// formatting must cover the highest placeholder index, or String.Format throws a
        /// FormatException.
        /// </summary>
        private const String StrExtenChangeRoomInfo = "{0}将分机{1}换房到分机{2}{3}";
        private const String StrExtenCheckInInfo = "{0}签入分机{1}{2}";
        private const String StrTransferTag = "转接";
        private const String StrCreateGroupInfo = "{0}创建分组\"{1}\"{2}";
        private const String StrExtenCleanInfo = "{0}清除分机{1}属性{2}";
        private const String StrSetGroupPropInfo = "{0}修改分组{1}属性{2}";
        private const String StrJoinGroupInfo = "{0}设置分机加入分组\"{1}\"{2}";
        private const String StrLinkGroupInfo = "{0}设置分组\"{1}\"关联{2}";
        private const String StrDeleteGroupInfo = "{0}删除分组\"{1}\"{2}";
        private const String StrQuitGroupInfo = "{0}设置分机退出分组\"{1}\"{2}";
        private const String StrSetGroupAlarmInfo = "{0}设置分组\"{1}\"叫醒{2}";
        private const String StrCancelGroupAlarmInfo = "{0}取消分组\"{1}\"叫醒{2}";
        private const String StrSetGroupDndInfo = "{0}设置分组\"{1}\"免打扰{2}";
        private const String StrCancelGroupDndInfo = "{0}取消分组\"{1}\"免打扰{2}";
        private const String StrExtenNameInfo = "{0}更新分机{1}姓名{2}";
        private const String StrNightTransferInfo = "{0}设置夜服转移至号码{1}{2}";
        private const String StrGetNightTransferInfo = "获取夜服转移号码{0}";
        private const String StrCallOutInfo = "呼叫号码{0}失败";
        private const String StrCancelCallOutInfo = "取消拨号{0}";
        private const String StrTransSwitchInfo = "切换与号码{0}通话{1}";
        private const String StrSetExtAlarmInfo = "{0}设置分机{1}叫醒{2}";
        private const String StrCancelExtAlarmInfo = "{0}取消分机{1}叫醒{2}";
        private const String StrSetExtDndInfo = "{0}设置分机{1}免打扰{2}";
        private const String StrCancelExtDndInfo = "{0}取消分机{1}免打扰{2}";
        private const String StrForceInsertInfo = "强插至号码{0}{1}";
        private const String StrExtenSpyInfo = "监听号码{0}{1}";
        private const String StrForceBreakInfo = "强拆至号码{0}{1}";
        private const String StrTransferInfo = "呼叫转接发送{0}";
        private const String StrCancelTransferInfo = "取消呼叫转接{0}";
        private const String StrCancelForceInsertInfo = "取消强插{0}";
        private const String StrCancelExtenSpyInfo = "取消监听{0}";
        private const String StrCancelForceBreakInfo = "取消强拆{0}";
        private const String StrHoldInfo = "呼叫保持{0}{1}";
        private const String StrCancelTransfer = "取回转接";
        private const String StrCallEndInfo = "与{0}通话结束，通话时长: {1}";
        private const String StrVoiceMessageInfo = "留言至{0}{1}";
        private const String StrCancalHoldInfo = "取回保持{0}{1}";
        private const String StrPickUpInfo = "代答{0}{1}";
        private const String StrAnswerQueueCallInfo = "接听{0}{1}";
        private const String StrNoCallInfo = "通话信息无法显示";
        private const String StrBusySoundPath = "Resource\\BusySounds\\default.wav";
        private const String StrSetExtenLimitInfo = "{0}设置分机{1}权限至{2}{3}";
        private const String StrHoldByLocal = " (local)";
        private const String StrEmptyParameters = "，返回的参数值为空！";
        private const String StrCancelCallOut = "取消拨号";
        private const String StrCallOut = "拨号";
        /// <summary>
        /// Login status line template with three placeholders, in this order: account, extension,
        /// server.
        /// </summary>
        private const String StrLoginStatusContent = "账号: {0}             座机: {1}             服务器: {2}";

        private const String StrReconnectPbxSuccess = "重新连接成功！";
        private const string StrInstantMsgError = "即时消息内容格式错误";
        private const string StrImRecordFormat = "{0}|{1}|{2}|{3}";
        private const String StrErrCode1000 = "1000";
        private const String StrErrCode1000Info = "本次通话转接次数太多，无法继续转接";
        private const String StrGetQueueFail = "获取队列信息失败！";
        private const String StrNewCall = "新来电";
        private const String StrOnTalking = "通话中";
        /// <summary>
        /// Compared with ExpandInfo's talk type by the hold, transfer and dial handlers to detect a
        /// call that is still being dialled out.
        /// </summary>
        private const String StrDailing = "拨号中";
        private const String StrUnknownInfo = "Unknown_info";
        private const String StrConfirmRestartNightService = "启动夜服失败，确定重新启\n动夜服？";
        private const String StrInCall = "内线";
        private const String StrOutCall = "外线";
        private const String StrNotConnection = "正在连接";
        private const String StrConnectionProper = "连接正常";
        private const String StrInitOverTime = "初始化分机信息时超时，请检查PBX和网络连接情况";
        private const String StrConnectionCorrupt = "连接已中断";
        private const String StrReLogin = "被别的话务台绑定，请重新登录";
        private const String StrLoginFail = "服务器连接失败，请检查服务器IP是否输入正确，或查看服务器是否正常运行。";
        private const String StrDisconnect = "连接已中断！";
        private const String StrConfirmReConnect = "连接已中断，重新连接吗？";
        private const String StrReConnectInfo = "重新连接中";
        private const String StrLoginSuccess = "登录成功";
        private const String StrIntitialize = "初始化";
        private const String StrFetchExtenInfo = "正在获取分机信息";
        private const String StrExitConfirm = "您确定要退出话务台吗？";
        private const String StrCallAfterHangup = "请挂机后再拨号！";
        private const String StrLoadAppInfoFail = "加载App配置文件失败！";
        private const String StrLoadAlarmReportFail = "Load alarm report module fail!";
        private const String StrExit = "退出";
        private const String StrLogsFolder = "Logs\\";
        private const String StrMenuReconnect = "重新连接";
        private const String StrMenuDisconnect = "断开连接";

        /// <summary>
        /// Windows Forms tray icon, used inside a WPF window; this works because
        /// System.Windows.Forms is referenced alongside WPF.
        /// </summary>
        private System.Windows.Forms.NotifyIcon _cNotifyIcon;
        private Window _winRestore;
        private double _dStartValueNs;
        private double _dStartValueWe;

        private Cursor _crCursor;
        private readonly StringCollections _operatorSource;
        /// <summary>
        /// Time stamp for transfer throttling. BtnTransClick refuses to act until one second has
        /// passed after this value.
        /// </summary>
        private DateTime _callTransferTimeSpan;

        /// <summary>
        /// Win32 connectivity check from wininet. It returns true when the machine reports a
        /// network connection, and it fills the out parameter with connection flags; the reserved
        /// argument is passed as zero.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);  

        private String _queueName;

        private String _mainFormTitle;
        /// <summary>
        /// Readonly collections, so the references cannot be swapped after construction, although
        /// their contents can still change.
        /// </summary>
        private readonly CallWaitQueueSource _mQueueSource;
        private ExtMgr _mExtMgr;
        private ExtStatusIcon _mCurrentExtIcon;
        private readonly StringCollections _mLogStatus;
        private readonly ObjectCollections _mActionLog;
        private readonly ObjectCollections _mInstantMsgLog;

        private readonly StringCollections _mainGroupSource;


        private bool _mBLeave;
        /// <summary>
        /// Object used only as a lock target for the heartbeat fields that follow.
        /// </summary>
        private readonly Object _mHeartLock;
        private bool _mBWaitHeart;
        private int _mTimeouts;
        private int _mHeartBeatTimeSpan;
        private int _mSendSocketTimes;
        private int _mQueryExtCount;

        private int _mGroupQueryIndex;
        private int _mQueryGroupInfoIndex;
        private bool _mIsReconnect;
        private bool _mBDisconnect;
        private bool _mBFinishInit;
        private bool _mIsLoginSuccess;
        private bool _hasClose;
        private bool _isTransferFrequently;
        private bool _isTransSwitchFrequently;
        private bool _isForceInsertFrequently;
        private bool _isForceBreakFrequently;
        private bool _isCallFrequently;
        private bool _isExtenSpyFrequently;
        private bool _isSendNightService;

        /// <summary>
        /// Static fields, shared by every MainWindow instance rather than held per window.
        /// </summary>
        private static int _currentVersion;
        private static int _extenTotalCount;
        private static Process p;
        private static int _reSendTimes;

        /// <summary>
        /// Cached bitmaps for the custom title-bar buttons in their normal and hover states.
        /// </summary>
        private BitmapImage _biBlue;
        private BitmapImage _biRed;
        private BitmapImage _biMaxNormal;
        private BitmapImage _biMinHover;
        private BitmapImage _biMinNormal;
        private BitmapImage _biRestoreHover;
        private BitmapImage _biMaxHover;
        private BitmapImage _biRestoreNormal;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;
        private string _loginUser;

        private readonly BackgroundWorker _bgWorker;
        #endregion



        #region method

        /// <summary>
        /// Puts the current call on hold. Warnings explain why a hold is refused during a force
        /// insert, a transfer or a dial-out. Silent returns cover the cases where no bound phone or
        /// no talk number is present.
        /// </summary>
        private void BtnHoldClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtForceInsert)
                {
                    Utils.ShowWarnMessageBox(StrCanNotHoldInForceInsert);
                    return;
                }

                if (_mExtMgr.GetTransferStatus())
                {
                    Utils.ShowWarnMessageBox(StrCanNotHoldInTransfer);
                    return;
                }

                if (ExpandInfo.GetInstance().GetStrTalkType() == StrDailing)
                {
                    Utils.ShowWarnMessageBox(StrCanNotHoldInCalling);
                    return;
                }

                String extenNum = ExpandInfo.GetInstance().GetStrTalkNumber();

                // The status is read before the emptiness check below. The null-or-empty test on
                // _bindPhone therefore guards only the later steps, not this lookup.
                CsExtStatus extStatus = _mExtMgr.GetExtStatus(_bindPhone);
                if (String.IsNullOrEmpty(_bindPhone) || ExpandInfo.GetInstance().GetStrTalkNumber().Length == 0)
                {
                    return;
                }

                // A hold only makes sense in an established call. Idle, transferring, ringing and
                // ringback states end the handler without a message.
                if (extStatus == CsExtStatus.ExtAvailable || extStatus == CsExtStatus.ExtTransfer || extStatus == CsExtStatus.ExtRing || extStatus == CsExtStatus.ExtRingback)
                {
                    return;
                }

                // Returns if the number is already in the hold list, so repeated clicks never send
                // a second hold request for the same party.
                if (OperationDefect.GetInstance().IsInHoldList(extenNum))
                {
                    return;
                }

                AddToHistoryList(extenNum);
                // The number is added to the hold list before the request is sent. A click
                // arriving while the request is still in flight is then caught by the check above.
                OperationDefect.GetInstance().AddToHoldList(extenNum);
                // The arguments are the bound phone, the current call id, the held party's number
                // and the outside-line id, all taken from ExpandInfo.
                WrapBridgeService.BsHold(_bindPhone, ExpandInfo.GetInstance().GetId(), extenNum, ExpandInfo.GetInstance().GetOutsideId());
                // Sets the hold flag that BtnDialClick reads, so dialling is refused while a call
                // is on hold.
                _mExtMgr.SetHoldStatus(true);
                // Copies TxbLocate's border brush onto the number box, resetting its border
                // appearance after a successful action; the other handlers repeat this step.
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Answers a call that is ringing on another extension, typed into TxbExtNum, using the
        /// bound phone.
        /// </summary>
        private void BtnPickupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(_bindPhone))
                {
                    return;
                }

                // If a pickup is already pending, another pickup is refused with the
                // take-the-handset warning until that flag is cleared.
                if (OperationDefect.GetInstance().GetPickUpStatus())
                {
                    Utils.ShowWarnMessageBox(StrHookPhone);
                    return;
                }

                ExtInfo bindPhoneInfo = _mExtMgr.GetExtInfo(_bindPhone);
                // The bound phone must be idle, or in transfer state, before it can take over
                // another call; any other status counts as busy.
                if (bindPhoneInfo.ExtStatus != CsExtStatus.ExtAvailable && bindPhoneInfo.ExtStatus != CsExtStatus.ExtTransfer)
                {
                    Utils.ShowWarnMessageBox(StrBindPhoneBusy);
                    return;
                }

                // The number is trimmed twice, so the second Trim has no effect; an empty entry
                // just puts focus back on the box.
                String loc = TxbExtNum.Text.Trim();
                if (loc.Trim().Length == 0)
                {
                    TxbExtNum.Focus();
                    return;
                }
                ExtInfo extenInfo = _mExtMgr.GetExtInfo(loc);
                // Only a ringing extension can be picked up. For example, an extension in
                // ExtTalking state gets the no-incoming-call warning.
                if (extenInfo.ExtStatus != CsExtStatus.ExtRing)
                {
                    Utils.ShowWarnMessageBox(StrNoCalling);
                    return;
                }
                // Existence is checked after the status lookup, so the warning for an unknown
                // extension appears only when GetExtInfo has already returned without throwing.
                if (!_mExtMgr.IsExtExisted(loc))
                {
                    Utils.ShowWarnMessageBox(ExtenNotExistInAll);
                    TxbExtNum.Focus();
                    return;
                }

                AddToHistoryList(loc);
                // Marks the pickup as pending before BsPickup is sent, which arms the check at the
                // top of this handler.
                OperationDefect.GetInstance().SetPickUpStatus(true);
                WrapBridgeService.BsPickup(_bindPhone, loc);
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

        }

        /// <summary>
        /// Starts a call transfer to the number in TxbExtNum or, while a transfer is active,
        /// cancels it. Both paths end by setting the transfer frequency flag and starting its
        /// protect timer.
        /// </summary>
        private void BtnTransClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A transfer or cancel clicked while the frequency flag is still set is refused
                // with a one-second countdown box.
                if (_isTransferFrequently)
                {
                    Utils.ShowMessageCountDownBox(StrFrequecyOperation, 1);
                    return;
                }

                // Example: if _callTransferTimeSpan is 10:00:00 and the click comes at 10:00:00.6,
                // Now is earlier than 10:00:01. The comparison is negative and the tip box is
                // shown.
                if (DateTime.Now.CompareTo(_callTransferTimeSpan.AddSeconds(1)) < 0)
                {
                    Utils.ShowMessageCountDownBox(StrOperateQuickTip, 1);
                    return;
                }

                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtForceInsert)
                {
                    Utils.ShowWarnMessageBox(StrNotTransferInInsert);
                    return;
                }

                if (ExpandInfo.GetInstance().GetStrTalkType() == StrDailing)
                {
                    // While dialling, the warning depends on the transfer flag: it tells the user
                    // either that a cancel is not possible or that a new transfer is not possible.
                    Utils.ShowWarnMessageBox(_mExtMgr.GetTransferStatus() ? StrNotCancelTransferInCallOut : StrNotTransferInCallOut);
                    return;
                }

                if (String.IsNullOrEmpty(_bindPhone))
                {
                    return;
                }

                // Toggle behaviour: with a transfer active, the click cancels it, using the number
                // stored by SetTransferNum in the start path below.
                if (_mExtMgr.GetTransferStatus())
                {
                    WrapBridgeService.BsCancelTransfer(_bindPhone,
                        CommonMgr.GetInstance().GetTransferNum(),
                        ExpandInfo.GetInstance().GetId());
                }
                else
                {
                    // An empty talk type means no call is in progress, so there is nothing to
                    // transfer.
                    if (ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                    {
                        Utils.ShowWarnMessageBox(StrNotTransferNoCall);
                        return;
                    }

                    ExtInfo bindPhoneInfo = _mExtMgr.GetExtInfo(_bindPhone);
                    // Ringing and ringback on the bound phone block the transfer, because the
                    // phone has no settled call to hand over.
                    if (bindPhoneInfo.ExtStatus == CsExtStatus.ExtRing ||
                        bindPhoneInfo.ExtStatus == CsExtStatus.ExtRingback)
                    {
                        Utils.ShowWarnMessageBox(StrNotTransferInRing);
                        return;
                    }

                    String transNum = TxbExtNum.Text.Trim();
                    if (_bindPhone == transNum)
                    {
                        Utils.ShowWarnMessageBox(StrNotTransferSelf);
                        TxbExtNum.Focus();
                        return;
                    }

                    // A transfer is refused when the target is the party already on the line. That
                    // is either an exact number match, or Validator.IsOutLine matching the talking
                    // number against the target.
                    if (ExpandInfo.GetInstance().GetStrTalkType().Length > 0)
                    {
                        String talkingExtenNum = ExpandInfo.GetInstance().GetStrTalkNumber();
                        bool isTalking = talkingExtenNum == transNum || Validator.IsOutLine(talkingExtenNum, transNum);
                        if (isTalking)
                        {
                            Utils.ShowWarnMessageBox(StrNotTransferInCalling);
                            TxbExtNum.Focus();
                            return;
                        }
                    }

                    // The busy check applies only to numbers _mExtMgr knows. Numbers that are not
                    // registered extensions skip the check and go straight to BsTransfer.
                    if (_mExtMgr.IsExtExisted(transNum) && MgrHelp.GetInstance().GetExtStatus(transNum) != CsExtStatus.ExtAvailable && MgrHelp.GetInstance().GetExtStatus(transNum) != CsExtStatus.ExtTransfer)
                    {
                        Utils.ShowWarnMessageBox(StrTransferExtenInBusy);
                        TxbExtNum.Focus();
                        return;
                    }
                    // The request is sent before the emptiness check below, so an empty target
                    // still produces a BsTransfer call; it is then simply not recorded.
                    WrapBridgeService.BsTransfer(_bindPhone, @transNum, ExpandInfo.GetInstance().GetId());
                    // Only a non-empty target is added to history and stored as the transfer
                    // number that a later cancel will use.
                    if (transNum.Length != 0)
                    {
                        AddToHistoryList(transNum);
                        CommonMgr.GetInstance().SetTransferNum(transNum);
                    }
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }

                // Reached after both the cancel branch and the start branch, so cancelling a
                // transfer is throttled in the same way as starting one.
                _isTransferFrequently = true;
                _protectTransferTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Dials the number in TxbExtNum from the bound phone. While a dial-out is in progress and
        /// cancellable, the same click sends the cancel request instead.
        /// </summary>
        private void BtnDialClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isCallFrequently)
                {
                    Utils.ShowMessageCountDownBox(StrFrequecyOperation, 1);
                    return;
                }

                // When CommonMgr reports that a dial-out can be cancelled, the click sends
                // BsCancelCallOut and skips every later check, including the number box.
                if (CommonMgr.GetInstance().GetCancelCallOutStatus())
                {
                    WrapBridgeService.BsCancelCallOut(_bindPhone, ExpandInfo.GetInstance().GetId());
                    return;
                }

                String extenNum = TxbExtNum.Text.Trim();
                if (extenNum.Length == 0)
                {
                    Utils.ShowWarnMessageBox(StrInputPhoneNum);
                    TxbExtNum.Focus();
                    return;
                }
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;

                // Dialling the bound phone itself is refused, because it is the console's own
                // handset.
                if (_bindPhone == extenNum)
                {
                    Utils.ShowWarnMessageBox(StrCanNotCallBindPhone);
                    TxbExtNum.Focus();
                    return;
                }

                CsExtTalkStatus talkStatus = CommonMgr.GetInstance().GetTalkStatus();
                // Dialling is refused while a force insert or force break is active, or while the
                // bound phone has a call on hold.
                if (talkStatus == CsExtTalkStatus.ExtForceInsert ||
                    talkStatus == CsExtTalkStatus.ExtForceBreak ||
                    _mExtMgr.GetHoldStatus())
                {
                    Utils.ShowWarnMessageBox(StrBindPhoneBusy);
                    return;
                }

                // A live talk number blocks dialling only when _mTransSwitchProtectList is empty.
                // A non-empty list lets a new call be placed even though a conversation is
                // recorded in ExpandInfo.
                if (_mTransSwitchProtectList.Count == 0 && ExpandInfo.GetInstance().GetStrTalkNumber().Length != 0)
                {
                    Utils.ShowWarnMessageBox(StrBindPhoneBusy);
                    return;
                }
                AddToHistoryList(extenNum);
                // _bindPhone is passed both as the calling phone and as the last argument, with
                // the current call id and the target number in between.
                WrapBridgeService.BsCallOut(_bindPhone, ExpandInfo.GetInstance().GetId(), extenNum, _bindPhone);
                // Blocks repeat dial clicks with the frequency message, and the call protect timer
                // is started right after.
                _isCallFrequently = true;
                _protectCallTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

        }

        /// <summary>
        /// Starts a force insert into a call on the typed extension or, if a force insert is
        /// already in progress, cancels it. Both paths set the force-insert frequency flag and
        /// start its protect timer.
        /// </summary>
        private void BtnForceinsertClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(_bindPhone))
                {
                    return;
                }

                if (_isForceInsertFrequently)
                {
                    Utils.ShowMessageCountDownBox(StrFrequecyOperation, 1);
                    return;
                }

                // Refused while a force insert or force break request is still pending, so two
                // such requests are never in flight together.
                if (OperationDefect.GetInstance().GetForceInsertStatus() || OperationDefect.GetInstance().GetForceBreakStatus())
                {
                    Utils.ShowWarnMessageBox(StrHookPhone);
                    return;
                }

                // Toggle behaviour: during a force insert, the click sends the cancel request.
                // Unlike the start path, this path skips the bound phone's idle check.
                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtForceInsert)
                {
                    WrapBridgeService.BsCancelForceInsert(_bindPhone, ExpandInfo.GetInstance().GetId());
                    // The pending flag is set on cancel as well, so the next click is also held
                    // back until OperationDefect clears it.
                    OperationDefect.GetInstance().SetForceInsertStatus(true);
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }
                else
                {
                    ExtInfo bindPhoneInfo = _mExtMgr.GetExtInfo(_bindPhone);
                    // Starting a force insert needs the bound phone to be idle or in transfer
                    // state, just like pickup.
                    if (bindPhoneInfo.ExtStatus != CsExtStatus.ExtAvailable && bindPhoneInfo.ExtStatus != CsExtStatus.ExtTransfer)
                    {
                        Utils.ShowWarnMessageBox(StrBindPhoneBusy);
                        return;
                    }

                    String extenNum = TxbExtNum.Text.Trim();
                    if (extenNum.Length == 0)
                    {
                        TxbExtNum.Focus();
                        return;
                    }
                    ExtInfo extenInfo = _mExtMgr.GetExtInfo(extenNum);
                    // The target must be in ExtTalking; inserting into an idle or ringing
                    // extension is refused with a hint to call that user directly.
                    if (extenInfo.ExtStatus != CsExtStatus.ExtTalking)
                    {
                        Utils.ShowWarnMessageBox(StrExtenNotCall);
                        return;
                    }
                    if (!_mExtMgr.IsExtExisted(extenNum))
                    {
                        Utils.ShowWarnMessageBox(ExtenNotExistInAll);
                        TxbExtNum.Focus();
                        return;
                    }

                    AddToHistoryList(extenNum);
                    // The arguments are the bound phone, the current call id, the target extension
                    // and the fixed mode string declared above.
                    WrapBridgeService.BsForceInsert(_bindPhone, ExpandInfo.GetInstance().GetId(), extenNum, StrForceInsertMode);
                    OperationDefect.GetInstance().SetForceInsertStatus(true);
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }

                // Set after either branch, so starting and cancelling a force insert share the
                // same throttle.
                _isForceInsertFrequently = true;
                _protectForceInsertTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion








    }
}
