/*
 * Handles the main window's title bar, the closing sequence, and the input for the number box, its
 * history suggestion list, the extension panels and instant messages. The title bar handlers swap
 * hover and normal bitmaps and toggle the window size on a double click. OnClosing either shuts
 * the application down at once, cancels the close when the confirm dialog is declined, or cancels
 * it and starts a one-second night-service timer. Enter in the number box acts by priority: the
 * bound number toggles duty, then a pending transfer, then a queued call, then dial, hold or
 * transfer depending on extension status. TextChanged fills the suggestion list from the number
 * history by prefix; selecting and arrow navigation write back into the box, with TextChanged
 * detached while they do so that the list being navigated is not rebuilt.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using DockingLibrary;
using RENRAREN.Base;
using RENRAREN.Modules.Common;
using RENRAREN.Utilities;





namespace RENRAREN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// 标题双击事件，改变窗体大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double click toggles the size; any exception is logged
            // and not rethrown, so a failing resize leaves the window as it was.
            if (e.ClickCount == 2)
            {
                try
                {
                    WindowSizeChange();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// 最大化图标鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaxIconMouseEnter(object sender, MouseEventArgs e)
        {
            // Swaps in the hover bitmap; the matching leave handler puts back the normal one.
            image_minmax.Source = _biMinHover;
        }

        /// <summary>
        /// 最大化图标鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaxIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_minmax.Source = _biMinNormal;
        }

        /// <summary>
        /// 最小化图标鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinIconMouseEnter(object sender, MouseEventArgs e)
        {
            // The restore button shows restore art when maximized and maximize art when normal; a
            // minimized window matches neither check and keeps its current image.
            if (WindowState == WindowState.Maximized)
            {
                image_restore.Source = this._biRestoreHover;
            }
            if (WindowState == WindowState.Normal) 
            {
                image_restore.Source = this._biMaxHover;
            }
        }

        /// <summary>
        /// 最小化图标鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinIconMouseLeave(object sender, MouseEventArgs e)
        {
            // Mirrors the enter handler, going back to the non-hover bitmap that matches the
            // current state.
            if (WindowState == WindowState.Maximized)
            {
                image_restore.Source = _biRestoreNormal;
            }
            if (WindowState == WindowState.Normal)
            {
                image_restore.Source = _biMaxNormal;
            }
        }

        /// <summary>
        /// 关闭图标鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        /// <summary>
        /// 关闭图标鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        /// <summary>
        /// Closing takes one of several exits; every path that returns normally, except declining
        /// the dialog and the night-service wait, disposes the pallet and shuts the whole
        /// application down rather than just this window.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // 判断之后的操作是否是明确的要求关闭话务台，而不是用户触发的关闭，
                // 若是明确退出话务台   则修改下次启动自动重连状态为关闭，否则修改自动重连状态                
                if (_hasClose)
                {
                    // _hasClose is set further down once exit has been confirmed, so a later close
                    // skips the dialog and shuts down straight away.
                    PalletDispose();
                    Application.Current.Shutdown();
                    return;
                }

                // Before login succeeds there is nothing to confirm, so the window closes without
                // a dialog.
                if (!_mIsLoginSuccess)
                {
                    base.OnClosing(e);
                    PalletDispose();
                    Application.Current.Shutdown();
                    return;
                }

                // The negated disconnect flag is passed to the dialog, whose night-service check
                // state is read back below.
                var r = new ConfirmDlg(StrExit);
                r.SetContent(StrExitConfirm, !_mBDisconnect);
                r.ShowDialog();

                // Declining the dialog cancels the close, leaving the window and all its timers
                // running.
                if (!r.GetResult())
                {
                    e.Cancel = true;
                    return;
                }

                // When already disconnected the application shuts down right after confirmation,
                // without the init or night-service handling.
                if (_mBDisconnect)
                {
                    base.OnClosing(e);
                    PalletDispose();
                    Application.Current.Shutdown();
                    return;
                }

                // If initialization never finished, all five timers are stopped and the init
                // window is closed before shutdown, so none of them ticks while the application
                // exits.
                if (!_mBFinishInit)
                {
                    _initTimer.Stop();
                    _heartTimer.Stop();
                    _systemTimer.Stop();
                    _talkTimer.Stop();
                    _dndTimer.Stop();
                    InitWinMgr.GetInstance().CloseInitWin();
                    base.OnClosing(e);
                    PalletDispose();
                    Application.Current.Shutdown();
                    return;
                }

                // Marking the window closed before the timer starts means the next OnClosing call
                // takes the first branch and exits without another dialog.
                _hasClose = true;
                _isSendNightService = r.GetIsCheckedNightService();
                if (_isSendNightService)
                {
                    // The close is cancelled and the timer started with a one-second interval;
                    // this path returns without disposing the pallet or shutting down.
                    _nightServiceTimer.Tick += HandleNightServiceTimer;
                    _nightServiceTimer.Interval = TimeSpan.FromSeconds(1);
                    _nightServiceTimer.Start();
                    e.Cancel = true;
                    return;
                }
                // Connected, fully initialized and no night service: dispose and exit.
                PalletDispose();
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; e.Cancel keeps whatever value it had when the
                // exception was thrown.
                Logger.Error(ex);
            }
        }

        private void TextBoxLocateKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LocateExten();
            }
        }

        /// <summary>
        /// 清空所有日志
        /// </summary>
        private void ClearAlllogMenuClick(object sender, RoutedEventArgs e)
        {
            _mActionLog.Clear();
        }

        private void MItemClearInstantMsgClick(object sender, RoutedEventArgs e)
        {
            _mInstantMsgLog.Clear();
        }

        /// <summary>
        /// 选择显示范围
        /// </summary>
        private void CmbDisplayRangeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection returns before the panel is touched.
            var selectedValue = CmbDisplayRange.SelectedValue;
            if (selectedValue == null)
            {
                return;
            }

            try
            {
                // A range change resets the view in order: apply the range, scroll to the top,
                // rebuild the grouped list, then clear the search text.
                DisplayRangeChanged(selectedValue.ToString());
                ScrollViewPanel.ScrollToVerticalOffset(0);
                GroupUpdateListViewData();
                TxbListSearch.Text = string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void TxbExtNumKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; while the suggestion list is open, Enter just closes it, so
            // the chosen text stays in the box and no call action runs.
            if (e.Key != Key.Return)
            {
                return;
            }
            //有下拉菜单显示时不处理
            if (LBoxSuggesstion.Visibility == Visibility.Visible)
            {
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
                return;
            }

            try
            {
                // Borrows the locate box's border brush, resetting any highlight on the number
                // box.
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;

                //不启用智能按键
                if (!CommonMgr.GetInstance().GetIsSmartKeyOpen())
                {
                    return;
                }

                if (_mExtMgr == null)
                {
                    return;
                }
                // Input that is only whitespace counts as empty and does nothing.
                var strNo = TxbExtNum.Text.Trim();
                if (strNo.Length == 0)
                {
                    return;
                }

                //判断状态优先级，转移>队列>内线呼出
                var st = _mExtMgr.GetExtStatus(_bindPhone);
                
                //签入的话  直接转为签入
                if (_bindPhone == strNo)
                {
                   
                    // Entering one's own bound number toggles duty after recording it in history:
                    // on duty pauses the service, off duty resumes it.
                    AddToHistoryList(strNo);
                    var bvalue = _mExtMgr.IsOnDuty();
                    if (bvalue)
                    {
                        WrapBridgeService.BsPauseService(_bindPhone);
                    }
                    else
                    {
                        WrapBridgeService.BsResumeService(_bindPhone);
                    }
                    return;
                }
  
                //转移一个话务员的状态
                if (_mExtMgr.GetTransferStatus())
                {
                    //校验座席转移
                    if (strNo != CommonMgr.GetInstance().GetTransferNum())
                    {
                        // While a transfer is pending, any number other than the configured
                        // transfer target is ignored.
                        return;
                    }
                    // The matching number completes the transfer by reusing the transfer button
                    // handler with a null event.
                    BtnTransClick(BtnTrans, null);
                    return;
                }

                // A number present in the queue source is answered or resumed, unless a talk type
                // is already set, which the guard below treats as an accidental press.
                if (_mQueueSource.ContainsNum(strNo))
                {
                    // 误触处理
                    if (ExpandInfo.GetInstance().GetStrTalkType().Length > 0)
                    { return; }

                    // Recorded in history only after the guard has passed.
                    AddToHistoryList(strNo);

                    // The hold list decides between resuming a held call and answering a queued
                    // one; both calls pass the queue entry's id taken from _mQueueSource.
                    bool isHold = _mHoldList.Contains(strNo);
                    var numId = _mQueueSource.GetNumId(strNo);


                    //在队列中且处于保持，则调用挂起恢复接口
                    if (isHold)
                    {
                        WrapBridgeService.BsCancelHold(_bindPhone, ExpandInfo.GetInstance().GetId(), strNo, numId);
                    }
                    else
                    {
                        //内线呼入 
                        WrapBridgeService.BsAnsQueCallIn(_bindPhone, ExpandInfo.GetInstance().GetId(), strNo, numId);
                    }
                    return;
                }

                // Idle states, available or unavailable, fall through to a plain dial through the
                // dial button handler.
                if (st == CsExtStatus.ExtUnavailable
                    || st == CsExtStatus.ExtAvailable)
                {
                    BtnDialClick(BtnDial, null);
                    return;
                }

                // While talking, the current talk number must be known; an empty one produces a
                // warning that a call can be made only after hanging up.
                if (st == CsExtStatus.ExtTalking)
                {
                    string taklNumber = ExpandInfo.GetInstance().GetStrTalkNumber();
                    if (taklNumber.Length == 0)
                    {
                        Utils.ShowWarnMessageBox(StrCallAfterHangup);
                        return;
                    }

                    // If the typed number is the current party, or Validator classifies it as an
                    // outside line against it, the hold handler runs; otherwise the transfer
                    // handler runs. Statuses not checked here do nothing.
                    var isOutLine = (strNo == taklNumber) || Validator.IsOutLine(taklNumber, strNo);
                    if (isOutLine)
                    {
                        BtnHoldClick(BtnHold, null);
                    }
                    else
                    {
                        BtnTransClick(BtnTrans, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MainWindowKeyDown(object sender, KeyEventArgs e)
        {
            // F12 moves focus to the number box from anywhere in the window unless it already has
            // focus.
            if (e.Key == Key.F12 && !TxbExtNum.IsFocused)
            {
                TxbExtNum.Focus();
            }
        }

        private void TabControlExtensSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //查找号码功能限定标识面板
            WPanelLocate.Visibility = TabItemPanel.IsSelected ? Visibility.Visible : Visibility.Hidden;
            // The null check is needed because SelectionChanged can fire while the XAML is still
            // loading, before the later-named elements are connected.
            if (WPanelPanelDisplay == null || LViewDispaly == null)
            {
                return;
            }
            // The count label shows the panel's child count on the panel tab and the list's item
            // count otherwise.
            LblDisplayExtCount.Content = TabItemPanel.IsSelected ? WPanelPanelDisplay.Children.Count : LViewDispaly.Items.Count;
        }

        private void LbSuggesstionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LBoxSuggesstion.Items.Count <= 0)
            {
                return;
            }

            try
            {
                // TextChanged is detached while the box text is written; otherwise
                // TxbExtNumTextChanged would clear and rebuild the list being navigated.
                TxbExtNum.TextChanged -= TxbExtNumTextChanged;
                if (LBoxSuggesstion.SelectedIndex != -1)
                {
                    var si = LBoxSuggesstion.SelectedItem as ListBoxItem;
                    if (si != null)
                    {
                        TxbExtNum.Text = si.Content.ToString();
                    }
                    TxbExtNum.Focus();
                    // Puts the caret at the end of the text without selecting anything.
                    TxbExtNum.Select(TxbExtNum.Text.Length, 0);
                }
                else
                {
                    // Index -1, reached by wrapping past either end with the arrow keys, restores
                    // the text the user typed, kept in Tag by the text-changed handler.
                    TxbExtNum.Text = (string)TxbExtNum.Tag;
                }
                TxbExtNum.TextChanged += TxbExtNumTextChanged;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 选择下拉菜单前拖住当前方向
        /// </summary>
        private void TextBoxPhonePreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (LBoxSuggesstion.Items.Count <= 0)
                {
                    return;
                }

                switch (e.Key)
                {
                    case Key.Down:
                        {
                            // Down wraps from the last item to -1, meaning the typed text; with
                            // three items the index goes 2 to -1 to 0.
                            var index = LBoxSuggesstion.SelectedIndex;
                            if (index == LBoxSuggesstion.Items.Count - 1)
                            {
                                index = -1;
                            }
                            else
                            {
                                index++;
                            }
                            LBoxSuggesstion.SelectedIndex = index;
                            TxbExtNum.Focus();
                            TxbExtNum.Select(TxbExtNum.Text.Length, 0);
                        }
                        break;
                    case Key.Up:
                        {
                            // Up from -1 jumps to the last item; with three items the index goes
                            // -1 to 2 to 1, and from 0 back to -1.
                            var index = LBoxSuggesstion.SelectedIndex;
                            if (index == -1)
                            {
                                index = LBoxSuggesstion.Items.Count - 1;
                            }
                            else
                            {
                                index--;
                            }
                            LBoxSuggesstion.SelectedIndex = index;
                            TxbExtNum.Focus();
                            TxbExtNum.Select(TxbExtNum.Text.Length, 0);
                        }
                        break;
                }
                // Runs for every key, keeping the current selection scrolled into view.
                LBoxSuggesstion.ScrollIntoView(LBoxSuggesstion.SelectedItem);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 号码文本框文字改变触发
        /// </summary>
        private void TxbExtNumTextChanged(object sender, TextChangedEventArgs e)
        {
            //搜索状态下无法选择
            if (_currentMode > 0)
            {
                return;
            }
            
            // The list is cleared before the try, so every edit starts from an empty list even if
            // the rebuild fails.
            LBoxSuggesstion.Items.Clear();
            try
            {
                var strNumber = TxbExtNum.Text.Trim();
                // The trimmed text is saved in Tag so that arrow navigation can restore it when
                // the selection returns to -1.
                TxbExtNum.Tag = strNumber;
                if (String.IsNullOrEmpty(strNumber))
                {
                    LBoxSuggesstion.Visibility = Visibility.Collapsed;
                    return;
                }
                foreach (var sValue in _phoneNumHistoryList)
                {
                    // A prefix test of each stored history entry against the lowercased input;
                    // typing "80" lists "801" and "8020" but not "180".
                    if (sValue.StartsWith(strNumber.ToLower()))
                    {
                        var lbi = new ListBoxItem
                        {
                            Content = sValue,
                        };
                        // Each item gets its own hover and click handlers, which keep the box and
                        // the list in step.
                        lbi.MouseEnter += AutoCompleteListBoxItemMouseEnter;
                        lbi.MouseUp += AutoListBoxItemMouseUp;
                        LBoxSuggesstion.Items.Add(lbi);
                    }
                }
                if (LBoxSuggesstion.Items.Count > 0)
                {
                    LBoxSuggesstion.Visibility = Visibility.Visible;
                }
                else
                {
                    LBoxSuggesstion.Visibility = Visibility.Collapsed;
                    LBoxSuggesstion.Items.Clear();
                }
                // Resets the border highlight and keeps focus in the box so typing can continue.
                TxbExtNum.BorderBrush = TxbLocate.BorderBrush;
                TxbExtNum.Focus();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 号码文本框自动完成下拉菜单鼠标单击事件
        /// </summary>
        private void AutoListBoxItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            var li = sender as ListBoxItem;
            if (li == null)
            {
                return;
            }
            {
                // Setting Text fires TextChanged, which rebuilds the list; the collapse that
                // follows hides it again.
                TxbExtNum.Text = li.Content.ToString();
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 自动完成下拉菜单鼠标进入事件
        /// </summary>
        private void AutoCompleteListBoxItemMouseEnter(object sender, MouseEventArgs e)
        {
            //移除索引设置事件
            LBoxSuggesstion.SelectionChanged -= LbSuggesstionSelectionChanged;
            // SelectionChanged is detached so hovering only highlights an item without copying it
            // into the box; a click does the copying.
            LBoxSuggesstion.SelectedItem = sender as ListBoxItem;
            TxbExtNum.Focus();
            // 光标设置在文本框中
            TxbExtNum.Select(TxbExtNum.Text.Length, 0);
            //加回事件
            LBoxSuggesstion.SelectionChanged += LbSuggesstionSelectionChanged;
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left click in the window closes an open suggestion list.
            if (LBoxSuggesstion.Visibility == Visibility.Visible)
            {
                LBoxSuggesstion.Visibility = Visibility.Collapsed;
            }
        }

        private void CmbSendScopeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CmbSendScope == null || CmbSendObject == null)
            {
                return;
            }
            // Index 1 is the queue scope and shows the queue label, index 2 targets an operator
            // picked from _operatorSource with the first one preselected, and any other index
            // hides both controls.
            switch (CmbSendScope.SelectedIndex)
            {
                case 1:
                    // The label's current content serves as the format template and _queueName
                    // fills its placeholder.
                    LblQueueName.Content = string.Format(LblQueueName.Content.ToString(), _queueName);
                    CmbSendObject.Visibility = Visibility.Hidden;
                    LblQueueName.Visibility = Visibility.Visible;
                    break;
                case 2:
                    CmbSendObject.ItemsSource = _operatorSource;
                    CmbSendObject.Visibility = Visibility.Visible;
                    CmbSendObject.SelectedIndex = 0;
                    LblQueueName.Visibility = Visibility.Hidden;
                    break;
                default:
                    CmbSendObject.Visibility = Visibility.Hidden;
                    LblQueueName.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void BtnSendClick(object sender, RoutedEventArgs e)
        {
            SendInstantMsg();
        }

        private void TxbImContentKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SendInstantMsg();
            }
        }

        private void SendInstantMsg()
        {
            // Empty or whitespace-only input sends nothing.
            var input = TxbImContent.Text.Trim();
            if (input.Length == 0)
            {
                return;
            }
            try
            {
                // The same-client scope is the default; the queue scope is refused when _queueName
                // holds the marker that means the bound extension is in no queue.
                var range = CsSyncScope.SameClient;
                string subKey = string.Empty;
                if (CmbSendScope.SelectedIndex == 1)
                {
                    if (_queueName == "无")
                    {
                        Utils.ShowWarnMessageBox("当前绑定分机不在队列中，无法发送消息！");
                        return;
                    }
                    range = CsSyncScope.QueueClient;
                }
                else if (CmbSendScope.SelectedIndex == 2)
                {
                    range = CsSyncScope.SimpleClient;
                    // subKey carries the chosen operator's value only for scope 2 and stays empty
                    // for the other scopes.
                    subKey = CmbSendObject.SelectedValue.ToString();
                }

                // The payload is pipe-delimited in the order time, login user, numeric scope,
                // subKey, text, with the time in 24-hour form such as 14:05:09; for non-operator
                // scopes the fourth field is empty.
                var key = string.Format(
                    "{0}|{1}|{2}|{3}|{4}",
                    DateTime.Now.ToString("HH:mm:ss"),
                    _loginUser,
                    (int) range,
                    subKey,
                    input);
                WrapBridgeService.BsSyncMsg(_bindPhone, (int) range, subKey, (int) CsMessageListType.Normal, "InstantMsg",
                                            key);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 消息选项卡选中改变
        /// </summary>
        private void MessageTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a tab resets its background to GhostWhite.
            if (ActionInfoTab.IsSelected)
            {
                ActionInfoTab.Background = Brushes.GhostWhite;
            }
            if (InstantMsgTab.IsSelected)
            {
                InstantMsgTab.Background = Brushes.GhostWhite;
            }
        }


        private void MenuSystemSetting_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void MenuBusinessManage_Click(object sender, RoutedEventArgs e)
        {
           
        }
    }
}
