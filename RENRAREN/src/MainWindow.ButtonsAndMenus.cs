/*
 * Handles the main window's call-control buttons, its menu items and the switch between full and
 * compact layouts, sending call actions to WrapBridgeService after checking state held in the
 * singletons ExpandInfo, CommonMgr and OperationDefect and in the extension manager _mExtMgr. The
 * force-break, spy and transfer-switch handlers follow one pattern: validate the bound phone and
 * the target, send the request, then set a per-action flag and start a timer so repeat clicks are
 * refused. Numbers acted on are recorded through AddToHistoryList. Extension location tries
 * number, name and hidden-list lookups before scrolling the panel. Modal dialogs have their
 * callback events wired only for the duration of ShowDialog, while modeless windows are skipped
 * when SubWinController reports them already shown.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RENRAREN.Base;
using RENRAREN.Entities;
using RENRAREN.Modules.BusinessManage;
using RENRAREN.Modules.GroupManage;
using RENRAREN.Modules.Help;
using RENRAREN.Modules.LogQuery;
using RENRAREN.Modules.SystemSetting;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using RENRAREN.Modules.BusinessManage.AddressBook;
using log4net;

namespace RENRAREN
{
    public partial class MainWindow
    {
        #region 按钮事件

        /// <summary>
        /// Toggles a force break: if the current talk status is already ExtForceBreak it cancels
        /// it, otherwise it starts one on the extension typed in TxbExtNum. Both paths mark
        /// OperationDefect's force-break status and arm the repeat-click guard.
        /// </summary>
        private void BtnForcebreakClick(object sender, RoutedEventArgs e)
        {
            // Without a bound phone there is no extension to act from, so the click is ignored
            // silently.
            if (string.IsNullOrEmpty(_bindPhone)) return;
            // The flag is set at the end of every successful request here, so a click made before
            // it is cleared only shows a one-second count-down message.
            if (_isForceBreakFrequently)
            {
                Utils.ShowMessageCountDownBox(StrFrequecyOperation, 1);
                return;
            }
            try
            {
                // A true status from either a force insert or a force break, both of which this
                // kind of handler sets after sending, blocks a new request while it is still set.
                if (OperationDefect.GetInstance().GetForceInsertStatus() || OperationDefect.GetInstance().GetForceBreakStatus())
                {
                    Utils.ShowWarnMessageBox(StrHookPhone);
                    return;
                }
                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtForceBreak)
                {
                    WrapBridgeService.BsCancelForceBreak(_bindPhone, ExpandInfo.GetInstance().GetId());
                    OperationDefect.GetInstance().SetForceBreakStatus(true);
                    // Copies the locate box's border brush onto the extension box, resetting
                    // whatever border it had.
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }
                else
                {
                    ExtInfo extInfo = _mExtMgr.GetExtInfo(_bindPhone);
                    // Force break may only start from an idle bound phone; Available and Dnd are
                    // the two accepted states.
                    if ((extInfo.ExtStatus != CsExtStatus.ExtAvailable) && (extInfo.ExtStatus != CsExtStatus.ExtDnd))
                    {
                        Utils.ShowWarnMessageBox(StrBindPhoneBusy);
                        return;
                    }
                    string strBarg = TxbExtNum.Text.Trim();
                    // An empty target just moves focus back to the input box and shows no message.
                    if (strBarg.Length == 0)
                    {
                        TxbExtNum.Focus();
                        return;
                    }
                    if (!_mExtMgr.IsExtExisted(strBarg))
                    {
                        Utils.ShowWarnMessageBox(ExtenNotExistInAll);
                        TxbExtNum.Focus();
                        return;
                    }
                    ExtInfo strExtInfo = _mExtMgr.GetExtInfo(strBarg);
                    // Only a target that is currently talking can be broken into.
                    if (strExtInfo.ExtStatus != CsExtStatus.ExtTalking)
                    {
                        Utils.ShowWarnMessageBox(StrNotBreakNotCall);
                        return;
                    }
                    AddToHistoryList(strBarg);
                    // The break mode comes from CommonMgr, so the same button can behave
                    // differently depending on that setting.
                    WrapBridgeService.BsForceBreak(_bindPhone, ExpandInfo.GetInstance().GetId(), strBarg, CommonMgr.GetInstance().GetForceBreakMode());
                    OperationDefect.GetInstance().SetForceBreakStatus(true);
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }
                // The flag is set before the timer starts, so the guard is active as soon as the
                // request has been sent; an exception thrown earlier skips both lines and leaves
                // the guard off.
                _isForceBreakFrequently = true;
                _protectForceBreakTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnServiceClick(object sender, RoutedEventArgs e)
        {
            // Uses Length directly, so this check expects _bindPhone to be non-null.
            if (_bindPhone.Length == 0) return;
            try
            {
                // Switches between pausing and resuming service according to the current on-duty
                // state: on duty pauses, off duty resumes.
                var blOnDuty = _mExtMgr.IsOnDuty();
                if (blOnDuty)
                {
                    WrapBridgeService.BsPauseService(_bindPhone);
                }
                else
                {
                    WrapBridgeService.BsResumeService(_bindPhone);
                }
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Sends a voice message from the bound phone to the extension in TxbExtNum after a chain
        /// of checks, each of which shows its own warning and stops.
        /// </summary>
        private void BtnMessageClick(object sender, RoutedEventArgs e)
        {
            var strBarg = TxbExtNum.Text.Trim();
            if (string.IsNullOrEmpty(strBarg)) return;
            // Refuses clicks that come within one second of _callTransferTimeSpan, for example a
            // stamp of 10:00:00 blocks clicks until 10:00:01. This method reads that stamp but
            // does not update it.
            if (DateTime.Now.CompareTo(_callTransferTimeSpan.AddSeconds(1)) < 0)
            {
                Utils.ShowMessageCountDownBox(StrOperateQuickTip, 1);
                return;
            }
            try
            {
                // An empty talk type is treated as the bound phone not being in a call, which this
                // action requires.
                if (ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                {
                    Utils.ShowWarnMessageBox(StrNotMessageNotCall);
                    return;
                }
                ExtInfo extInfo = _mExtMgr.GetExtInfo(_bindPhone);
                // Ringing and ringback both count as not yet connected, so no message can be sent
                // in either state.
                if ((extInfo.ExtStatus == CsExtStatus.ExtRing) || (extInfo.ExtStatus == CsExtStatus.ExtRingback))
                {
                    Utils.ShowWarnMessageBox(StrNotMessageInRing);
                    return;
                }
                if (!_mExtMgr.IsExtExisted(strBarg))
                {
                    Utils.ShowWarnMessageBox(ExtenNotExistInAll);
                    return;
                }
                // The target may not be the bound phone itself nor the party it is currently
                // talking with.
                if (_bindPhone == strBarg)
                {
                    Utils.ShowWarnMessageBox(StrNotMessageSelf);
                    return;
                }
                if (ExpandInfo.GetInstance().GetStrTalkNumber() == strBarg)
                {
                    Utils.ShowWarnMessageBox(StrNotMessageInCall);
                    return;
                }
                AddToHistoryList(strBarg);
                WrapBridgeService.BsVoiceMessage(_bindPhone, strBarg, ExpandInfo.GetInstance().GetId());
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Acts on one row of the call queue. The button's DataContext is cast to CallInfo, so a
        /// different context type throws, which the catch logs. The row's CallOperation string
        /// picks one of three actions: Switch, Resume or Answer.
        /// </summary>
        private void ButtonAnswerClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_bindPhone)) return;
            try
            {
                Button button = (Button)sender;
                object dataContext = button.DataContext;
                CallInfo callInfo = (CallInfo)dataContext;
                string strPhoneOperate = callInfo.PhoneNum;
                if (strPhoneOperate.Length == 0)
                    return;

                bool blCanOperate;
                string strTalkNum = ExpandInfo.GetInstance().GetStrTalkNumber();
                IEnumerable<RouteEntity> routeList;
                if (callInfo.CallOperation == CsCallOpertion.Switch.ToString())
                {
                    blCanOperate = false;
                    // Switch is allowed when the protect list holds the current talk number
                    // exactly, or holds an empty entry while a call is in progress. The Count
                    // check adds nothing once Contains has matched.
                    if (_mTransSwitchProtectList.Contains(strTalkNum) || (strTalkNum.Length != 0 && _mTransSwitchProtectList.Contains(string.Empty) && _mTransSwitchProtectList.Count > 0))
                        blCanOperate = true;
                    else
                    {
                        routeList = CommonMgr.GetInstance().GetRoutes();
                        foreach (RouteEntity curRoute in routeList)
                        {
                            // Otherwise each route prefix is tried in front of the talk number,
                            // for example prefix "9" and talk number "8001" give "98001", and any
                            // match in the protect list allows the switch.
                            string callInString = curRoute.RoutePrefix + strTalkNum;
                            if (_mTransSwitchProtectList.Contains(callInString))
                            {
                                blCanOperate = true;
                                break;
                            }
                        }
                    }
                    // A disallowed switch returns with no message.
                    if (!blCanOperate)
                    {
                        return;
                    }
                    if (_isTransSwitchFrequently)
                    {
                        Utils.ShowMessageCountDownBox(StrFrequecyOperation, 1);
                        return;
                    }
                    // Transfers the selected queued number using the row's CalleeId, then sets the
                    // switch flag and starts its timer, the same way the force-break handler
                    // guards against repeats.
                    WrapBridgeService.BsTransSwitch(_bindPhone, ExpandInfo.GetInstance().GetId(), strPhoneOperate, callInfo.CalleeId);
                    _isTransSwitchFrequently = true;
                    _protectTransSwitchTimer.Start();
                }
                else if (callInfo.CallOperation == CsCallOpertion.Resume.ToString())
                {
                    // Hold is cancelled only when the bound phone has no active talk type;
                    // otherwise the click does nothing.
                    if (ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                    {
                        WrapBridgeService.BsCancelHold(_bindPhone, ExpandInfo.GetInstance().GetId(), strPhoneOperate, callInfo.CalleeId);
                    }
                }
                else if (callInfo.CallOperation == CsCallOpertion.Answer.ToString())
                {
                    // While _mBLeave is set, answering queued calls is refused silently.
                    if (_mBLeave)
                    {
                        return;
                    }
                    CsExtStatus extStatus = MgrHelp.GetInstance().GetExtStatus(_bindPhone);
                    // Answering a queued call is refused while the bound phone is Available, Dnd
                    // or ringing; an info message is shown instead, and the request goes out only
                    // from other states.
                    if ((extStatus == CsExtStatus.ExtAvailable) || (extStatus == CsExtStatus.ExtDnd) || (extStatus == CsExtStatus.ExtRing))
                    {
                        Utils.ShowInfoMessageBox(StrPickPhone);
                        return;
                    }
                    WrapBridgeService.BsAnsQueCallIn(_bindPhone, ExpandInfo.GetInstance().GetId(), strPhoneOperate, callInfo.CalleeId);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnLocateClick(object sender, RoutedEventArgs e)
        {
            LocateExten();
        }

        /// <summary>
        /// Mirrors the force-break handler for extension spying: cancel when the talk status is
        /// already ExtSpy, otherwise validate and start spying on the typed extension, then arm the
        /// spy repeat guard.
        /// </summary>
        private void BtnExtenSpyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(_bindPhone)) return;
                if (_isExtenSpyFrequently)
                {
                    Utils.ShowMessageCountDownBox(StrFrequecyOperation, 1);
                    return;
                }
                // Unlike the force-break handler, only the spy status is consulted here.
                if (OperationDefect.GetInstance().GetExtenSpyStatus())
                {
                    Utils.ShowWarnMessageBox(StrHookPhone);
                    return;
                }
                if (CommonMgr.GetInstance().GetTalkStatus() == CsExtTalkStatus.ExtSpy)
                {
                    WrapBridgeService.BsCancelExtenSpy(_bindPhone, ExpandInfo.GetInstance().GetId());
                    OperationDefect.GetInstance().SetExtenSpyStatus(true);
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }
                else
                {
                    ExtInfo extInfo = _mExtMgr.GetExtInfo(_bindPhone);
                    if ((extInfo.ExtStatus != CsExtStatus.ExtAvailable) && (extInfo.ExtStatus != CsExtStatus.ExtDnd))
                    {
                        Utils.ShowWarnMessageBox(StrBindPhoneBusy);
                        return;
                    }
                    string strBarg = TxbExtNum.Text.Trim();
                    if (strBarg.Length == 0)
                    {
                        TxbExtNum.Focus();
                        return;
                    }
                    if (!_mExtMgr.IsExtExisted(strBarg))
                    {
                        Utils.ShowWarnMessageBox(ExtenNotExistInAll);
                        TxbExtNum.Focus();
                        return;
                    }
                    ExtInfo strExtInfo = _mExtMgr.GetExtInfo(strBarg);
                    // Only a target that is currently talking can be spied on.
                    if (strExtInfo.ExtStatus != CsExtStatus.ExtTalking)
                    {
                        Utils.ShowWarnMessageBox(StrExtenNotCall);
                        return;
                    }
                    AddToHistoryList(strBarg);
                    WrapBridgeService.BsExtenSpy(_bindPhone, ExpandInfo.GetInstance().GetId(), strBarg);
                    OperationDefect.GetInstance().SetExtenSpyStatus(true);
                    TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                }
                _isExtenSpyFrequently = true;
                _protectExtenSpyTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
        #region 工具

        /// <summary>
        /// 坐席定位
        /// 
        /// 1、此坐席存在于显示面板中：将此坐席头像显示为选中状态，并滚动到显示面板可视范围之内。
        /// 2、此坐席被隐藏：提示坐席被隐藏。
        /// 3、此坐席不存在于显示面板中：提示坐席不存在。
        /// </summary>
        private void LocateExten()
        {
            // Clears the previous selection first, so even a failed lookup leaves no icon
            // highlighted.
            if (_mCurrentExtIcon != null)
                _mCurrentExtIcon.SetUnselect();
            string strExtKey = TxbLocate.Text.Trim();
            if (string.IsNullOrEmpty(strExtKey)) return;
            List<string> lockedList = CommonMgr.GetInstance().GetLockedList();
            // A key found in the locked list is reported as hidden before any icon lookup, so
            // hidden extensions are never selected.
            if (lockedList.Contains(strExtKey))
            {
                Utils.ShowWarnMessageBox(ExtenHidden);
                TxbLocate.Focus();
                return;
            }

            try
            {
                bool blNumber = true;
                // The lookup is tried by number first, then by name; blNumber records which one
                // succeeded so the matching index lookup is used below.
                _mCurrentExtIcon = _mExtMgr.GetExtIcon(strExtKey);
                if (_mCurrentExtIcon == null)
                {
                    blNumber = false;
                    _mCurrentExtIcon = _mExtMgr.GetExtIconByName(strExtKey);
                    if (_mCurrentExtIcon == null)
                    {
                        // When neither lookup finds an icon, a locked extension whose name matches
                        // counts as hidden. Otherwise the message depends on whether the extension
                        // exists anywhere by number or name: if it does it is outside the current
                        // panel, if not it does not exist at all.
                        if (CheckExtenExistByName(strExtKey, lockedList))
                        {
                            Utils.ShowWarnMessageBox(ExtenHidden);
                        }
                        else
                        {
                            string strMsg = CheckExtenExist(strExtKey) ? ExtenNotExistInCurrentPanel : ExtenNotExistInAll;
                            Utils.ShowWarnMessageBox(strMsg);
                        }
                        TxbLocate.Focus();
                        return;
                    }
                }
                _mCurrentExtIcon.SetSelect();

                double dblPanelWidth = WPanelPanelDisplay.ActualWidth;
                // Row capacity is the panel width divided by 90, truncated and kept at least 1,
                // for example 450 gives 5 per row and 60 gives 1.
                var intExtCountOfRow = (int)(dblPanelWidth / 90);
                if (intExtCountOfRow < 1)
                {
                    intExtCountOfRow = 1;
                }
                int intExtIndex = blNumber ? _mExtMgr.GetExtIndex(strExtKey) : _mExtMgr.GetExtIndexByName(strExtKey);

                int intLockCount = 0;
                // Counts locked extensions that sit before the target in the manager's order,
                // skipping indexes of -1. Hidden icons take no slot in the panel, so the target's
                // visible position is its index minus that count.
                foreach (int index in from lockedExtKey in lockedList
                                      select _mExtMgr.GetExtIndex(lockedExtKey)
                                          into index
                                          where (index != -1) && (index < intExtIndex)
                                          select index)
                {
                    intLockCount++;
                }
                intExtIndex -= intLockCount;

                // Integer division gives the target's row, and each row moves the offset by 64,
                // less 128. For example index 12 with 2 locked before it and 5 per row gives row
                // 2, offset 0. Negative offsets are clamped to 0, so the first rows scroll to the
                // top.
                double dblOffset = ((intExtIndex / intExtCountOfRow) * 64) - 128;
                if (dblOffset < 0)
                {
                    dblOffset = 0;
                }
                ScrollViewPanel.ScrollToVerticalOffset(dblOffset);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns true when any key in the list maps to an extension whose Name equals the search
        /// text. FirstOrDefault on a sequence of bools yields false when nothing matches.
        /// </summary>
        private bool CheckExtenExistByName(string strExtKey, IEnumerable<string> extenList)
        {
            return (from extKey in extenList
                    let curExtInfo = _mExtMgr.GetExtInfo(extKey)
                    where curExtInfo.Name == strExtKey
                    select true).FirstOrDefault();
        }

        /// <summary>
        /// Checks existence by number first and only scans every extension by name when that fails.
        /// </summary>
        private bool CheckExtenExist(string strExtKey)
        {
            bool blCheck = _mExtMgr.IsExtExisted(strExtKey);
            if (!blCheck)
            {
                List<string> allExtList = _mExtMgr.GetAllExts();
                blCheck = CheckExtenExistByName(strExtKey, allExtList);
            }
            return blCheck;
        }

        private void AddToHistoryList(string phoneNum)
        {
            // Numbers already present are not added again, so repeated actions on one extension
            // leave a single entry.
            if (!_phoneNumHistoryList.Contains(phoneNum))
            {
                _phoneNumHistoryList.Add(phoneNum);
            }
        }
        #endregion
        #region 菜单事件

        private void ClickMenuPhoneLock(object sender, RoutedEventArgs e)
        {
            // The refresh callback is attached only while the modal dialog is open and is detached
            // once ShowDialog returns, so a closed dialog keeps no reference to this window.
            var phoneLockDlg = new PhoneLockDlg();
            phoneLockDlg.RefreshEvent += RefreshPhoneLocked;
            phoneLockDlg.ShowDialog();
            phoneLockDlg.RefreshEvent -= RefreshPhoneLocked;
            phoneLockDlg = null;
        }

        private void ClickMenuPwdChange(object sender, RoutedEventArgs e)
        {
            var passWordMgrDlg = new PassWordMgrDlg();
            passWordMgrDlg.ShowDialog();
            passWordMgrDlg = null;
        }

        private void ClickMenuFormMode(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeMode();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ClicMenuToneSetting(object sender, RoutedEventArgs e)
        {
            var toneSetting = new ToneSetting();
            toneSetting.ShowDialog();
            toneSetting = null;
        }

        private void ClickMenuOptions(object sender, RoutedEventArgs e)
        {
            // The options dialog receives the current title, and its three events update the
            // title, the alarm report panel and the hot keys while it is open; all three are
            // detached after ShowDialog returns.
            var optionsSetting = new OptionsSetting(_mainFormTitle);
            optionsSetting.UpdateTitleEvent += UpdateMainTitle;
            optionsSetting.UpdateAlarmReportEvent += ShowOrHideAlarmReport;
            optionsSetting.HotKeyEvent += QuickKey;
            optionsSetting.ShowDialog();
            optionsSetting.UpdateTitleEvent -= UpdateMainTitle;
            optionsSetting.UpdateAlarmReportEvent -= ShowOrHideAlarmReport;
            optionsSetting.HotKeyEvent -= QuickKey;
            optionsSetting = null;
        }

        private void ClickMenuExit(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ClickMenuNewsLetter(object sender, RoutedEventArgs e)
        {
            // The address book runs as a separate executable in the application base folder. The
            // Process object is created once and kept in p; later clicks restart it only after it
            // has exited, so a running instance is not started twice.
            var strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "WTongXunLu.exe";
            if (p == null)
            {
                p = new Process
                {
                    StartInfo = { FileName = strPath }
                };
                p.Start();
            }
            else if (p.HasExited)
            {
                p.Start();
            }
            if (p != null) p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
        }

        private void ClickMenuNightService(object sender, RoutedEventArgs e)
        {
            // Each modeless window below is skipped when SubWinController reports it already
            // shown, so clicking the menu again does not open a second copy.
            if (SubWinController.GetInstance().GetNightServiceWinShow()) return;
            var nightServiceDlg = new NightServiceDlg();
            nightServiceDlg.Show();
        }

        private void ClickMenuAlarmClock(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetAlarmWinShow()) return;
            var alarmClockDlg = new AlarmClockDlg();
            alarmClockDlg.Show();
        }

        private void ClickMenuDnd(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetDndWinShow()) return;
            var dndDlg = new DndDlg();
            dndDlg.Show();
        }

        private void ClickMenuManageExt(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetExtenRightsWinShow()) return;
            var phoneExtManageDlg = new PhoneExtManageDlg();
            phoneExtManageDlg.Show();
        }

        private void ClickMenuManageGroup(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetGroupManageWinShow()) return;
            var groupManage = new GroupManage();
            groupManage.Show();
        }

        private void ClickMenuSetHistory(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetOperationLogWinShow()) return;
            var setHistoryDlg = new SetHistoryDlg();
            setHistoryDlg.Show();
        }

        private void ClickMenuCallRecord(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetCallRecordWinShow()) return;
            var callRecordDlg = new CallRecordDlg();
            // The call record window is also registered with SubWinController before it is shown.
            SubWinController.GetInstance().SetCallRecordWinObject(callRecordDlg);
            callRecordDlg.Show();
        }

        private void ClickMenuInstantMsg(object sender, RoutedEventArgs e)
        {
            if (SubWinController.GetInstance().GetInstantMsgWinShow()) return;
            var instantMsg = new InstantMsg();
            instantMsg.Show();
        }

        private void ClickMenuLicenseUpdate(object sender, RoutedEventArgs e)
        {
            // The license dialog may raise CloseMainWindowEvent while it is open, which runs
            // CloseMainWindow.
            var licenseInput = new LicenseInput(1);
            licenseInput.CloseMainWindowEvent += CloseMainWindow;
            licenseInput.ShowDialog();
            licenseInput.CloseMainWindowEvent -= CloseMainWindow;
            licenseInput = null;
        }

        private void ClickMenuHelpCenter(object sender, RoutedEventArgs e)
        {
            var helpCenter = new HelpCenter();
            helpCenter.ShowDialog();
        }

        private void ClickMenuAbout(object sender, RoutedEventArgs e)
        {
            var helpAbout = new HelpAbout();
            helpAbout.ShowDialog();
        }

        private void ClickMenuReconnect(object sender, RoutedEventArgs e)
        {
            // Works as a toggle: when already disconnected it reconnects, otherwise it tears the
            // connection down and relabels the menu so the next click reconnects.
            if (_mBDisconnect)
            {
                ExecuteConnectSocket();
            }
            else
            {
                ImgStatusBall.Source = _biRed;
                LblHeartBeat.Content = StrConnectionCorrupt;
                Logger.Warn(StrConnectionCorrupt);
                // The disconnected flag is set before the UI is disabled and the socket is closed,
                // so the next click of this menu takes the reconnect branch.
                _mBDisconnect = true;
                SetAllButtonAvailable(false);
                SetAllMenusAvailable(false);
                SetPalletAvailable(false);
                // The news letter list dialog is hidden only when _currentVersion is above 0.
                if (_currentVersion > 0)
                    NewsLetterListDlg.GetInstance().Visibility = Visibility.Collapsed;
                _mExtMgr.SetExtenIconAvailable(false);
                // All four timers are stopped, so talk time, system time, DND and heartbeat
                // updates halt while disconnected.
                _talkTimer.Stop();
                _systemTimer.Stop();
                _dndTimer.Stop();
                _heartTimer.Stop();
                UpdateFailLog(StrDisconnect);
                WrapBridgeService.BsDisConnectSocket();
                MenuReconnect.Header = StrMenuReconnect;
            }
        }

        #endregion

        /// <summary>
        /// 刷新加锁
        /// </summary>
        private void RefreshPhoneLocked(List<string> doLock, List<string> cancelLock)
        {
            try
            {
                foreach (var aDoLock in doLock)
                {
                    _mExtMgr.SetExtLock(aDoLock, "开");
                }
                foreach (var aCancelLock in cancelLock)
                {
                    _mExtMgr.SetExtLock(aCancelLock, "关");
                }
                var strRange = (string)CmbDisplayRange.SelectedItem;
                DisplayRangeChanged(strRange);
                UpdateListViewData();
                UpdateLog(string.Format(StrHiddenExtenInfo, "成功"));
            }
            catch (Exception)
            {
                UpdateLog(string.Format(StrHiddenExtenInfo, "失败"));
            }
        }

        /// <summary>
        /// The raw title is stored for the options dialog. Each underscore is doubled before
        /// display because a WPF Label treats a single underscore as an access key marker and would
        /// hide it.
        /// </summary>
        private void UpdateMainTitle(string title)
        {
            _mainFormTitle = title;
            LblTitleInfo.Content = title.Replace("_", "__");
        }

        /// <summary>
        /// Showing the alarm report widens the right margin of the locate panel, display range
        /// panel and tab control from 10 to 25 and makes the report dock visible; hiding it
        /// reverses all four settings.
        /// </summary>
        private void ShowOrHideAlarmReport(bool isShow)
        {
            if (isShow)
            {
                WPanelLocate.Margin = new Thickness(0, 14, 25, 0);
                WPanelDisplayRange.Margin = new Thickness(0, 44, 25, 5);
                TabControlExtens.Margin = new Thickness(10, 52, 25, 12);
                DockPanelAlarmReport.Visibility = Visibility.Visible;
            }
            else
            {
                WPanelLocate.Margin = new Thickness(0, 14, 10, 0);
                WPanelDisplayRange.Margin = new Thickness(0, 44, 10, 5);
                TabControlExtens.Margin = new Thickness(10, 52, 10, 12);
                DockPanelAlarmReport.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 切换模式
        /// </summary>
        private void ChangeMode()
        {
            if (_currentMode == 0)
                BackToMini();
            else
                BackToFull();
            UpdateStatusBar();
            TxbExtNum.Focus();
        }

        /// <summary>
        /// 切换到完整模式
        /// </summary>
        private void BackToFull()
        {
            menuRow.Height = new GridLength(22);
            leftColumn.Width = new GridLength(270);
            rightColumn.Width = new GridLength(100, GridUnitType.Star);
            Width = 900;
            Height = 680;
            Left = (SystemParameters.WorkArea.Width - Width) / 2;

            statusBar1.Width = 602.917;

            _currentMode = 0;
            MenuFormMode.Header = "简约模式";

            MessageTabControl.Visibility = Visibility.Visible;

            MenuMain.Height = 22.0;
            var menuList = MenuMain.Items.OfType<MenuItem>();
            foreach (MenuItem tempMenu in menuList)
            {
                tempMenu.FontSize = 12;
            }

            Grid.SetRow(LViewCallsQueue, 1);
            Grid.SetRowSpan(LViewCallsQueue, 3);
            LViewCallsQueue.Width = 250;
            LViewCallsQueue.Height = 159.183;
            LViewCallsQueue.Margin = new Thickness(11.994, 14.213, 0, 0);
            LViewCallsQueue.FontSize = 12;
            var gvCallQueueColumns = GViewQueueCall.Columns.OfType<FixedWidthColumn>();
            // Queue columns are matched by header text: the phone number column gets 88, the time
            // column 102, and every other column 55.
            foreach (FixedWidthColumn header in gvCallQueueColumns)
            {
                if (header.Header.ToString() == StrPhoneNum)
                {
                    header.FixedWidth = 88;
                    continue;
                }
                if (header.Header.ToString() == StrTime)
                {
                    header.FixedWidth = 102;
                    continue;
                }
                header.FixedWidth = 55;
            }

            Grid.SetRow(WPanelCallInfo, 1);
            Grid.SetRowSpan(WPanelCallInfo, 3);
            Grid.SetColumn(WPanelCallInfo, 1);
            WPanelCallInfo.Height = 24;
            WPanelCallInfo.Margin = new Thickness(10, 14.213, 0 ,0);
            LblCurrentCall.Width = 62.289;
            LblCurrentCall.Height = 24;
            LblCurrentCall.FontSize = 12;
            LblCurrentCallInfo.Width = 319.711;
            LblCurrentCallInfo.Height = 24;
            LblCurrentCallInfo.FontSize = 14;

            Grid.SetRow(SPanelOperate, 1);
            Grid.SetRowSpan(SPanelOperate, 3);
            SPanelOperate.Margin = new Thickness(11.994, 183, 0, 0);
            SPanelOperate.Width = 250;
            SPanelOperate.Height = 90;

            WPanelExtNum.Height = 24;
            WPanelButton.Height = 60;
            WPanelButton.Margin = new Thickness(0, 6, 0, 0);

            LblExtNum.FontSize = 12;
            LblExtNum.Width = 46;
            LblExtNum.Height = 24;
            TxbExtNum.Width = 189;
            TxbExtNum.Height = 22;
            TxbExtNum.FontSize = 12;

            // When _currentVersion is below 1 the named buttons get individual widths and margins
            // and only font size and height are set on all ButtonItems; otherwise every ButtonItem
            // gets the same width of 58.
            if (_currentVersion < 1)
            {
                BtnHold.Width = 70;
                BtnHold.Margin = new Thickness(10, 0, 10, 0);
                BtnTrans.Width = 70;
                BtnTrans.Margin = new Thickness(1, 0, 10, 0);
                BtnPickup.Width = 70;
                BtnDial.Width = 70;
                BtnDial.Margin = new Thickness(10, 6, 10, 0);
                BtnService.Width = 70;
                BtnService.Margin = new Thickness(1, 6, 5, 0);

                var varButtonItems = WPanelButton.Children.OfType<ButtonItem>();
                foreach (ButtonItem curTemp in varButtonItems)
                {
                    curTemp.FontSize = 12;
                    curTemp.Height = 23;
                }
            }
            else
            {
                var varButtonItems = WPanelButton.Children.OfType<ButtonItem>();
                foreach (ButtonItem curTemp in varButtonItems)
                {
                    curTemp.Width = 58;
                    curTemp.Height = 23;
                    curTemp.FontSize = 12;
                }
            }
        }

        /// <summary>
        /// 切换到简约模式
        /// </summary>
        private void BackToMini()
        {
            menuRow.Height = new GridLength(7, GridUnitType.Star);
            leftColumn.Width = new GridLength(100, GridUnitType.Star);
            rightColumn.Width = new GridLength(0);
            // The window is set back to Normal before resizing, because Width and Height would not
            // change the size of a maximized window.
            WindowState = WindowState.Normal;
            Width = 700;
            Height = 550;
            Left = (SystemParameters.WorkArea.Width - Width) / 2;

            statusBar1.Width = 380.0;

            _currentMode = 1;
            MenuFormMode.Header = "完整模式";

            MessageTabControl.Visibility = Visibility.Collapsed;

            Grid.SetRow(LViewCallsQueue, 1);
            Grid.SetRowSpan(LViewCallsQueue, 1);
            LViewCallsQueue.Margin = new Thickness(10, 10, 10, 10);

            Grid.SetRow(WPanelCallInfo, 2);
            Grid.SetRowSpan(WPanelCallInfo, 1);
            Grid.SetColumn(WPanelCallInfo, 0);

            Grid.SetRow(SPanelOperate, 3);
            Grid.SetRowSpan(SPanelOperate, 1);
            SPanelOperate.Margin = new Thickness(10, 10, 10, 10);

            AdjustElementSize();
        }
    }
}
