/*
 * Holds the construction and support logic of the main window. The constructor binds the window's
 * lists to observable collections, resets connection and heartbeat state, sets up the timers and
 * wires a BackgroundWorker. The remaining methods are called from other parts of the window as
 * server replies and user actions arrive. Incoming instant messages are shown in a list and
 * appended to per-user daily log files. Action results are pushed to the top of a log list, and
 * ring times are tracked per extension. _currentVersion, set in UpdateUiGrade, decides which
 * controls are shown and where caller names are looked up. Hotkeys are rebuilt from settings on
 * each QuickKey call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using RENRAREN.Base;
using RENRAREN.Modules.BusinessManage.AddressBook;
using RENRAREN.Modules.Main;
using RENRAREN.UserControls;
using RENRAREN.Utilities;

namespace RENRAREN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        #region Private Field

        /// <summary>
        /// Numbers dialled from this client, kept as plain strings.
        /// </summary>
        private readonly List<string> _phoneNumHistoryList = new List<string>(); // 拨号记录
        private readonly Dictionary<string, ExtInfo> _groupDictionary = new Dictionary<string, ExtInfo>();
        private readonly Dictionary<string, ExtInfo> _searchDictionary = new Dictionary<string, ExtInfo>();
        private readonly List<string> _selectKeyList = new List<string>();
        private bool _isSelectAll = true;
        private readonly DispatcherTimer _heartTimer = new DispatcherTimer();
        private readonly DispatcherTimer _systemTimer = new DispatcherTimer();
        private readonly DispatcherTimer _talkTimer = new DispatcherTimer();
        private readonly DispatcherTimer _exitTimer = new DispatcherTimer();
        private readonly DispatcherTimer _initTimer = new DispatcherTimer();
        private readonly DispatcherTimer _dndTimer = new DispatcherTimer();
        private readonly DispatcherTimer _nightServiceTimer = new DispatcherTimer();
        private readonly DispatcherTimer _protectTransferTimer = new DispatcherTimer();
        private readonly DispatcherTimer _protectTransSwitchTimer = new DispatcherTimer();
        private readonly DispatcherTimer _protectForceInsertTimer = new DispatcherTimer();
        private readonly DispatcherTimer _protectForceBreakTimer = new DispatcherTimer();
        private readonly DispatcherTimer _protectCallTimer = new DispatcherTimer();
        private readonly DispatcherTimer _protectExtenSpyTimer = new DispatcherTimer();
        private readonly DispatcherTimer _reConnectTimer = new DispatcherTimer();
        /// <summary>
        /// Extension numbers currently held, managed elsewhere in the window.
        /// </summary>
        private readonly List<string> _mHoldList = new List<string>();
        /// <summary>
        /// Numbers waiting in the switch queue; RemoveFromSwitchQueue removes an entry from both
        /// this list and the visible queue.
        /// </summary>
        private readonly List<string> _mSwitchList = new List<string>();
        /// <summary>
        /// Cleared whenever the transfer button returns to its plain transfer state in
        /// BackToTransfer.
        /// </summary>
        private readonly List<string> _mTransSwitchProtectList = new List<string>();
        /// <summary>
        /// Fixed array of 15 image slots, sized at construction and never resized.
        /// </summary>
        private readonly ImageSource[] _mImageSource = new ImageSource[15];
        private readonly List<string> _fetchExtens = new List<string>();
        private string LuJing = "";
        /// <summary>
        /// Holds one entry per extension that is currently ringing, keyed by extension number, with
        /// the time the first ring event for that extension was seen.
        /// </summary>
        private readonly Dictionary<string, DateTime> _mExtRingTimeDictionary = new Dictionary<string, DateTime>(); // 座机号振铃时间

        #endregion

        #region Init Function

        /// <summary>
        /// Everything after InitializeComponent sits in one try block. If a step throws, the
        /// exception is logged and the later steps are skipped, so the window can open with some
        /// collections or handlers unset.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            try
            {
                GetInfoFromApp();
                _baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                LblHeartBeat.Content = StrNotConnection;

                InitBitMapImage();

                // Caps the window at the desktop work area, which excludes the taskbar, so
                // maximizing does not cover it.
                MaxWidth = SystemParameters.WorkArea.Width;
                MaxHeight = SystemParameters.WorkArea.Height;

                // The call-waiting queue is bound once here, so later changes to _mQueueSource
                // show up in LViewCallsQueue.
                _mQueueSource = new CallWaitQueueSource();
                LViewCallsQueue.ItemsSource = _mQueueSource;

                _mCurrentExtIcon = null;

                InitDispatcherTimer();

                _mHeartLock = new object();
                _mBWaitHeart = false;
                _mTimeouts = 0;
                _mSendSocketTimes = 0;

                _mLogStatus = new StringCollections();
                _mLogStatus.Clear();
                statusBar1.ItemsSource = _mLogStatus;

                _mActionLog = new ObjectCollections();
                _mActionLog.Clear();
                LViewLog.ItemsSource = _mActionLog;

                _mInstantMsgLog = new ObjectCollections();
                _mInstantMsgLog.Clear();
                LViewInstantMsg.ItemsSource = _mInstantMsgLog;

                _mainGroupSource = new StringCollections();
                CmbDisplayRange.ItemsSource = _mainGroupSource;

                _operatorSource = new StringCollections();

                _queueName = string.Empty;

                // A fresh window starts disconnected, not reconnecting, not logged in and with
                // initialization unfinished; the heartbeat counters start at zero.
                _mIsReconnect = false;
                _mBDisconnect = true;

                _mBFinishInit = false;
                _mIsLoginSuccess = false;

                _mBLeave = false;

                _loginUser = string.Empty;

                _mQueryExtCount = 0;
                _mGroupQueryIndex = 0;
                _mQueryGroupInfoIndex = 0;

                CreatePallet();

                ClearClientLog();

                // Progress reporting must be enabled, otherwise ReportProgress throws and
                // BgWorkerProgressChanged is never raised. The handlers are attached here, before
                // any run is started.
                _bgWorker = new BackgroundWorker();
                _bgWorker.WorkerReportsProgress = true;
                _bgWorker.DoWork += BgWorkerDoWork;
                _bgWorker.ProgressChanged += BgWorkerProgressChanged;
                _bgWorker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region Delegate & Event

        #region Operator Event

        /// <summary>
        /// Handles only sync events of type "InstantMsg". On success strMsg is split on '|'. Field
        /// 0 is the sender, field 1 a number and field 2 the message kind: 1 broadcast, 2 queue, 3
        /// personal. For kind 3 the text is field 4 and the peer is field 3 when this client sent
        /// it, otherwise field 1. A failed event still adds an empty Error item to the list.
        /// </summary>
        private void SetSyncMsg(string nouse, string strCaller, string strType, int operate, string strMsg, string strOperator, bool bSuccess)
        {
            if (strType != "InstantMsg")
            {
                return;
            }

            try
            {
                var number = string.Empty;
                string writeToLog;
                var instantContentType = CsInstantContentType.Error;

                if (!bSuccess)
                {
                    number = string.Empty;
                    writeToLog = string.Empty;
                    instantContentType = CsInstantContentType.Error;
                }
                else
                {
                    var words = strMsg.Split('|');

                    // Fewer than five fields cannot be parsed; the message is logged as a warning
                    // and nothing is shown.
                    if (words.Length < 5)
                    {
                        Logger.Warn(StrInstantMsgError);
                        return;
                    }

                    var logContent = string.Empty;

                    // Skips the first three fields, their three separators and one more character.
                    // For "u|101|1||hi" the offset is 1+3+1+4 = 9, which gives "hi". Any '|' later
                    // in the text is kept because the text is taken by position, not from the
                    // split.
                    writeToLog = strMsg.Substring(words[0].Length + words[1].Length + words[2].Length + 4);

                    // A kind other than 1, 2 or 3 leaves logContent empty and the type Error, but
                    // the item is still added below.
                    if (words[2] == "1")
                    {
                        logContent = string.Format(StrImRecordFormat, words[0], "1", words[1], writeToLog);

                        number = words[1];
                        instantContentType = CsInstantContentType.BroadCast;
                    }
                    else if (words[2] == "2")
                    {
                        logContent = string.Format(StrImRecordFormat, words[0], "2", words[1], writeToLog);

                        number = words[1];
                        instantContentType = CsInstantContentType.Queue;
                    }
                    else if (words[2] == "3")
                    {
                        writeToLog = words[4];

                        if (strCaller == _bindPhone)
                        {
                            logContent = string.Format(StrImRecordFormat, words[0], "3", words[3], writeToLog);

                            number = words[3];
                            instantContentType = CsInstantContentType.PersonalOut;
                        }
                        else
                        {
                            logContent = string.Format(StrImRecordFormat, words[0], "4", words[1], writeToLog);

                            number = words[1];
                            instantContentType = CsInstantContentType.PersonalIn;
                        }
                    }

                    // A message echoed back from this client clears the input box. A message from
                    // someone else highlights the tab so the user notices it.
                    if (strCaller == _bindPhone)
                    {
                        TxbImContent.Text = string.Empty;
                    }
                    else
                    {
                        InstantMsgTab.Background = (SolidColorBrush)System.Windows.Media.Brushes.OrangeRed;
                    }

                    WriteInstantMsg(logContent);
                }

                var instantMsgView = new InstantMsgItem(number, writeToLog, instantContentType);
                instantMsgView.AddChatNameToSelectEvent += InstantItemAddChatNameToSelectEvent;

                _mInstantMsgLog.Add(instantMsgView);

                // Selecting the last item, scrolling to it and then clearing the selection brings
                // the new message into view without leaving a row selected.
                LViewInstantMsg.SelectedIndex = LViewInstantMsg.Items.Count - 1;
                LViewInstantMsg.ScrollIntoView(LViewInstantMsg.SelectedItem);
                LViewInstantMsg.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Raised when a name in an instant-message item is clicked. The user's own name is
        /// ignored. Otherwise the send scope is set to its third entry and the name becomes the
        /// recipient, ready for typing.
        /// </summary>
        private void InstantItemAddChatNameToSelectEvent(string name)
        {
            if (name == _loginUser)
            {
                return;
            }

            CmbSendScope.SelectedIndex = 2;
            CmbSendObject.Text = name;
            TxbImContent.Focus();
        }

        /// <summary>
        /// Route data is parsed only when the request succeeded and returned text. Parse errors are
        /// logged and not passed on, so a bad route string does not stop the caller.
        /// </summary>
        private void OutRoutes(string nouse, string strRoutes, bool bSuccess)
        {
            if (bSuccess && strRoutes.Length > 0)
            {
                try
                {
                    Parser.ParseRoutes(strRoutes);
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }                
            }
        }

        /// <summary>
        /// Log items are inserted at index 0, so the newest result is always at the top. The tab is
        /// highlighted and the list scrolled back to the top.
        /// </summary>
        private void UpdateLog(string strResp)
        {
            var actionLog = new ActionLogItem(strResp, true);
            _mActionLog.Insert(0, actionLog);
            ActionInfoTab.Background = (SolidColorBrush)System.Windows.Media.Brushes.OrangeRed;

            LViewLog.SelectedIndex = 0;
            LViewLog.ScrollIntoView(LViewLog.SelectedItem);
            LViewLog.SelectedIndex = -1;
        }

        /// <summary>
        /// Same as UpdateLog(string) but creates the item as a failure.
        /// </summary>
        private void UpdateFailLog(string strResp)
        {
            var actionLog = new ActionLogItem(strResp, false);
            _mActionLog.Insert(0, actionLog);
            ActionInfoTab.Background = (SolidColorBrush)System.Windows.Media.Brushes.OrangeRed;

            LViewLog.SelectedIndex = 0;
            LViewLog.ScrollIntoView(LViewLog.SelectedItem);
            LViewLog.SelectedIndex = -1;
        }

        /// <summary>
        /// Only CallLog items get the callback that copies the caller's number into the dial box;
        /// items of other types cannot do this.
        /// </summary>
        private void UpdateLog(string strResp, CsActionType eType)
        {
            var actionLog = new ActionLogItem(strResp, eType, true);
            if (eType == CsActionType.CallLog)
            {
                actionLog.AddCallInNumToEditEvent += LogAddCallInNumToEditEvent;
            }

            _mActionLog.Insert(0, actionLog);
            ActionInfoTab.Background = (SolidColorBrush)System.Windows.Media.Brushes.OrangeRed;

            LViewLog.SelectedIndex = 0;
            LViewLog.ScrollIntoView(LViewLog.SelectedItem);
            LViewLog.SelectedIndex = -1;
        }

        /// <summary>
        /// Fills the dial box with a number taken from a call-log item, puts the caret at the
        /// start, gives it focus and gives it a red border.
        /// </summary>
        private void LogAddCallInNumToEditEvent(string phoneNum)
        {
            TxbExtNum.Text = phoneNum;
            TxbExtNum.SelectionStart = 0;
            TxbExtNum.Focus();
            TxbExtNum.BorderBrush = (SolidColorBrush)System.Windows.Media.Brushes.Red;
        }

        /// <summary>
        /// Unlike the other overloads, the success flag comes from the caller instead of being
        /// fixed.
        /// </summary>
        private void UpdateLog(string strResp, CsActionType eType, bool bSuccess)
        {
            ActionInfoTab.Background = (SolidColorBrush)System.Windows.Media.Brushes.OrangeRed;
            LViewLog.SelectedIndex = 0;
            LViewLog.ScrollIntoView(LViewLog.SelectedItem);
            LViewLog.SelectedIndex = -1;

            var item = new ActionLogItem(strResp, eType, bSuccess);
            _mActionLog.Insert(0, item);
        }

        /// <summary>
        /// Stores the details of the current call in the shared ExpandInfo instance. The talking
        /// flag is set for every talk type except "代答"; for that type only the type, number, call
        /// type and name are updated.
        /// </summary>
        private void TalkInfoSetting(string strNum, string strTalkType)
        {
            try
            {
                ExpandInfo.GetInstance().SetStrTalkType(strTalkType);
                ExpandInfo.GetInstance().SetStrTalkNumber(strNum);

                if (strTalkType != "代答")
                {
                    ExpandInfo.GetInstance().SetIsTalking(true);
                }

                // 计算通话类型：内线通话或外线通话
                // 内线通话： 通话号码为已存在的座机 (否则为外线)
                var callType = _mExtMgr.IsExtExisted(strNum) ? StrInCall : StrOutCall;

                ExpandInfo.GetInstance().SetStrCallType(callType);

                var talkName = string.Empty;

                // With _currentVersion above 0 the name comes from the address book. Otherwise it
                // is looked up only when the number is a known extension. An empty result from
                // either path becomes "未知".
                if (_currentVersion > 0)
                {
                    talkName = NewsLetterListDlg.GetInstance().GetCallerName(strNum);
                }
                else
                {
                    if (MgrHelp.GetInstance().IsExtExisted(strNum))
                    {
                        talkName = MgrHelp.GetInstance().GetExtName(strNum);
                    }
                }

                if (string.IsNullOrEmpty(talkName))
                {
                    talkName = "未知";
                }

                ExpandInfo.GetInstance().SetTalkName(talkName);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Only the first ring of an extension is recorded; later ExtRing events keep the original
        /// time. On any other status an existing entry is removed and the manager's ring time is
        /// cleared. For example, with ExtRing at 10:00:00, ExtRing again at 10:00:05 and then
        /// ExtTalking, the time stays 10:00:00 and is then cleared. A status change for an
        /// extension that never rang does nothing.
        /// </summary>
        private void SetPhoneRingTime(string strExtNum, CsExtStatus eStatus)
        {
            if (eStatus == CsExtStatus.ExtRing)
            {
                if (!_mExtRingTimeDictionary.ContainsKey(strExtNum))
                {
                    _mExtRingTimeDictionary.Add(strExtNum, DateTime.Now);
                }
            }

            // 当座机由振铃变为非振铃状态时，需将座机的振铃时间设为空值
            if (eStatus != CsExtStatus.ExtRing)
            {
                if (_mExtRingTimeDictionary.ContainsKey(strExtNum))
                {
                    _mExtMgr.SetExtRingTime(strExtNum, string.Empty);
                    _mExtRingTimeDictionary.Remove(strExtNum);
                }
            }
        }

        private void UpdateUiGrade()
        {
            // The first bind runs right after Show, before WindowLoaded has read the edition.
            _currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
            // The form-mode menu is shown only for version -1.
            MenuFormMode.Visibility = _currentVersion == -1 ? Visibility.Visible : Visibility.Collapsed;

            // Versions below 1 (-1 and 0) lose the night-service menu, force insert, force break,
            // spy and two separators. Only version 0 also widens the remaining call buttons to 70
            // and adjusts their margins.
            if (_currentVersion < 1)
            {
                MenuNightService.Visibility = Visibility.Collapsed;
                BtnForceinsert.Visibility = Visibility.Collapsed;
                BtnForcebreak.Visibility = Visibility.Collapsed;
                BtnExtenSpy.Visibility = Visibility.Collapsed;
                address_separator.Visibility = Visibility.Collapsed;
                night_separator.Visibility = Visibility.Collapsed;

                if (_currentVersion == 0)
                {
                    BtnHold.Width = 70;
                    BtnHold.Margin = new Thickness(10, 0, 10, 0); 
                    BtnTrans.Width = 70;
                    BtnTrans.Margin=new Thickness(1,0,10,0);
                    BtnPickup.Width = 70;
                    BtnDial.Width = 70;
                    BtnDial.Margin = new Thickness(10, 6, 10, 0);
                    BtnService.Width = 70;
                }
            }

            // Versions below 2 also lose messaging and the alarm clock. Two columns are hidden by
            // collapsing their headers through one shared style and setting their widths to 0,
            // which hides the cells as well.
            if (_currentVersion < 2)
            {
                BtnMessage.Visibility = Visibility.Collapsed;
                MenuAlarmclock.Visibility = Visibility.Collapsed;

                //Hide AlarmTime column
                var @collapsed = new Style(typeof (GridViewColumnHeader));
                @collapsed.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
                GViewColumnAlarmTime.HeaderContainerStyle = @collapsed;
                GViewColumnAlarmTime.Width = 0;

                //Hide LeaveMessage column
                GViewColumnLeaveMessage.HeaderContainerStyle = @collapsed;
                GViewColumnLeaveMessage.Width = 0;
            }
        }

        /// <summary>
        /// Rebuilds the status bar from scratch with the login user, bound phone and address from
        /// RegMgr. In mode 0 it also adds a login time; this is the time of the call, so each call
        /// sets it again.
        /// </summary>
        private void UpdateStatusBar()
        {
            _mLogStatus.Clear();
            _mLogStatus.Add(string.Format(StrLoginStatusContent,
                _loginUser,
                _bindPhone,
                RegMgr.GetInstance().GetIp(1)));

            if (_currentMode == 0)
            {
                var sTime = "             登录时间: " + string.Format("{0:yyyy年MM月dd日 HH:mm:ss}", DateTime.Now);
                _mLogStatus.Add(sTime);
            }
        }

        #endregion

        #region Heart Beat Timer Fun

        /// <summary>
        /// Sets the count of missed heartbeat replies back to zero.
        /// </summary>
        private void ResetTimeout()
        {
            lock (_mHeartLock)
            {
            }

            _mTimeouts = 0;
        }

        #endregion

        #region UI Message Response

        /// <summary>
        /// Removes all window command bindings and detaches the dial-box key handler before adding
        /// new ones, so repeated calls do not leave duplicate shortcuts. An empty modifier setting
        /// means single-key hotkeys; anything else means modifier+key command bindings.
        /// </summary>
        private void QuickKey()
        {
            CommandBindings.Clear();
            TxbExtNum.PreviewKeyDown -= HotKeyKeyDown;

            var modifierKeys = CommonMgr.GetInstance().GetModifierKeys();
            
            if (modifierKeys.Length == 0)
            {
                SingleHotKey();
                return;
            }

            DoubleHotKey(modifierKeys);
        }

        /// <summary>
        /// Single-key hotkeys work only while the dial box has keyboard focus, because the handler
        /// is attached to that text box alone.
        /// </summary>
        private void SingleHotKey()
        {
            TxbExtNum.PreviewKeyDown += HotKeyKeyDown;
        }

        /// <summary>
        /// Shortcut values are stored as ints and compared with e.Key.GetHashCode(), which for an
        /// enum is its underlying value, so a stored value equals (int)Key. Each function whose key
        /// matches is invoked with a null event argument. The event is not marked handled, so the
        /// key still reaches the text box.
        /// </summary>
        private void HotKeyKeyDown(object sender, KeyEventArgs e)
        {
            var shortCut = CommonMgr.GetInstance().GetShortCut();

            if (!shortCut.ContainsValue(e.Key.GetHashCode()))
            {
                return;
            }

            int hotKey;
            bool bExist;

            foreach (var funcName in shortCut.Keys)
            {
                bExist = shortCut.TryGetValue(funcName, out hotKey);
                if (!bExist)
                {
                    return;
                }

                if (e.Key.GetHashCode() != hotKey)
                {
                    continue;
                }

                switch (funcName)
                {
                    case "hold":
                        BtnHoldClick(BtnHold, null);
                        break;
                    case "dial":
                        BtnDialClick(BtnDial, null);
                        break;
                    case "message":
                        BtnMessageClick(BtnMessage, null);
                        break;
                    case "break":
                        BtnForcebreakClick(BtnForcebreak, null);
                        break;
                    case "transfer":
                        BtnTransClick(BtnTrans, null);
                        break;
                    case "insert":
                        BtnForceinsertClick(BtnForceinsert, null);
                        break;
                    case "pickup":
                        BtnPickupClick(BtnPickup, null);
                        break;
                    case "leave":
                        BtnServiceClick(BtnService, null);
                        break;
                    case "spy":
                        BtnExtenSpyClick(BtnExtenSpy, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the setting to a modifier and falls back to Alt for any unknown text. Each
        /// configured function then gets its own command bound to modifier+key.
        /// </summary>
        private void DoubleHotKey(string strModifierKeys)
        {
            var shortCut = CommonMgr.GetInstance().GetShortCut();

            ModifierKeys modifierKeys;
            switch (strModifierKeys)
            {
                case "Alt":
                    modifierKeys = ModifierKeys.Alt;
                    break;
                case "Shift":
                    modifierKeys = ModifierKeys.Shift;
                    break;
                case "Win":
                    modifierKeys = ModifierKeys.Windows;
                    break;
                case "Ctrl":
                    modifierKeys = ModifierKeys.Control;
                    break;
                default:
                    modifierKeys = ModifierKeys.Alt;
                    break;
            }

            int hotkey;
            bool bExist;
            Key key;
            foreach (var funcName in shortCut.Keys)
            {
                bExist = shortCut.TryGetValue(funcName, out hotkey);
                if (!bExist)
                {
                    return;
                }

                // The same int stored for HotKeyKeyDown is cast back to a Key here.
                key = (Key) hotkey;

                switch (funcName)
                {
                    case "hold":
                        CustomShortCutAdd(key, modifierKeys, BtnHoldClick);
                        break;
                    case "dial":
                        CustomShortCutAdd(key, modifierKeys, BtnDialClick);
                        break;
                    case "transfer":
                        CustomShortCutAdd(key, modifierKeys, BtnTransClick);
                        break;
                    case "pickup":
                        CustomShortCutAdd(key, modifierKeys, BtnPickupClick);
                        break;
                    case "leave":
                        CustomShortCutAdd(key, modifierKeys, BtnServiceClick);
                        break;
                    case "insert":
                        CustomShortCutAdd(key, modifierKeys, BtnForceinsertClick);
                        break;
                    case "break":
                        CustomShortCutAdd(key, modifierKeys, BtnForcebreakClick);
                        break;
                    case "message":
                        CustomShortCutAdd(key, modifierKeys, BtnMessageClick);
                        break;
                    case "spy":
                        CustomShortCutAdd(key, modifierKeys, BtnExtenSpyClick);
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a new command for each gesture and binds it on the window, so the shortcut works
        /// wherever focus is inside the window. QuickKey removes these bindings again by clearing
        /// CommandBindings.
        /// </summary>
        private void CustomShortCutAdd(Key key, ModifierKeys modifierkey, ExecutedRoutedEventHandler executed)
        {
            var edit = new RoutedUICommand();
            var height = new KeyGesture(key, modifierkey);
            edit.InputGestures.Add(height);
            var binding = new CommandBinding(edit, executed);
            CommandBindings.Add(binding);
        }

        /// <summary>
        /// Acts only on numbers in the switch list. The number is removed from the visible queue
        /// and from the list, and the transfer button returns to plain transfer.
        /// </summary>
        private void RemoveFromSwitchQueue(string strPhoneNum)
        {
            if (_mSwitchList.Contains(strPhoneNum))
            {
                _mQueueSource.RemoveFromQueue(strPhoneNum);
                _mSwitchList.Remove(strPhoneNum);

                BackToTransfer();
            }
        }

        /// <summary>
        /// Resets the transfer button label, clears the transfer flag in the extension manager and
        /// empties the transfer-switch protect list.
        /// </summary>
        private void BackToTransfer()
        {
            BtnTrans.Content = StrTransferTag;
            _mExtMgr.SetTransferStatus(false);

            _mTransSwitchProtectList.Clear();
        }

        #endregion

        #region Special Function

        /// <summary>
        /// The pop-up and the looping ring music each depend on their own setting. A blank music
        /// file name skips the music even when music is enabled. Any exception is logged so call
        /// handling goes on.
        /// </summary>
        private void CallInProcess(string strCaller, bool isCallIn)
        {
            try
            {
                if (CommonMgr.GetInstance().GetAllowCallInPopUp())
                {
                    NotifyWindow.Show(strCaller, isCallIn);
                }

                var musicFile = CommonMgr.GetInstance().GetCallingMusicFile().Trim();
                if (CommonMgr.GetInstance().GetAllowCallInMusic() && musicFile.Length > 0)
                {
                    // Builds a path under Resource\Musics by plain concatenation, which relies on
                    // _baseDirectory ending with a separator, as AppDomain.BaseDirectory does.
                    var musicFilePath = _baseDirectory +
                                        string.Format("Resource\\Musics\\{0}", musicFile);

                    SoundPlaying.PlayLoopMusic(musicFilePath);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Undoes CallInProcess by closing the pop-up and stopping the looping music.
        /// </summary>
        private void CloseCallInInfoAfterHangup()
        {
            NotifyWindow.CloseNotifyWindow();
            SoundPlaying.StopToPlayMusic();
        }

        /// <summary>
        /// strRights is read as a string of one-character flags, where '1' at a fixed index grants
        /// a right. Indexes used here: 2 alarm, 3 do-not-disturb, 4 rights, 5 extension names, 7
        /// address export, 8 night service, 9 hidden extensions, 12 transfer switch, 13 tone, 15
        /// company address. A string too short to reach an index leaves that right false. For
        /// example "0011" grants alarm and do-not-disturb only.
        /// </summary>
        private void ParseUserRights(string strRights)
        {
            if (strRights.Length < 3)
            {
                UserRights.IsAllowSetAlarm = false;
            }
            else
            {
                UserRights.IsAllowSetAlarm = strRights.Substring(2, 1) == "1";
            }

            if (strRights.Length < 4)
            {
                UserRights.IsAllowSetDnd = false;
            }
            else
            {
                UserRights.IsAllowSetDnd = strRights.Substring(3, 1) == "1";
            }

            if (strRights.Length < 5)
            {
                UserRights.IsAllowSetRights = false;
            }
            else
            {
                UserRights.IsAllowSetRights = strRights.Substring(4, 1) == "1";
            }

            // Menus are only ever disabled here when a right is missing; this method never enables
            // them.
            if (!UserRights.IsAllowSetRights)
            {
                MenuManageExt.IsEnabled = false;
            }

            if (strRights.Length < 6)
            {
                UserRights.IsAllowEditExtenName = false;
            }
            else
            {
                UserRights.IsAllowEditExtenName = strRights.Substring(5, 1) == "1";
            }

            // These controls are hidden whatever the rights string contains.
            MenuGroupSetting.Visibility = Visibility.Hidden;
            BtnHold.Visibility = Visibility.Hidden;
            BtnPickup.Visibility = Visibility.Hidden;
            BtnForceinsert.Visibility = Visibility.Hidden;
            BtnForcebreak.Visibility = Visibility.Hidden;
            BtnService.Visibility = Visibility.Hidden;
            BtnMessage.Visibility = Visibility.Hidden;
            BtnExtenSpy.Visibility = Visibility.Hidden;
            InstantMsgTab.Visibility = Visibility.Hidden;
            WPanelDisplayRange.Visibility = Visibility.Hidden;
            MenuNightService.Visibility = Visibility.Collapsed;
            night_separator.Visibility = Visibility.Collapsed;
            address_separator.Visibility = Visibility.Collapsed;
            MenuToneSetting.Visibility = Visibility.Collapsed;

            if (strRights.Length < 8)
            {
                UserRights.IsAllowExportAddress = false;
            }
            else
            {
                UserRights.IsAllowExportAddress = strRights.Substring(7, 1) == "1";
            }

            if (strRights.Length < 9)
            {
                UserRights.IsAllowSetNightServiceExten = false;
            }
            else
            {
                UserRights.IsAllowSetNightServiceExten = strRights.Substring(8, 1) == "1";
            }

            if (!UserRights.IsAllowSetNightServiceExten)
            {
                MenuNightService.IsEnabled = false;
            }

            if (strRights.Length < 10)
            {
                UserRights.IsAllowHiddenExten = false;
            }
            else
            {
                UserRights.IsAllowHiddenExten = strRights.Substring(9, 1) == "1";
            }

            if (!UserRights.IsAllowHiddenExten)
            {
                MenuPhonelock.IsEnabled = false;
            }

            if (strRights.Length < 13)
            {
                UserRights.IsAllowTransSwitch = false;
            }
            else
            {
                UserRights.IsAllowTransSwitch = strRights.Substring(12, 1) == "1";
            }

            if (strRights.Length < 14)
            {
                UserRights.IsAllowTone = false;
            }
            else
            {
                UserRights.IsAllowTone = strRights.Substring(13, 1) == "1";
            }

            if (strRights.Length < 16)
            {
                UserRights.IsAllowCompanyAddress = false;
            }
            else
            {
                UserRights.IsAllowCompanyAddress = strRights.Substring(15, 1) == "1";
            }
        }

        /// <summary>
        /// The busy sound plays only when the setting is on and the bound phone is talking or
        /// ringing. It plays once through PlayMusic, not the looping player, and only if the file
        /// exists.
        /// </summary>
        private void PlayBusySound()
        {
            try
            {
                if (!CommonMgr.GetInstance().GetAllowBusySound())
                {
                    return;
                }

                var extStatus = _mExtMgr.GetExtStatus(_bindPhone);
                if (extStatus != CsExtStatus.ExtTalking && extStatus != CsExtStatus.ExtRing)
                {
                    return;
                }

                var musicFilePath = _baseDirectory + StrBusySoundPath;
                var fi = new FileInfo(musicFilePath);
                if (fi.Exists)
                {
                    SoundPlaying.PlayMusic(musicFilePath);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        #endregion

        #region LoadInfo Function

        /// <summary>
        /// Only for versions above 0. The returned instance is not used; the call only gets the
        /// address-book dialog instance before it is needed.
        /// </summary>
        private void LoadAddressInfo()
        {
            if (_currentVersion > 0)
            {
                NewsLetterListDlg.GetInstance();
            }
        }

        /// <summary>
        /// Appends one line to InstantMsg\&lt;user&gt;\&lt;yyyyMMdd&gt;.log under the base
        /// directory, so each login user gets a new file each day. Errors are logged and not passed
        /// on.
        /// </summary>
        private void WriteInstantMsg(string content)
        {
            try
            {
                var strFilePath = string.Format("{0}InstantMsg\\{1}\\{2}.log",
                    _baseDirectory, _loginUser, string.Format("{0:yyyyMMdd}", DateTime.Now));

                CheckFile(strFilePath);

                File.AppendAllText(strFilePath, content + "\r\n");
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Creates the user's folder and an empty file when they are missing. Closing the stream
        /// from File.Create releases the handle, so the append that follows can open the file.
        /// </summary>
        private void CheckFile(string filePath)
        {
            var dirPath = string.Format("{0}InstantMsg\\{1}", _baseDirectory, _loginUser);

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            if (!File.Exists(filePath))
            {
                File.Create(filePath).Close();
            }
        }

        #endregion

        #endregion
    }
}
