/*
 * Dialog that lets the user mark extensions as locked or unlocked, group by group. The constructor
 * loads the group names and the current locked set from CommonMgr, and choosing a group splits
 * that group's extensions into a locked list and an unlocked list. The lock buttons move selected
 * items between the two lists and record the net changes in _mDoLock and _mCancelLock. Apply or OK
 * merges those changes into the locked set, hands them to RefreshEvent subscribers and clears
 * them. The group list is rebuilt when CommonMgr flags a group update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.SystemSetting
{
    public partial class PhoneLockDlg 
    {
        #region Delegate

        /// <summary>
        /// 刷新主界面右侧分机信息的委托
        /// </summary>
        /// <param name="doLock">需要屏蔽的分机集合</param>
        /// <param name="cancelLock">需要取消屏蔽的分机集合</param>
        public delegate void RefreshHandle(List<string> doLock, List<string> cancelLock);
        #endregion

        private const string StrExtenNotExist = "输入分机不在当前列表中，请重新输入！";
        private const string StrGroupModified = "分组{0}已被修改或删除！";
        /// <summary>
        /// Items for the group drop-down. LoadGroups keeps "全部分组" as the first entry, followed by
        /// the names from MgrHelp.
        /// </summary>
        private readonly StringCollections _mGroup;

        /// <summary>
        /// These two bound lists show only the selected group's extensions, split by whether each
        /// appears in _mLockedList, and they are rebuilt on every group change.
        /// </summary>
        private readonly StringCollections _mUnlockedPhone;//未屏蔽的分机列表
        private readonly StringCollections _mLockedPhone;  //已屏蔽的分机列表

        /// <summary>
        /// Pending net changes since the last apply. An extension sits in _mDoLock or in
        /// _mCancelLock but not in both, because each button first removes it from the opposite
        /// list.
        /// </summary>
        private readonly List<string> _mDoLock;
        private readonly List<string> _mCancelLock;
        /// <summary>
        /// The full locked set across all groups. It comes from CommonMgr and is changed only by
        /// UpdateLockedList.
        /// </summary>
        private readonly List<string> _mLockedList;//屏蔽的分机列表
        /// <summary>
        /// Holds the handlers added through RefreshEvent, and each apply invokes it directly.
        /// </summary>
        private RefreshHandle dp;
        private readonly HttpOperation _htOperation;
        private System.Windows.Media.Imaging.BitmapImage _biCloseHover;
        private System.Windows.Media.Imaging.BitmapImage _biCloseNormal;
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PhoneLockDlg()
        {
            InitializeComponent();
            InitBitmapImages();
            _htOperation = new HttpOperation();

            _mGroup = new StringCollections();
            CmbGroupList.ItemsSource = _mGroup;
            LoadGroups();

            _mUnlockedPhone = new StringCollections();
            LViewUnlocked.ItemsSource = _mUnlockedPhone;

            _mLockedPhone = new StringCollections();
            LViewLocked.ItemsSource = _mLockedPhone;

            _mDoLock = new List<string>();
            _mCancelLock = new List<string>();
            _mLockedList = new List<string>();

            // The locked set comes from CommonMgr and replaces the list created just above.
            _mLockedList = CommonMgr.GetInstance().GetLockedList();
            // Index 0 is the "全部分组" entry that LoadGroups always adds first, so the dialog opens
            // with the all-groups choice selected.
            CmbGroupList.SelectedIndex = 0;
            // Apply stays disabled until a lock or unlock leaves a pending change.
            BtnApply.IsEnabled = false;
            TxbPhoneNum.Focus();
            //搜索分组折叠
            LblDisplayRange.Visibility = Visibility.Collapsed;
            CmbGroupList.Visibility = Visibility.Collapsed;

            // The groups were just loaded fresh, so the update flag is cleared.
            // CmbGroupListDropDownOpened reloads only after the flag is set again.
            CommonMgr.GetInstance().SetIsGroupUpdate(false);
        }
        #endregion

        #region 事件
        /// <summary>
        /// 更新事件
        /// </summary>
        public event RefreshHandle RefreshEvent
        {
            add { dp += value; }
            remove { dp -= value; }
        }
        #endregion

        /// <summary>
        /// 加载图片资源
        /// </summary>
        private void InitBitmapImages()
        {
            // Relative URIs for the close icon's hover and normal images, which the mouse enter
            // and leave handlers swap in.
            _biCloseHover = new System.Windows.Media.Imaging.BitmapImage(
                new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new System.Windows.Media.Imaging.BitmapImage(
                new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }

        #region 事件

        /// <summary>
        /// 获取屏蔽分机列表
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>根据组名获取列表中的分机，并将其分为屏蔽和未屏蔽两组
        /// <param name="sender">sender.</param>
        /// <param name="e">事件参数.</param>
        private void CmbGroupListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var obj = CmbGroupList.SelectedValue;
                // With no group selected there is nothing to show, and both lists are left as they
                // are.
                if (obj == null)
                    return;

                _mLockedPhone.Clear();
                _mUnlockedPhone.Clear();

                string cmbGroupItem = obj.ToString();
                // "全部分组" stands for all extensions, and any other name is looked up as a real
                // group.
                var listTemp = cmbGroupItem != "全部分组" ? 
                    MgrHelp.GetInstance().GetExtsInGroup(cmbGroupItem) : MgrHelp.GetInstance().GetAllExts();
                // A null result means the group changed or was deleted since it was loaded. The
                // user is warned and the group list is reloaded, and both extension lists stay
                // empty.
                if (listTemp == null)
                {
                    Utils.ShowWarnMessageBox(string.Format(StrGroupModified, cmbGroupItem));
                    LoadGroups();
                    return;
                }
                // Each extension goes to exactly one list: the locked list if _mLockedList
                // contains it. Example: the group holds 8001 and 8002 and only 8002 is locked, so
                // 8001 appears under unlocked and the count label shows 1.
                foreach (string strExt in listTemp)
                {
                    if (_mLockedList.Contains(strExt))
                        _mLockedPhone.Add(strExt);
                    else
                        _mUnlockedPhone.Add(strExt);
                }
                if (_mUnlockedPhone.Count > 0)
                {
                    LViewUnlocked.ScrollIntoView(LViewUnlocked.Items[0]);
                }
                // The label counts the locked list's items, which mirror _mLockedPhone.
                LblDisplayHiddenExtenCount.Content = LViewLocked.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 屏蔽
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>选择指定分组下指定分机进行屏蔽操作
        /// <param name="sender">sender.</param>
        /// <param name="e">事件参数.</param>
        private void BtnDoLockClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Items are gathered first and moved afterwards, because removing them from the
                // bound source during the loop would also change SelectedItems while it is being
                // enumerated.
                var delList = new List<string>();
                foreach (string strExt in LViewUnlocked.SelectedItems)
                {
                    // Locking an extension whose unlock is still pending just cancels that unlock,
                    // so there is no net change; only otherwise is it queued in _mDoLock. Example:
                    // unlock 8001 and then lock it again, and both pending lists end up empty.
                    if (_mCancelLock.Contains(strExt))
                        _mCancelLock.Remove(strExt);
                    else
                        _mDoLock.Add(strExt);
                    delList.Add(strExt);
                }
                foreach (var item in delList)
                {
                    _mUnlockedPhone.Remove(item);
                    _mLockedPhone.Add(item);
                }
                // Apply is enabled only while some net change is pending, so the example above
                // disables it again.
                if (_mDoLock.Count == 0 && _mCancelLock.Count == 0)
                {
                    BtnApply.IsEnabled = false;
                }
                else
                {
                    BtnApply.IsEnabled = true;
                }
                LblDisplayHiddenExtenCount.Content = LViewLocked.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        /// <summary>
        /// 取消屏蔽
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>选择指定分组下指定分机进行取消屏蔽操作
        /// <param name="sender">sender.</param>
        /// <param name="e">.</param>
        private void BtnCancelLockClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var delList = new List<string>();
                foreach (string strExt in LViewLocked.SelectedItems)
                {
                    // Mirror of the lock handler: undoing a pending lock removes the extension
                    // from _mDoLock, and otherwise the extension is queued for unlocking.
                    if (_mDoLock.Contains(strExt))
                        _mDoLock.Remove(strExt);
                    else
                        _mCancelLock.Add(strExt);
                    delList.Add(strExt);
                }
                foreach (var item in delList)
                {
                    _mUnlockedPhone.Add(item);
                    _mLockedPhone.Remove(item);
                }
                if (_mDoLock.Count == 0 && _mCancelLock.Count == 0)
                {
                    BtnApply.IsEnabled = false;
                }
                else
                {
                    BtnApply.IsEnabled = true;
                }
                LblDisplayHiddenExtenCount.Content = LViewLocked.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        /// <summary>
        /// 点击确定按钮操作
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>提交屏蔽设置并关闭窗口
        /// <param name="sender">sender.</param>
        /// <param name="e">.</param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            // With no pending changes OK just closes. Otherwise it applies as BtnApplyClick does,
            // and the window closes even if the apply throws and the error is logged.
            if (_mDoLock.Count != 0 || _mCancelLock.Count != 0)
            {
                try
                {
                    UpdateLockedList();
                    SendLockedList();
                    // Handlers receive the same list objects that are cleared right after, so a
                    // handler that needs the extensions later must copy them first.
                    dp(_mDoLock, _mCancelLock);
                    _mDoLock.Clear();
                    _mCancelLock.Clear();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            Close();
        }

        /// <summary>
        /// 点击取消按钮操作
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>关闭窗口
        /// <param name="sender">sender.</param>
        /// <param name="e">.</param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            // Changes not yet applied are discarded.
            Close();
        }

        /// <summary>
        /// 点击应用按钮操作
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>提交屏蔽设置
        /// <param name="sender">sender.</param>
        /// <param name="e">.</param>
        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The other buttons are disabled while the apply runs and are enabled again after
                // it finishes.
                BtnOK.IsEnabled = false;
                BtnCancel.IsEnabled = false;
                BtnCancelLock.IsEnabled = false;
                BtnDoLock.IsEnabled = false;

                // The order matters: the locked set is merged before subscribers are told, and the
                // pending lists are cleared only after subscribers have used them.
                UpdateLockedList();
                SendLockedList();
                dp(_mDoLock, _mCancelLock);
                _mDoLock.Clear();
                _mCancelLock.Clear();

                BtnApply.IsEnabled = false;
                BtnOK.IsEnabled = true;
                BtnCancel.IsEnabled = true;
                BtnCancelLock.IsEnabled = true;
                BtnDoLock.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        /// <summary>
        /// 更新屏蔽分机列表
        /// </summary>
        /// <see langword="适用产品"/>OTS
        /// <see langword="功能概要"/>将本次屏蔽和取消屏蔽的分机合并到屏蔽分机列表
        private void UpdateLockedList()
        {
            // Adds each pending lock to the full locked set and removes each pending unlock from
            // it. The Contains checks skip any extension that appears in both lists.
            foreach (string strTemp in _mDoLock)
            {
                if (!_mCancelLock.Contains(strTemp))
                    _mLockedList.Add(strTemp);
            }
            foreach (string strTemp in _mCancelLock)
            {
                if (!_mDoLock.Contains(strTemp))
                    _mLockedList.Remove(strTemp);
            }
        }


        private void SendLockedList()
        {

        }


        /// <summary>
        /// 搜索/屏蔽分机输出框的KeyDown事件
        /// 
        /// 功能： 回车选中匹配的条目
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void TbCountKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
                return;

            try
            {
                string strTemp = TxbPhoneNum.Text;
                // Only Return with non-empty text starts a lookup. The number must match exactly,
                // and only the current group's two lists are searched.
                if (strTemp.Length > 0 && e.Key == Key.Return)
                {
                    // On a match the selection is reduced to that single entry, which is scrolled
                    // into view and focused, so the lock or unlock button acts on it.
                    if (_mUnlockedPhone.Contains(strTemp))
                    {
                        LViewUnlocked.SelectedItems.Clear();
                        LViewUnlocked.ScrollIntoView(strTemp);
                        LViewUnlocked.SelectedItems.Add(strTemp);
                        LViewUnlocked.Focus();
                    }
                    else if (_mLockedPhone.Contains(strTemp))
                    {
                        LViewLocked.SelectedItems.Clear();
                        LViewLocked.ScrollIntoView(strTemp);
                        LViewLocked.SelectedItems.Add(strTemp);
                        LViewLocked.Focus();
                    }
                    else
                    {
                        // A number found in neither list is reported and the text box is cleared.
                        Utils.ShowWarnMessageBox(StrExtenNotExist);
                        TxbPhoneNum.Text = string.Empty;
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 关闭窗口按钮事件
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        //// 设置关闭按钮图形
        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            // The hover image is set on enter, and the leave handler restores the normal one.
            image_close.Source = _biCloseHover;
        }

        /// <summary>
        /// 恢复关闭按钮图形
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        /// <summary>
        /// Keyup事件
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog without applying pending changes.
            if (e.Key == Key.Escape)
                Close();
        }

        /// <summary>
        /// 当分组下拉列表展开时
        /// </summary>
        /// <param name="sender">事件的发起者</param>
        /// <param name="e">触发ComboBox.DropDownOpened的路由事件。</param>
        /// <remarks>更新组搜索列表</remarks>
        private void CmbGroupListDropDownOpened(object sender, EventArgs e)
        {
            try
            {
                // The groups are reloaded only when CommonMgr's flag says they have changed.
                if (!CommonMgr.GetInstance().GetIsGroupUpdate())
                    return;

                var oldSelected = CmbGroupList.SelectedItem as string;
                LoadGroups();
                // Keeps the previous selection if that group still exists, and otherwise, or if
                // nothing was selected, falls back to "全部分组". Example: if group "A" was selected
                // and then deleted, opening the list selects "全部分组".
                CmbGroupList.SelectedItem = oldSelected != null ? (_mGroup.Contains(oldSelected) ? oldSelected : "全部分组") : "全部分组";
                CommonMgr.GetInstance().SetIsGroupUpdate(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void LoadGroups()
        {
            // The list is rebuilt from scratch with "全部分组" always first, so index 0 always means
            // all extensions.
            _mGroup.Clear();
            List<string> listTemp = MgrHelp.GetInstance().GetAllGroups();
            _mGroup.Add("全部分组");
            foreach (string groupName in listTemp)
            {
                _mGroup.Add(groupName);
            }
        }
        /// <summary>
        /// 点击标题移动
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TitleBarMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove is called only while the left button is held, since WPF's DragMove requires
            // that button to be down.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }
        #endregion
    }
}
