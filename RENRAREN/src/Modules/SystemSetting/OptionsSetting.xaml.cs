/*
 * Builds the options window and handles its title, force-break mode and alarm-report sections,
 * along with dragging and closing. The constructor reads the current version once, and each Init
 * method fills its controls from the stored settings. The title and alarm-report options keep
 * their last saved value in a control's Tag, so their Save methods can skip unchanged values; the
 * force-break mode is compared with CommonMgr's value instead. Edits enable BtnApply, and SaveData
 * runs the Save methods, disabling Apply again when no exception escapes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.SystemSetting
{
	public partial class OptionsSetting : Window
	{
		#region 声明变量

		private BitmapImage _biCloseHover;

		private BitmapImage _biCloseNormal;

		/// <summary>
		/// Set once in the constructor. The Init and Save methods compare it with fixed levels to
		/// decide which tabs appear and which options are saved.
		/// </summary>
		private readonly int _currentVersion;

		#endregion

		#region 标题设置

		public event UpdateTitleHandle UpdateTitleEvent;

		private const string StrInputTitle = "请输入标题！";

		/// <summary>
		/// Tag records the title as last saved, and SaveTitleOption compares against it to skip
		/// unchanged input.
		/// </summary>
		private void InitTitle(string title)
		{
			TxbTitle.Text = title;
			TxbTitle.Tag = title;
			TxbTitle.Focus();
		}

		private void TxbTitleTextChanged(object sender, TextChangedEventArgs e)
		{
			BtnApply.IsEnabled = true;
		}

		private void SaveTitleOption()
		{
			// A title that is blank after trimming is refused with a message, and focus goes back
			// to the box.
			string strTitle = TxbTitle.Text.Trim();
			if (strTitle.Length == 0)
			{
				Utils.ShowInfoMessageBox(StrInputTitle);
				TxbTitle.Focus();
				return;
			}
			if (TxbTitle.Tag.ToString() == strTitle)
			{
				return;
			}
			try
			{
				// Writes the "title" configuration entry first. Tag and listeners are updated only
				// if that write does not throw.
				AppConfigOperation.SaveConfigurationManager("title", strTitle);
				TxbTitle.Tag = strTitle;
				UpdateTitleEvent(strTitle);
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}
		}

		#endregion

		#region 添加系统配置参数窗口
		
        /// <summary>
        /// Order matters here. InitializeComponent creates the controls, and _currentVersion must
        /// be set before the Init calls that branch on it. After setup, the force-break tab, every
        /// hot-key row and the hot-key tab are collapsed whatever the version.
        /// </summary>
        public OptionsSetting(string title)
		{
			InitializeComponent();
            InitBitmapImages();

		    _currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
            InitTitle(title);
			InitHotKey();
            InitForceBreakMode();
		    InitOtherOption();

            ForceBreakSettingTab.Visibility = Visibility.Collapsed;
		    TblHold.Visibility = Visibility.Collapsed;
            TxbHold.Visibility = Visibility.Collapsed;
            TblPickup.Visibility = Visibility.Collapsed;
            TxbPickup.Visibility = Visibility.Collapsed;
            TblDial.Visibility = Visibility.Collapsed;
            TxbDial.Visibility = Visibility.Collapsed;
            TblLeave.Visibility = Visibility.Collapsed;
            TxbLeave.Visibility = Visibility.Collapsed;
            TblBreak.Visibility = Visibility.Collapsed;
            TxbBreak.Visibility = Visibility.Collapsed;
		    TblInsert.Visibility = Visibility.Collapsed;
		    TxbInsert.Visibility = Visibility.Collapsed;
            TblMessage.Visibility = Visibility.Collapsed;
            TxbMessage.Visibility = Visibility.Collapsed;
		    TblSpy.Visibility = Visibility.Collapsed;
            TxbSpy.Visibility = Visibility.Collapsed;
                        HotKeyTab.Visibility = Visibility.Collapsed;
		}

        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(
                new Uri(String.Format("..\\..\\Resource\\close_hover.png"), UriKind.Relative));
            _biCloseNormal = new BitmapImage(
                new Uri(String.Format("..\\..\\Resource\\close_normal.png"), UriKind.Relative));
        }

		private bool SaveData()
		{
			try
			{
                SaveTitleOption();
			    SaveHotKeyOption();
			    SaveForceBreakModeOption();
			    // Only version 2 saves the alarm-report option.
			    if (_currentVersion == 2)
			    {
			        SaveOtherOption();
			    }
			}
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
            // Reached only when no Save method threw, which means nothing is pending any more.
            BtnApply.IsEnabled = false;
            return true;
		}
		#endregion

		private void HandleEscapeEvent(object sender, KeyEventArgs e)
		{
			// Escape按钮是否被按下
			if (e.Key == Key.Escape)
			{
				// 退出界面
				Close();
			}
		}

		private void TitleBarMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
				DragMove();
		}

		private void CloseIconClick(object sender, MouseEventArgs e)
		{
			Close();
		}

		private void CloseIconMouseEnter(object sender, MouseEventArgs e)
		{
			image_close.Source = _biCloseHover;
		}

		private void CloseIconMouseLeave(object sender, MouseEventArgs e)
		{
			image_close.Source = _biCloseNormal;
		}

		private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
				DragMove();
		}

		private void BtnOKClick(object sender, RoutedEventArgs e)
		{
		    // Apply being enabled marks unsaved edits. In that case the window stays open if
		    // SaveData returns false; otherwise it just closes.
		    if (BtnApply.IsEnabled)
		    {
		        if (SaveData())
		        {
		            Close();
		        }
		    }
		    else
		    {
		        Close();
            }
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
            // Starts the window with Apply disabled once setup has run, so only later edits enable
            // it.
            BtnApply.IsEnabled = false;
		}

		private void BtnCancelClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void BtnApplyClick(object sender, RoutedEventArgs e)
		{
			SaveData();
		}

		#region 自定义配置其他选项

        public event UpdateAlarmReportHandle UpdateAlarmReportEvent;   // 是否显示实时警报

		private void InitOtherOption()
		{
			// Below version 2 the tab is hidden, but its check box is still filled.
			if (_currentVersion < 2)
			{
				OtherSettingTab.Visibility = Visibility.Collapsed;
			}
			ChkBoxAllowAlarmRealTimeReport.IsChecked = CommonMgr.GetInstance().GetIsShowAlarmReport();
            // Tag holds the stored flag as a bool, and SaveOtherOption casts it back to compare.
            ChkBoxAllowAlarmRealTimeReport.Tag = CommonMgr.GetInstance().GetIsShowAlarmReport();
		}
        private void ChkBoxAllowAlarmRealTimeReportClick(object sender, RoutedEventArgs e)
        {
            BtnApply.IsEnabled = true;
        }

		private void SaveOtherOption()
		{
		    try
		    {
		        if (ChkBoxAllowAlarmRealTimeReport.IsChecked == null)
		        {
		            return;
		        }
                var isShow = ChkBoxAllowAlarmRealTimeReport.IsChecked.Value;
                // An unchanged value writes nothing and raises no event.
                if ((bool)ChkBoxAllowAlarmRealTimeReport.Tag == isShow)
		        {
                    return;
		        }
                // The flag is stored as "on" or "off" under "show_alarm_report", and then
                // CommonMgr, Tag and listeners follow.
                var strIsShow = isShow ? "on" : "off";
                AppConfigOperation.SaveConfigurationManager("show_alarm_report", strIsShow);
                CommonMgr.GetInstance().SetIsShowAlarmReport(isShow);
				ChkBoxAllowAlarmRealTimeReport.Tag = isShow;
		        UpdateAlarmReportEvent(isShow);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
		}
		#endregion

		#region 强插方式设置

		private void InitForceBreakMode()
		{
			if (_currentVersion < 1)
			{
				ForceBreakSettingTab.Visibility = Visibility.Collapsed;
			}
			if (UserRights.IsAllowForceBreak == false)
			{
				ForceBreakSettingTab.IsEnabled = false;
			}
			string strMode = CommonMgr.GetInstance().GetForceBreakMode();
			// A stored mode outside "1" to "3" falls back to mode "1" with button A checked.
			switch (strMode)
			{
				case "1" :
					RbforcebreakAmode.IsChecked = true;
                    RbforcebreakAmode.Tag = "1";
					break;
				case "2" :
					RbforcebreakBmode.IsChecked = true;
                    RbforcebreakBmode.Tag = "2";
					break;
				case "3" :
					RbforcebreakCmode.IsChecked = true;
                    RbforcebreakCmode.Tag = "3";
					break;
				default:
					RbforcebreakAmode.IsChecked = true;
					RbforcebreakAmode.Tag = "1";
					break;
			}
		}

		private void SaveForceBreakModeOption()
		{
            // The mode defaults to "1" unless button B or C is checked, so A needs no explicit
            // test.
            string strMode = "1";
            if (RbforcebreakBmode.IsChecked == true)
			{
                strMode = "2";
			}
            else if (RbforcebreakCmode.IsChecked == true)
			{
                strMode = "3";
			}

            if (strMode == CommonMgr.GetInstance().GetForceBreakMode())
			{
                // 没有发生变化
                return;
			}

			try
            {
                // The configuration file is written before CommonMgr. If the write throws, the
                // in-memory mode keeps its old value and the error is only logged.
                AppConfigOperation.SaveConfigurationManager("forcebreak_mode", strMode);
                CommonMgr.GetInstance().SetForceBreakMode(strMode);
			}
            catch (Exception e)
            {
                Logger.Error(e);
            }
		}


        private void ForceBreakModeChangeEvent(object sender, RoutedEventArgs e)
		{
			BtnApply.IsEnabled = true;
		}

		#endregion

	}
}
