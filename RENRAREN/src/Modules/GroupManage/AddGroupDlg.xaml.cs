/*
 * Dialog that creates a group when given an empty name and edits that group otherwise, covering
 * its name, call limit and two allow flags. The constructor loads the current values from MgrHelp
 * and stores the starting state in each control's Tag. BtnSaveClick checks the name, maps the
 * combo index to a CsExtLimit, and then creates the group or updates it through WrapBridgeService.
 * Cancel, the close icon and Escape raise CancelAddGroupEvent before closing.
 */
namespace RENRAREN.Modules.GroupManage
{
    using RENRAREN.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

	public partial class AddGroupDlg : Window
	{
		#region 事件
		/// <summary>
		/// The event is invoked without a null check, so a handler must be attached first.
		/// Otherwise the call throws, the exception is logged and the window stays open.
		/// </summary>
		public delegate void CancelAddGroupHandle();
		public event CancelAddGroupHandle CancelAddGroupEvent;
		#endregion
		#region 常量
		private const string StrNewGroup = "添加分组";
		private const string StrEditGroup = "修改分组";
		private const string StrGroupEmpty = "分组名称不能为空！";
		private const string StrGroupDefaultInfo = "该分组名称不可用！";
		private const string StrGroupExist = "分组{0}已经存在！";
		private const string StrGroupNotExist = "不存在分组{0}！";
        private const string StrMaxGroupNameValid = "分组名称允许最多10个汉字或者20个英文字符，包括0-9a-zA-Z()[]_-";
	    /// <summary>
	    /// Compared with Utils.GetStrBytesNum of the trimmed name, not with its character count.
	    /// </summary>
	    private const int MaxGroupNameLength = 20;
	    #endregion

		#region 变量
		/// <summary>
		/// An empty value selects create mode in BtnSaveClick.
		/// </summary>
		private readonly string _mFlag = string.Empty;
		/// <summary>
		/// The name of the group being edited, used as its key for lookups and updates.
		/// </summary>
		private readonly string _mOldName = string.Empty;
		/// <summary>
		/// True when editing Default or RENRAREN in any letter case. The name box is then disabled
		/// and BtnSaveClick skips name validation.
		/// </summary>
		private readonly bool _isDefaultEdit;
		private BitmapImage _biCloseHover;
		private BitmapImage _biCloseNormal;
		private List<string> _allGroups = new List<string>();
        /// <summary>
        /// Used for the duplicate-name checks against the group list.
        /// </summary>
        private static readonly CaseSensitiveCompare CompareGroup = new CaseSensitiveCompare(); 
		#endregion
		public AddGroupDlg(string groupName)
		{
			InitializeComponent();

			_mFlag = groupName;
			try
			{
				InitBitmapImages();
				TxbGroupName.Text = groupName; 
				_mOldName = groupName;
				// In create mode the keep-rights box is hidden because its value is sent only in
				// the edit path.
				if (groupName.Length == 0)
				{
					LblTitleInfo.Content = StrNewGroup;
					Title = StrNewGroup;
					ChkIsKeepExtenRights.Visibility = Visibility.Hidden;
				}
				else
				{
					LblTitleInfo.Content = StrEditGroup;
					Title = StrEditGroup;
				}
				//default group is not editable
				if (groupName.ToLower() == "Default".ToLower() || groupName.ToLower() == "RENRAREN".ToLower())
				{
					TxbGroupName.IsEnabled = false;
					_isDefaultEdit = true;
				}

				// Edit mode only: limits map to combo indices 0–4 in the same order BtnSaveClick
				// maps them back, and an unknown limit shows index 0.
				if (groupName.Length > 0)
				{
				    var rights = MgrHelp.GetInstance().GetGroupLimit(groupName);
				    switch (rights)
				    {
				        case CsExtLimit.ExtLimitPbx:
				            CmbGroupRights.SelectedIndex = 0;
				            break;
				        case CsExtLimit.ExtLimitInteral:
				            CmbGroupRights.SelectedIndex = 1;
				            break;
				        case CsExtLimit.ExtLimitCity:
				            CmbGroupRights.SelectedIndex = 2;
				            break;
				        case CsExtLimit.ExtLimitNational:
				            CmbGroupRights.SelectedIndex = 3;
				            break;
				        case CsExtLimit.ExtLimitInterNational:
				            CmbGroupRights.SelectedIndex = 4;
				            break;
				        default:
				            CmbGroupRights.SelectedIndex = 0;
				            break;
				    }

				    var allowRights = MgrHelp.GetInstance().GetGroupAllowRights(groupName);
				    // Index 0 must be exactly 1 to tick its box, while index 1 ticks for any
				    // non-zero value; for example {2, 2} leaves the first unticked and ticks the
				    // second.
				    ChkIsAllowOutCallIIn.IsChecked = allowRights[0] == 1;
				    ChkIsAllowGroupMemberCall.IsChecked = allowRights[1] != 0;
				}
			    TxbGroupName.Focus();
			}
			catch (Exception ex)
			{
			    Logger.Error(ex);
			}

			// These Tags are set after the try block, so they exist even if loading failed.
			// BtnSaveClick compares them with the current values to detect an unchanged edit. The
			// keep-rights tag uses the same inverted encoding as isKeepExtLimit.
			TxbGroupName.Tag = groupName;
			CmbGroupRights.Tag = CmbGroupRights.SelectedIndex;
		    ChkIsKeepExtenRights.Tag = ChkIsKeepExtenRights.IsChecked.HasValue && ChkIsKeepExtenRights.IsChecked.Value ? 0 : 1;
            ChkIsAllowOutCallIIn.Tag = ChkIsAllowOutCallIIn.IsChecked.HasValue && ChkIsAllowOutCallIIn.IsChecked.Value ? 1 : 0; 
            ChkIsAllowGroupMemberCall.Tag = ChkIsAllowGroupMemberCall.IsChecked.HasValue && ChkIsAllowGroupMemberCall.IsChecked.Value ? 1 : 0; 
		}

		private void InitBitmapImages()
		{
			_biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
			_biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
		}

		private void BtnCancelClick(object sender, RoutedEventArgs e)
		{
			try
			{
			    CancelAddGroupEvent();
				Close();
			}
			catch (Exception ex)
			{
			    Logger.Error(ex);
			}
		}

		private void BtnSaveClick(object sender, RoutedEventArgs e)
		{
		    try
		    {
		        string newGroup = TxbGroupName.Text.Trim();
		        // For the default groups the name box is disabled, so newGroup is the original
		        // name and validation is skipped.
		        if (!_isDefaultEdit)
		        {
		            if (newGroup.Length == 0)
		            {
		                Utils.ShowWarnMessageBox(StrGroupEmpty);
		                TxbGroupName.Focus();
		                return;
		            }

		            // Case-insensitive, so new names such as "DEFAULT" or "renraren" are refused too.
		            if (newGroup.ToLower() == "Default".ToLower() || newGroup.ToLower() == "RENRAREN".ToLower())
		            {
		                Utils.ShowWarnMessageBox(StrGroupDefaultInfo);
		                TxbGroupName.Focus();
		                return;
		            }
		            //input can only contain 20 English charater or 10 Chinese character 
                    if (Utils.GetStrBytesNum(newGroup) > MaxGroupNameLength || !Regex.IsMatch(newGroup, @"^[\u4e00-\u9fa5a-zA-Z0-9_\-()\[\]]{1,40}$"))
		            {
		                Utils.ShowWarnMessageBox(StrMaxGroupNameValid);
		                TxbGroupName.Focus();
		                return;
		            }
		        }

		        // Stays ExtLimitPbx when nothing is selected (index -1).
		        var exLimit = CsExtLimit.ExtLimitPbx; 
		        switch (CmbGroupRights.SelectedIndex)
		        {
		            case 0:
                        exLimit = CsExtLimit.ExtLimitPbx;
		                break;
		            case 1:
		                exLimit = CsExtLimit.ExtLimitInteral;
		                break;
		            case 2:
		                exLimit = CsExtLimit.ExtLimitCity;
		                break;
		            case 3:
		                exLimit = CsExtLimit.ExtLimitNational;
		                break;
		            case 4:
		                exLimit = CsExtLimit.ExtLimitInterNational;
		                break;
		        }

		        // Inverted: a ticked keep-rights box gives 0 and an unticked one gives 1.
		        var isKeepExtLimit = ChkIsKeepExtenRights.IsChecked.HasValue && ChkIsKeepExtenRights.IsChecked.Value ? 0 : 1;
                var isAllowOutCallIIn = ChkIsAllowOutCallIIn.IsChecked.HasValue && ChkIsAllowOutCallIIn.IsChecked.Value ? 1 : 0;
                var isAllowGroupCall = ChkIsAllowGroupMemberCall.IsChecked.HasValue && ChkIsAllowGroupMemberCall.IsChecked.Value ? 1 : 0;

                // The list is reloaded on each save, so the duplicate checks see the current
                // groups.
                _allGroups = MgrHelp.GetInstance().GetAllGroups();
                if (_mFlag.Length == 0)
		        {
		            if (_allGroups.Contains(newGroup, CompareGroup))
		            {
		                Utils.ShowWarnMessageBox(string.Format(StrGroupExist, newGroup));
		                TxbGroupName.Focus();
		                return;
		            }
		            WrapBridgeService.BsCreateGroup(newGroup, (int)exLimit, 0, isAllowOutCallIIn, isAllowGroupCall);
		        }
		        else
                {
                    // If name, limit and every flag match their starting Tags, the dialog closes
                    // without sending anything and without raising CancelAddGroupEvent.
                    if (TxbGroupName.Tag.ToString() == newGroup && Convert.ToInt32(CmbGroupRights.Tag.ToString()) == CmbGroupRights.SelectedIndex 
                        && Convert.ToInt32(ChkIsAllowOutCallIIn.Tag.ToString()) == isAllowOutCallIIn
                        && Convert.ToInt32(ChkIsAllowGroupMemberCall.Tag.ToString()) == isAllowGroupCall
                        && Convert.ToInt32(ChkIsKeepExtenRights.Tag.ToString()) == isKeepExtLimit)
		            {
                        Close();
		                return;
		            }
		            // Uses the default exact string match, unlike the comparer used for
		            // duplicates.
		            if (!_allGroups.Contains(_mOldName))
		            {
		                Utils.ShowWarnMessageBox(string.Format(StrGroupNotExist, _mOldName));
		                TxbGroupName.Focus();
		                return;
		            }
		            // Removing the old name first lets an edit that keeps the same name pass the
		            // duplicate check.
		            _allGroups.Remove(_mOldName);
                    if (_allGroups.Contains(newGroup, CompareGroup))
		            {
		                Utils.ShowWarnMessageBox(string.Format(StrGroupExist, newGroup));
		                TxbGroupName.Focus();
		                return;
		            }
		            var phoneIsdn = string.Empty;
		            var desc = string.Empty;
		            CsExtDndStatus dnd;
		            CsExtLimit extLimit;
                    // DND status, phone and description are read back and sent unchanged, so only
                    // the name, limit and allow flags change.
                    MgrHelp.GetInstance().GetGroupInfo(_mOldName, out dnd, out extLimit, out phoneIsdn, out desc);
		            WrapBridgeService.BsSetGroupProp(_mOldName, newGroup, isKeepExtLimit, (int)exLimit, (int)dnd, 
                        phoneIsdn, desc, isAllowOutCallIIn, isAllowGroupCall);
		        }

                // A successful save closes without raising CancelAddGroupEvent.
                Close();
		    }
		    catch (Exception ex)
		    {
		        Logger.Error(ex);
		    }
		}

		private void CloseIconClick(object sender, MouseEventArgs e)
		{
			try
			{
			    CancelAddGroupEvent();
				Close();
			}
			catch (Exception ex)
			{
			    Logger.Error(ex);
			}
		}

		private void CloseIconMouseEnter(object sender, MouseEventArgs e)
		{
			image_close.Source = _biCloseHover;
		}

		private void CloseIconMouseLeave(object sender, MouseEventArgs e)
		{
			image_close.Source = _biCloseNormal;
		}

		private void TitleBarMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
				DragMove();
		}

        //press escape to close
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                try
                {
                    CancelAddGroupEvent();
                    Close();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }
	}
}
