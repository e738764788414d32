/*
 * Runs the main window's extension list (display, filtering, checkbox selection and CSV export),
 * sizes its controls, drives the system-tray icon and menu, and handles a custom resize. The
 * extension list always reads dictionaries from _mExtMgr, _groupDictionary or _searchDictionary,
 * so every filter re-points LViewDispaly.ItemsSource. Checked extension numbers live in
 * _selectKeyList, which row checkboxes, the header checkbox and export all share. Resizing uses a
 * nearly transparent 20×20 helper window dragged under the mouse; on release its movement resizes
 * this window. The background-worker handlers pause and restart the timers around loading and
 * re-enable controls after a reconnect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RENRAREN.Base;
using RENRAREN.Modules.BusinessManage;
using RENRAREN.Modules.Common;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using Binding = System.Windows.Data.Binding;
using Brushes = System.Windows.Media.Brushes;
using Cursors = System.Windows.Input.Cursors;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DataGridCell = System.Windows.Controls.DataGridCell;
using MessageBox = System.Windows.Forms.MessageBox;
using MenuItem = System.Windows.Controls.MenuItem;
using Thickness = System.Windows.Thickness;
using WindowState = System.Windows.WindowState;
using Window = System.Windows.Window;
using FormsMenuItem = System.Windows.Forms.MenuItem;
using FormsContextMenu = System.Windows.Forms.ContextMenu;
using FormsMouseEventHandler = System.Windows.Forms.MouseEventHandler;
using FormsMouseEventArgs = System.Windows.Forms.MouseEventArgs;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using Application = System.Windows.Application;
using MouseButtonState = System.Windows.Input.MouseButtonState;
using ParameterizedThreadStart = System.Threading.ParameterizedThreadStart;
using VisualTreeHelper = System.Windows.Media.VisualTreeHelper;

namespace RENRAREN
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public partial class MainWindow
    {
        #region Private Method

        /// <summary>
        /// Recomputes control sizes from the grid rows and columns, so call it after layout has
        /// produced ActualWidth/ActualHeight. Fonts scale with their control's height: e.g. a
        /// 30-unit menu row gives menu fonts of 19.5 and queue fonts of 18.
        /// </summary>
        public void AdjustElementSize()
        {
            MenuMain.Height = menuRow.ActualHeight;
            foreach (MenuItem item in MenuMain.Items.OfType<MenuItem>())
            {
                item.FontSize = MenuMain.Height*0.65;
            }

            // The 20-unit reduction leaves a margin inside the left column; with a 400-wide column
            // the queue list becomes 380 wide.
            LViewCallsQueue.Width = leftColumn.ActualWidth - 20;
            LViewCallsQueue.Height = queueRow.ActualHeight - 20;
            LViewCallsQueue.FontSize = MenuMain.Height*0.6;

            // Column widths split the queue width 28% / 48% / 20%: for 380 that is 106.4 for the
            // phone number, 182.4 for the time and 76 for each other column.
            foreach (FixedWidthColumn column in GViewQueueCall.Columns.OfType<FixedWidthColumn>())
            {
                if (column.Header.ToString() == StrPhoneNum)
                {
                    column.FixedWidth = LViewCallsQueue.Width*0.28;
                } else if (column.Header.ToString() == StrTime)
                {
                    column.FixedWidth = LViewCallsQueue.Width*0.48;
                } else
                {
                    column.FixedWidth = LViewCallsQueue.Width*0.2;
                }
            }

            WPanelCallInfo.Height = talkInfoRow.ActualHeight;
            WPanelCallInfo.Width = leftColumn.ActualWidth - 20;
            LblCurrentCall.Height = WPanelCallInfo.Height - 10;
            // The caption label keeps a 3.2 width-to-height ratio and the info label takes the
            // rest of the panel width.
            LblCurrentCall.Width = LblCurrentCall.Height*3.2;
            LblCurrentCallInfo.Height = WPanelCallInfo.Height - 10;
            LblCurrentCallInfo.Width = WPanelCallInfo.Width - LblCurrentCall.Width;

            LblCurrentCall.FontSize = LblCurrentCall.Height*0.65;
            LblCurrentCallInfo.FontSize = LblCurrentCallInfo.Height*0.65;

            SPanelOperate.Width = leftColumn.ActualWidth - 20;
            SPanelOperate.Height = buttonRow.ActualHeight - 18;

            WPanelExtNum.Height = SPanelOperate.Height*0.33;
            WPanelButton.Height = SPanelOperate.Height*0.67;
            WPanelButton.Margin = new Thickness(0,10,6,0);

            LblExtNum.Height = WPanelExtNum.Height - 10;
            LblExtNum.Width = LblExtNum.Height*2;
            TxbExtNum.Height = WPanelExtNum.Height - 14;
            TxbExtNum.Width = SPanelOperate.Width - LblExtNum.Width - 20;

            LblExtNum.FontSize = LblExtNum.Height*0.65;
            TxbExtNum.FontSize = TxbExtNum.Height*0.65;
            // Below version 1 the buttons are laid out five per row, otherwise four per row; each
            // row gets half of the panel height minus 20. With a 400-wide panel, five per row
            // gives (400-60)/5 = 68 each, four per row gives (400-40)/4 = 90.
            if(_currentVersion<1)
            {
                foreach (ButtonItem item in WPanelButton.Children.OfType<ButtonItem>())
                {
                    item.Width = (SPanelOperate.Width-60)/5;
                    item.Height = (WPanelButton.Height - 20)/2;
                    item.FontSize = item.Height*0.6;
                }

                BtnDial.Margin = new Thickness(1,0,5,0);
                BtnService.Margin = new Thickness(1,0,5,0);

            }else
            {
                foreach (ButtonItem item in WPanelButton.Children.OfType<ButtonItem>())
                {
                    item.Width = (SPanelOperate.Width-40)/4;
                    item.Height = (WPanelButton.Height - 20)/2;
                    item.FontSize = item.Height*0.6;
                }
            }

        }

        private void CloseMainWindow()
        {
            // The flag is set before Close so it is already true when the closing events run.
            _hasClose = true;
            Close();
        }

        private void ListViewDataBinding()
        {
            try
            {
                // The list is bound straight to the manager's dictionary; a failure is only logged
                // and leaves the previous source in place.
                LViewDispaly.ItemsSource = _mExtMgr.GetExtDictionary();
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void UpdateListViewData()
        {
            // Nothing is refreshed while _mBFinishInit is false.
            if(! _mBFinishInit)
            {
                return;
            }

            var dictionary = LViewDispaly.ItemsSource as Dictionary<string, ExtInfo>;
            // A Dictionary sends no change notifications, so the same instance is detached and
            // reattached to make the ListView regenerate its rows.
            LViewDispaly.ItemsSource = null;
            LViewDispaly.ItemsSource = dictionary;
        }

        /// <summary>
        /// Applies the display-range combo box: index 0 shows every extension, any other index
        /// shows only extensions whose GroupName equals the selected value. The selection is reset
        /// first because the visible rows change.
        /// </summary>
        private void GroupUpdateListViewData()
        {
            _selectKeyList.Clear();
            cbk_AllSelect.IsChecked = false;
            LViewDispaly.ItemsSource = null;
            if(CmbDisplayRange.SelectedIndex == 0)
            {
                LViewDispaly.ItemsSource = _mExtMgr.GetExtDictionary();
            } else
            {
                // _groupDictionary is reused across calls and is also the base list for searches
                // while a group is chosen, so it must be rebuilt here. Add throws if two
                // extensions share an ExtNum.
                _groupDictionary.Clear();
                string group = string.Empty;
                // With no selected value the group stays empty, so only extensions with an empty
                // GroupName match.
                if(CmbDisplayRange.SelectedValue != null)
                {
                    group = CmbDisplayRange.SelectedValue.ToString();
                }

                foreach (ExtInfo extinfo in _mExtMgr.GetExtDictionary().Values)
                {
                    if(extinfo.GroupName == group)
                    {
                        _groupDictionary.Add(extinfo.ExtNum, extinfo);
                    }
                }
                LViewDispaly.ItemsSource = _groupDictionary;
            }

            if(LViewDispaly.Items.Count > 0)
            {
                LViewDispaly.ScrollIntoView(LViewDispaly.Items[0]);
            }
        }

        /// <summary>
        /// Exact-number search: trims the text and looks it up as a key in the current base list
        /// (all extensions, or the current group). On a miss the list is left with no source, so
        /// the count label shows 0.
        /// </summary>
        private void BtnListSearchClick(object sender, RoutedEventArgs e)
        {
            if(string.IsNullOrEmpty(TxbListSearch.Text.Trim()))
            {
                return;
            }

            try
            {
                _selectKeyList.Clear();
                cbk_AllSelect.IsChecked = false;
                _searchDictionary.Clear();
                string extNum = TxbListSearch.Text.Trim();
                Dictionary<string, ExtInfo> baseList = CmbDisplayRange.SelectedIndex == 0
                                                           ? _mExtMgr.GetExtDictionary()
                                                           : _groupDictionary;
                LViewDispaly.ItemsSource = null;

                if(baseList.TryGetValue(extNum, out var extInfo))
                {
                    _searchDictionary.Add(extNum, extInfo);
                    LViewDispaly.ItemsSource = _searchDictionary;
                    LViewDispaly.ScrollIntoView(LViewDispaly.Items[0]);
                }

                LblDisplayExtCount.Content = LViewDispaly.Items.Count;
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Incremental search on each key release. An empty box restores the base list; one to
        /// three characters change nothing; four or more filter by prefix.
        /// </summary>
        private void TxbListSearchKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                if(textBox == null)
                {
                    return;
                }

                Dictionary<string, ExtInfo> baseList = CmbDisplayRange.SelectedIndex == 0
                                                           ? _mExtMgr.GetExtDictionary()
                                                           : _groupDictionary;

                if(textBox.Text.Trim().Length == 0)
                {
                    _selectKeyList.Clear();
                    cbk_AllSelect.IsChecked = false;
                    LViewDispaly.ItemsSource = baseList;
                    LblDisplayExtCount.Content = LViewDispaly.Items.Count;
                    return;
                }

                // This keeps the extensions whose number starts with the typed text.
                if(textBox.Text.Trim().Length >= 4)
                {
                    _searchDictionary.Clear();
                    _selectKeyList.Clear();
                    cbk_AllSelect.IsChecked = false;
                    string extNum = textBox.Text.Trim();
                    // Ordinal prefix match on ExtNum: typing 8001 keeps 8001 and 80012 but not
                    // 18001.
                    foreach (ExtInfo extInfo in baseList.Values)
                    {
                        if(extInfo.ExtNum.StartsWith(extNum, StringComparison.Ordinal))
                        {
                            _searchDictionary.Add(extInfo.ExtNum, extInfo);
                        }
                    }

                    LViewDispaly.ItemsSource = null;
                    LViewDispaly.ItemsSource = _searchDictionary;
                    if(LViewDispaly.Items.Count > 0)
                    {
                        LViewDispaly.ScrollIntoView(LViewDispaly.Items[0]);
                    }

                    LblDisplayExtCount.Content = LViewDispaly.Items.Count;
                }
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        /// <summary>
        /// Hover highlight for alarm-clock text blocks; the mouse-leave handler below restores size
        /// 13 and black.
        /// </summary>
        private void TblAlarmClockMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                var txtBlock = sender as TextBlock;
                if(txtBlock == null)
                {
                    return;
                }

                txtBlock.FontSize = 15;
                txtBlock.Foreground = Brushes.OrangeRed;
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void TblAlarmClockMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var txtBlock = sender as TextBlock;
            if(txtBlock == null)
            {
                return;
            }

            txtBlock.FontSize = 13;
            txtBlock.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Header checkbox checked: rebuilds _selectKeyList from every entry of the current source
        /// and ticks each row checkbox that exists. Rows whose containers have not been generated
        /// get no checkbox here; ChkInitialized ticks them later from _selectKeyList.
        /// </summary>
        private void ChkAllSelectChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                _selectKeyList.Clear();
                var dictionary = LViewDispaly.ItemsSource as Dictionary<string, ExtInfo>;
                if(dictionary != null)
                {
                    foreach (KeyValuePair<string, ExtInfo> extinfo in dictionary)
                    {
                        var selectChkBox = GetListViewCheckBox(LViewDispaly, extinfo, 0) as CheckBox;
                        if(selectChkBox != null)
                        {
                            selectChkBox.IsChecked = true;
                        }

                        if(! _selectKeyList.Contains(extinfo.Key))
                        {
                            _selectKeyList.Add(extinfo.Key);
                        }
                    }
                }
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ChkAllSelectUnChecked(object sender, RoutedEventArgs e)
        {
            // _isSelectAll is false only while ChkExportUnchecked is clearing the header box;
            // returning here then keeps the other rows checked.
            if(! _isSelectAll)
            {
                return;
            }

            try
            {
                // The list is cleared before the boxes are unticked, and each untick also raises
                // ChkExportUnchecked, which removes its key again.
                _selectKeyList.Clear();
                var dictionary = LViewDispaly.ItemsSource as Dictionary<string, ExtInfo>;
                if(dictionary != null)
                {
                    foreach (KeyValuePair<string, ExtInfo> extinfo in dictionary)
                    {
                        var selectChkBox = GetListViewCheckBox(LViewDispaly, extinfo, 0) as CheckBox;
                        if(selectChkBox != null)
                        {
                            selectChkBox.IsChecked = false;
                        }
                    }
                }
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 获取Item里的第一个CheckBox
        /// </summary>
        /// <param name="lvwObject">ListView</param>
        /// <param name="cellIndex">指定列索引号</param>
        /// <param name="extInfo">Item内容</param>
        private UIElement GetListViewCheckBox(SubListView lvwObject, KeyValuePair<string,ExtInfo> extInfo, int cellIndex)
        {
            //first get the ListViewItem that contains the specific row object
            DependencyObject item = lvwObject.ItemContainerGenerator.ContainerFromItem(extInfo);
            // Returns null when the row has no generated container, for example when it is
            // virtualized out of view.
            if(item == null)
            {
                return null;
            }
            //then get check boxes that are contained into the row
            List<CheckBox> itemHosts = GetChildObjects<CheckBox>(item, typeof(CheckBox));
            if(itemHosts.Count>0)
            {
                return itemHosts[0];
            }
            return null;
        }

        /// <summary>
        /// Depth-first walk of the visual tree collecting descendants whose runtime type equals
        /// typename exactly, so subclasses of T are skipped. It keeps searching inside matches, and
        /// results come in tree order, so index 0 is the first match.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : DependencyObject
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if(child is T)
                {
                    T t = (T) child;
                    if(t.GetType() == typename)
                    {
                        childList.Add((T) child);
                    }
                }
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }

        /// <summary>
        /// Runs when a row checkbox is created, so recycled or newly scrolled-in rows show the
        /// state stored in _selectKeyList rather than whatever the control held before.
        /// </summary>
        private void ChkInitialized(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;
            if(chk == null)
            {
                return;
            }

            // The Tag carries the extension number, which is the key used in _selectKeyList and
            // the source dictionaries.
            var tag = chk.Tag as string;
            chk.IsChecked = _selectKeyList.Contains(tag);
        }

        private void ChkExportChecked(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if(chk == null)
            {
                return;
            }

            var tag = chk.Tag as string;
            if(! _selectKeyList.Contains(tag))
            {
                _selectKeyList.Add(tag);
            }

            // When every visible row is selected the header box is ticked, which runs
            // ChkAllSelectChecked and rebuilds the list from the whole source.
            if(_selectKeyList.Count == LViewDispaly.Items.Count)
            {
                cbk_AllSelect.IsChecked = true;
            }
        }

        private void ChkExportUnchecked(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if(chk == null)
            {
                return;
            }

            var tag = chk.Tag as string;

            // Remove does nothing if the key is absent.
            _selectKeyList.Remove(tag);
            // Clearing the header box would normally untick every row, so _isSelectAll is dropped
            // around the change to make ChkAllSelectUnChecked return early, then restored.
            if(cbk_AllSelect.IsChecked.GetValueOrDefault() && cbk_AllSelect.IsChecked != null)
            {
                _isSelectAll = false;
                cbk_AllSelect.IsChecked = false;
                _isSelectAll = true;
            }
        }

        /// <summary>
        /// Exports the selected extensions of the current source to a CSV chosen by the user. A
        /// warning is shown when nothing is selected or the list is empty, and cancelling the
        /// dialog only returns focus to the search box.
        /// </summary>
        private void BtnListExportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_selectKeyList == null || _selectKeyList.Count == 0 || LViewDispaly.Items.Count == 0)
                {
                    Utils.ShowWarnMessageBox(ExportWarningInfo);
                    TxbListSearch.Focus();
                    return;
                }

               if(!(LViewDispaly.ItemsSource is Dictionary<string, ExtInfo> dictionary) || dictionary.Count == 0)
                {
                    Utils.ShowWarnMessageBox(ExportWarningInfo);
                    TxbListSearch.Focus();
                    return;
                }

                SaveFileDialog dlg = new SaveFileDialog
                                     {
                                             DefaultExt = "csv",
                                             Filter = "Excel文件(*.csv)|*.csv",
                                             FileName = string.Format(StrExportFileName,
                                                                      string.Format("{0:yyyyMMddHHmmss}",
                                                                                    DateTime.Now))
                                     };

                if(dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    TxbListSearch.Focus();
                    return;
                }

                // Arrays are sized 7 below version 2 and 10 otherwise; the header and row code
                // fill indexes 0–5 or 0–6 and the remaining slots stay null.
                int columnCount = _currentVersion < 2 ? 7:10;

                string[] headArr = new string[columnCount];
                headArr[0] = "序号";
                headArr[1] = "分机号码";
                headArr[2] = StrUserName;
                headArr[3] = StrCallRights;
                if(_currentVersion<2)
                {
                    headArr[4] = "免打扰有效期";
                    headArr[5] = StrExtenHidden;
                }else
                {
                    headArr[4] = "叫醒时间";
                    headArr[5] = StrLeaveMessageHeader;
                    headArr[6] = StrExtenHidden;
                }
                List<Array> csvList = new List<Array>();
                int iNum = 1;
                // Default string sorting orders numbers as text, so 1001 is written before 999.
                _selectKeyList.Sort();

                foreach (string extNum in _selectKeyList)
                {
                    // Selected keys missing from the current source are skipped and do not use a
                    // row number, so numbering stays 1, 2, 3… without gaps.
                    bool b = dictionary.TryGetValue(extNum, out var extInfo);
                    if(b)
                    {
                        string[] strArr = new string[columnCount];
                        strArr[0] = iNum.ToString(CultureInfo.InvariantCulture);
                        strArr[1] = extInfo.ExtNum;
                        strArr[2] = extInfo.Name;
                        strArr[3] = extInfo.StrExtLimit;
                        if(_currentVersion<2)
                        {
                            strArr[4] = extInfo.DndDateTimeToolTip;
                            strArr[5] = extInfo.StrExtlock;
                        }else
                        {
                            // Line breaks in the multi-line alarm text are replaced with a
                            // full-width semicolon so each extension stays on one CSV line.
                            strArr[4] = extInfo.AlarmClockTimeToolTip.Trim().Replace("\r\n", "；");
                            // The voice-message value is written with a leading single quote.
                            strArr[5] = "'" + extInfo.VoiceMessages;
                            strArr[6] = extInfo.StrExtlock;
                        }

                        csvList.Add(strArr);
                        iNum++;
                        // iNum is one past the rows written, so the loop stops once the rows equal
                        // the selected-key count.
                        if(iNum > _selectKeyList.Count)
                        {
                            break;
                        }
                    }
                }

                Utils.ExportCsvFile(dlg.FileName.Trim(), headArr, csvList);
                Utils.ShowInfoMessageBox("导出成功！");
                //触发cleanmemory
                Utils.ProcessDispose(false);
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Sorts the call queue by the clicked column's bound property. Columns without a
        /// DisplayMemberBinding and lists with fewer than two items are ignored.
        /// </summary>
        private void GridViewColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if(e.OriginalSource is GridViewColumnHeader)
                {
                    GridViewColumn gridViewColumn = (e.OriginalSource as GridViewColumnHeader).Column;
                    if(gridViewColumn != null)
                    {
                        if(gridViewColumn.DisplayMemberBinding == null || LViewCallsQueue.Items.Count < 2)
                        {
                            return;
                        }

                        var binding = gridViewColumn.DisplayMemberBinding as Binding;
                        if(binding != null)
                        {
                            string propertyName = binding.Path.Path;
                            SortDescriptionCollection sortDescriptions = LViewCallsQueue.Items.SortDescriptions;
                            ListSortDirection newSortDirection = ListSortDirection.Ascending;
                            // Only the first sort description is read; its direction is flipped
                            // (Ascending 0 → 1 Descending, Descending 1 → 0 Ascending) and
                            // replaces all existing descriptions. The first click on any column
                            // sorts ascending.
                            if(sortDescriptions.Count > 0)
                            {
                                newSortDirection =
                                        (ListSortDirection) (((int) sortDescriptions[0].Direction + 1) % 2);
                                sortDescriptions.Clear();
                            }

                            sortDescriptions.Add(new SortDescription(propertyName, newSortDirection));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region FormsControl

        /// <summary>
        /// Attaches the resize handlers, then queues tray icon creation on the dispatcher at Normal
        /// priority, so the icon appears after this call returns.
        /// </summary>
        private void CreatePallet()
        {
            try
            {
                WindowRestore();
                CreatePalletDelegate createPallet = CreateNotifyIcon;
                // BeginInvoke passes null first and then the array items, so CreateNotifyIcon
                // receives nouse = null, strText = Title, strTipText = the start message,
                // strIconPath = the relative icon path and iSecond = 2.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, createPallet, null,
                                       new object[] { Title, "程序开始运行", @"Resource\favicon16.ico", 2 });
                TxbListSearch.Focus();
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CreateNotifyIcon(string nouse, string strText, string strTipText, string strIconPath,
                                      int iSecond)
        {
            // The icon is created only once; later calls rebuild just its context menu. The icon
            // file path is relative, so it resolves against the process's current directory.
            if(_cNotifyIcon == null)
            {
                _cNotifyIcon = new NotifyIcon
                               {
                                       Text = strText,
                                       Icon = new Icon(strIconPath),
                                       Visible = true,
                               };
            }

            CreatePalletMenu(_cNotifyIcon);
        }

        private void CreatePalletMenu(NotifyIcon cNotifyIcon)
        {
            try
            {
                // The four items start disabled and their indexes matter: EnablePallet,
                // SetPalletAvailable and PalletDispose address them as 0 open, 1 night service, 2
                // service and 3 exit.
                FormsMenuItem[] forMenuItems = new FormsMenuItem[4];
                forMenuItems[0] = new FormsMenuItem(StrOpenMain) {Enabled = false};
                forMenuItems[0].Click += MainOpenClick;
                forMenuItems[1] = new FormsMenuItem("备用") {Enabled = false};
                forMenuItems[1].Click += NightserviceClick;
                forMenuItems[2] = new FormsMenuItem("备用") {Enabled = false, Name = "PalletService"};
                forMenuItems[2].Click += ServiceClick;
                forMenuItems[3] = new FormsMenuItem(StrExit) {Enabled = false};
                forMenuItems[3].Click += ExitClick;
                cNotifyIcon.ContextMenu = new FormsContextMenu(forMenuItems);
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MainOpenClick(object sender, EventArgs e)
        {
            // Every tray handler ignores clicks while no user is logged in (_loginUser is empty).
            if(_loginUser.Length == 0)
            {
                return;
            }

            // Only a minimized window is restored; a window that is already open is left alone.
            if(WindowState == WindowState.Minimized)
            {
                Show();
                Activate();
                //强制性的把窗口恢复正常
                WindowState = WindowState.Normal;
            }
        }

        private void NightserviceClick(object sender, EventArgs e)
        {
            try
            {
                if(_loginUser.Length == 0)
                {
                    return;
                }

                NightServiceSetting();
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Toggles night service through the bridge service for _bindPhone: 1 starts it and 0 stops
        /// it. If it is off and no night-service number is configured, the settings dialog is shown
        /// instead and nothing is sent.
        /// </summary>
        private void NightServiceSetting()
        {
            if(! _mExtMgr.IsNightServiceStarted())
            {
                string setExtNum = NightService.GetInstance().GetNightServiceNum();
                if(string.IsNullOrEmpty(setExtNum))
                {
                    NightServiceDlg nightServiceDlg = new NightServiceDlg();
                    nightServiceDlg.ShowDialog();
                    return;
                }

                WrapBridgeService.BsSetNightService(_bindPhone, 1);
            } else
            {
                WrapBridgeService.BsSetNightService(_bindPhone, 0);
            }
        }

        private void ServiceClick(object sender, EventArgs e)
        {
            try
            {
                if(_loginUser.Length == 0)
                {
                    return;
                }
                // Reuses the main window's service button handler, passing the menu item as sender
                // and null event args.
                BtnServiceClick(sender,null);

            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public void ExitClick(object sender, EventArgs e)
        {
            if(_loginUser.Length == 0)
            {
                return;
            }
            // Unlike CloseMainWindow, this closes without setting _hasClose.
            Close();
        }

        /// <summary>
        /// Expects the context menu from CreatePalletMenu to exist. Clearing the icon and hiding it
        /// before Dispose removes it from the notification area right away.
        /// </summary>
        private void PalletDispose()
        {
            if(_cNotifyIcon != null)
            {
                _cNotifyIcon.Icon = null;
                _cNotifyIcon.Text = null;
                _cNotifyIcon.ContextMenu.MenuItems.Clear();
                _cNotifyIcon.ContextMenu.Dispose();
                _cNotifyIcon.Visible = false;
                _cNotifyIcon.Dispose();
            }
        }

        /// <summary>
        /// The first call, with exit still disabled, enables only exit; any later call enables open
        /// and service and sets night service from the user's rights. Below version 1, night
        /// service is always turned off again.
        /// </summary>
        private void EnablePallet()
        {
            bool b = _cNotifyIcon.ContextMenu.MenuItems[3].Enabled;
            if(! b)
            {
                _cNotifyIcon.ContextMenu.MenuItems[3].Enabled = true;
            } else
            {
                _cNotifyIcon.ContextMenu.MenuItems[0].Enabled = true;
                _cNotifyIcon.ContextMenu.MenuItems[1].Enabled = UserRights.IsAllowSetNightServiceExten;
                _cNotifyIcon.ContextMenu.MenuItems[2].Enabled = true;
            }

            if(_currentVersion<1)
            {
                _cNotifyIcon.ContextMenu.MenuItems[1].Enabled = false;
            }
        }

        /// <summary>
        /// Switches only the night-service and service items, leaving open and exit as they are.
        /// </summary>
        private void SetPalletAvailable(bool b)
        {
            _cNotifyIcon.ContextMenu.MenuItems[1].Enabled = b;
            _cNotifyIcon.ContextMenu.MenuItems[2].Enabled = b;
        }

        /// <summary>
        /// Must be called after the icon exists; calling it again attaches the handlers again.
        /// </summary>
        private void PalletAddClick()
        {
            _cNotifyIcon.MouseClick += PalletMouseClick;
            _cNotifyIcon.DoubleClick += PalletDoubleClick;
        }

        /// <summary>
        /// A left click on the tray icon restores a minimized window; other buttons are ignored.
        /// </summary>
        private void PalletMouseClick(object sender, FormsMouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }

            if(WindowState == WindowState.Minimized)
            {
                Show();
                WindowState = WindowState.Normal;
            }
        }

        private void PalletDoubleClick(object sender, EventArgs e)
        {
            Activate();
        }
        #endregion

        #region Restore
        /// <summary>
        /// Makes the bottom, right and bottom-right edge panels act as resize grips, each with a
        /// cursor matching the direction it resizes.
        /// </summary>
        private void WindowRestore()
        {
            WPanelBottom.MouseLeftButtonDown += WrpBottomMouseLeftButtonDown;
            WPanelRight.MouseLeftButtonDown += WrpBottomMouseLeftButtonDown;
            WPanelBottomRight.MouseLeftButtonDown += WrpBottomMouseLeftButtonDown;

            WPanelBottom.Cursor = Cursors.SizeNS;
            WPanelRight.Cursor = Cursors.SizeWE;
            WPanelBottomRight.Cursor = Cursors.SizeNWSE;
        }

        /// <summary>
        /// Starts a resize from an edge panel, only in the Normal window state. A 20×20 borderless
        /// helper window at opacity 0.01 is created once, centered under the mouse and activated,
        /// and its start position is recorded. The panel's cursor is stored in _crCursor to choose
        /// the resize direction on release.
        /// </summary>
        private void WrpBottomMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(WindowState != WindowState.Normal)
            {
                return;
            }

            try
            {
                if(_winRestore == null)
                {
                    _winRestore = new Window
                                  {
                                          WindowStyle = WindowStyle.None
                                  };
                    _winRestore.MaxHeight = _winRestore.Height = 20;
                    _winRestore.MaxWidth = _winRestore.Width = 20;
                    _winRestore.AllowsTransparency = true;
                    _winRestore.Padding = new Thickness(0);
                    _winRestore.Margin = new Thickness(0);
                    _winRestore.WindowState = WindowState.Normal;
                    _winRestore.BorderThickness = new Thickness(0);
                    _winRestore.MouseLeave += WinRestoreMouseLeave;
                    _winRestore.MouseMove += WinRestoreMouseMove;
                    _winRestore.MouseLeftButtonUp += WinRestoreMouseLeftButtonUp;

                    _winRestore.ShowInTaskbar = false;
                    _winRestore.Background = Brushes.White;
                    _winRestore.Opacity = 0.01;
                    _winRestore.Show();
                }

                _winRestore.Visibility = Visibility.Visible;
                var obj = sender as WrapPanel;
                if(obj == null)
                {
                    return;
                }

                // The mouse position is taken relative to the captured element and added to this
                // window's Top/Left; half the helper size is subtracted to center it under the
                // pointer.
                _winRestore.Top = Top + Mouse.GetPosition(Mouse.Captured).Y - _winRestore.Height / 2;
                _winRestore.Left = Left + Mouse.GetPosition(Mouse.Captured).X - _winRestore.Width / 2;
                _winRestore.Activate();
                _dStartValueNs = _winRestore.Top;
                _dStartValueWe = _winRestore.Left;
                _crCursor = obj.Cursor;
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Hides the helper when the pointer leaves it and sizes the instant-message list to the
        /// window height minus 470; e.g. a 700-high window gives 230. The list is left unchanged
        /// when the height is 470 or less.
        /// </summary>
        private void WinRestoreMouseLeave(object sender, MouseEventArgs e)
        {
            _winRestore.Visibility = Visibility.Collapsed;
            if(this.Height - 470 > 0)
            {
                LViewInstantMsg.Height = this.Height - 470;
            }
        }

        /// <summary>
        /// The helper shows the grip's cursor and follows the mouse through DragMove while the left
        /// button is held.
        /// </summary>
        private void WinRestoreMouseMove(object sender, MouseEventArgs e)
        {
            _winRestore.Cursor = _crCursor;
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                _winRestore.DragMove();
            }
        }

        /// <summary>
        /// Applies the resize when the button is released: the helper's movement since the start is
        /// added to this window's size, limited to a minimum of 500×430 when _currentMode is above
        /// 0, else 900×600. E.g. with the bottom grip, a helper moved from Top 700 to 760 turns a
        /// 600-high window into 660.
        /// </summary>
        private void WinRestoreMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(e.LeftButton == MouseButtonState.Released)
                {
                    double width = _currentMode > 0 ? 500 : 900;
                    double height = _currentMode > 0 ? 430 : 600;

                    // The window is made slightly transparent while its size changes, then set
                    // back to fully opaque.
                    Opacity = 0.95;
                    if(_crCursor == Cursors.SizeNS)
                    {
                        Height = Math.Max(this.Height + (_winRestore.Top - _dStartValueNs), height);
                        Width = Math.Max(this.Width + 0, width);
                    } else if(_crCursor == Cursors.SizeWE)
                    {
                        Height = Math.Max(this.Height + 0, height);
                        Width = Math.Max(this.Width + (_winRestore.Left - _dStartValueWe), width);
                    } else
                    {
                        Height = Math.Max(this.Height + (_winRestore.Top - _dStartValueNs), height);
                        Width = Math.Max(this.Width + (_winRestore.Left - _dStartValueWe), width);
                    }

                    // Only the _currentMode > 0 layout is re-fitted by AdjustElementSize after the
                    // size change.
                    if(_currentMode > 0)
                    {
                        AdjustElementSize();
                    }

                    _winRestore.Visibility = Visibility.Collapsed;
                    Opacity = 1;
                    Activate();
                }
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        #region BackGroundWorker
        /// <summary>
        /// Runs on the worker thread and stops the system timer for the duration of the background
        /// load.
        /// </summary>
        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _systemTimer.Stop();
            } catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs when the background load ends. It closes the init window, swaps the init timer for
        /// the system and heartbeat timers, logs the load completion and switches the reconnect
        /// menu to its disconnect caption.
        /// </summary>
        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            InitWinMgr.GetInstance().CloseInitWin();
            _mBFinishInit = false;
            _initTimer.Stop();
            _systemTimer.Start();
            UpdateLog(string.Empty, CsActionType.LoadComplete);
            _heartTimer.Start();
            MenuReconnect.Header = StrMenuDisconnect;
            // After a reconnect, buttons, menus and tray items are re-enabled, the display range
            // goes back to all extensions and the DND timer restarts.
            if(_mIsReconnect)
            {
                SetAllButtonAvailable(true);
                SetAllMenusAvailable(true);
                SetPalletAvailable(true);
                CmbDisplayRange.SelectedIndex = 0;
                _dndTimer.Start();
                _mBDisconnect = false;
            }
        }
        #endregion

    }
}
