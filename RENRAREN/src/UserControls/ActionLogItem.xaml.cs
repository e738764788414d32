/*
 * One row of the action log, stamped with the current time and showing one of three panels: a
 * call-in number, a dial-out number with its status, or a text message. Clicking either number
 * goes through DialOut. It calls from the bound phone when that phone is idle or available and the
 * target is not ringing. For a call-in number that is not a known extension, it raises
 * AddCallInNumToEditEvent instead.
 */
namespace RENRAREN.UserControls
{
    using RENRAREN.Utilities;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ThemedControlsLibrary;

	public partial class ActionLogItem : StackPanel
	{
		#region 事件
		public delegate void AddCallInNumToEdit(string phoneNum);
		/// <summary>
		/// Raised with a call-in number that is not an existing extension. It is invoked without a
		/// null check, so the click then throws and the error is only logged.
		/// </summary>
		public event AddCallInNumToEdit AddCallInNumToEditEvent;
		#endregion

		#region 常量
		private const string ReCall = @"ReCall";
		private const string BackCall = @"BackCall";
		private const string Calling = @"中...";
		private const string StrSelfAlarmClock = @"话务台闹铃叫醒";
		private const string StrLoadComplete = @"数据加载完成";
		#endregion

		/// <summary>
		/// Plain message: black on success, red on failure.
		/// </summary>
		public ActionLogItem(string info, bool bSuccess)
		{
			InitializeComponent();
			LblTime.Content = DateTime.Now.ToString("HH:mm:ss");

			WPanelCallIn.Visibility = Visibility.Hidden;
			WPanelDialOut.Visibility = Visibility.Hidden;
			WPanelNormalAction.Visibility = Visibility.Visible;
			LblNormalAction.Text = info;
			LblNormalAction.Foreground = bSuccess ? Brushes.Black : Brushes.Red;
		}

		/// <summary>
		/// bSuccess matters only for DialOut. Action types other than the four handled leave every
		/// panel's visibility as the markup sets it.
		/// </summary>
		public ActionLogItem(string info, CsActionType eType, bool bSuccess)
		{
			InitializeComponent();
			LblTime.Content = DateTime.Now.ToString("HH:mm:ss");

            if (eType == CsActionType.CallIn)
			{
				WPanelCallIn.Visibility = Visibility.Visible;
				LinkLblCallInNum.Content = info;

				WPanelDialOut.Visibility = Visibility.Hidden;
				WPanelNormalAction.Visibility = Visibility.Hidden;
			}
			else if (eType == CsActionType.DialOut)
			{
				WPanelCallIn.Visibility = Visibility.Hidden;
				WPanelDialOut.Visibility = Visibility.Visible;
				LinkLblDialOutNum.Content = info;
				// Success shows the in-progress text in black; failure marks the row red.
				if (bSuccess)
				{
					LblCall.Foreground = Brushes.Black;
					LblCallResult.Content = Calling;
					LblCallResult.Foreground = Brushes.Black;
				}
				else
				{
					LblCall.Foreground = Brushes.Red;
					LblCallResult.Content = @"失败";
					LblCallResult.Foreground = Brushes.Red;
				}
				WPanelNormalAction.Visibility = Visibility.Hidden;
			}
			else if (eType == CsActionType.AlarmClock)
			{
				WPanelNormalAction.Visibility = Visibility.Visible;
				LblNormalAction.Text = StrSelfAlarmClock;
				LblNormalAction.Foreground = Brushes.BlueViolet;
				WPanelDialOut.Visibility = Visibility.Hidden;
				WPanelCallIn.Visibility = Visibility.Hidden;
			}
			else if (eType == CsActionType.LoadComplete)
			{
				WPanelNormalAction.Visibility = Visibility.Visible;
				LblNormalAction.Text = StrLoadComplete;
				LblNormalAction.Foreground = Brushes.DarkGreen;
				WPanelDialOut.Visibility = Visibility.Hidden;
				WPanelCallIn.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// A dial-out number is redialled directly.
		/// </summary>
		private void CallOutNumberClick(object sender, RoutedEventArgs e)
		{ 
			try
			{
				DialOut(sender, ReCall);
			}
			catch (Exception ex)
			{
			    Logger.Error(ex);
			}
		}
	    
		/// <summary>
		/// A call-in number is called back only if it is an existing extension.
		/// </summary>
		private void CallInNumberClick(object sender, RoutedEventArgs e)
		{
			try
			{
				DialOut(sender, BackCall);
			}
			catch (Exception ex)
			{
			    Logger.Error(ex);
			}
		}

		/// <summary>
		/// Returns without acting when the sender is not a LinkLabel, when the number is the bound
		/// phone itself, when the bound phone is neither idle nor available, or when the target is
		/// ringing. For example, a local ExtIdle with a remote ExtRing does nothing.
		/// </summary>
		private void DialOut(object sender, string strIdentity)
		{
			var labelItem = sender as LinkLabel;
			if (labelItem == null)
				return;

			var bindPhone = CommonMgr.GetInstance().GetBindPhone();
			// Stops the bound phone from calling itself.
			if (bindPhone == labelItem.Content.ToString())
				return;

			var localStatus = MgrHelp.GetInstance().GetExtStatus(bindPhone);
			var remoteServiceStatus = MgrHelp.GetInstance().GetExtStatus(labelItem.Content.ToString());
		    if (localStatus == CsExtStatus.ExtIdle || localStatus == CsExtStatus.ExtAvailable)
			{
				if (remoteServiceStatus != CsExtStatus.ExtRing)
				{
					if (strIdentity == ReCall)
					{
						WrapBridgeService.BsCallOut(bindPhone, ExpandInfo.GetInstance().GetId(), labelItem.Content.ToString(), bindPhone);
					}
					else
					{
						if (MgrHelp.GetInstance().IsExtExisted(labelItem.Content.ToString()))
						{
							WrapBridgeService.BsCallOut(bindPhone,  ExpandInfo.GetInstance().GetId(), labelItem.Content.ToString(), bindPhone);
						}
						else
						{
							AddCallInNumToEditEvent.Invoke(labelItem.Content.ToString());
						}
					}
				}
			}
		}
	}
}
