/*
 * Drives a borderless WPF window that searches the operation log page by page and can export the
 * last search to a CSV file. Searches, paging and export call
 * WrapBridgeService.BsQueryOperationLog, which returns at once; the answer arrives later through
 * the sink's QueryOperationLogEvent. That handler either fills the list through the Dispatcher or,
 * while _isExport is set, writes the file via ParseData. The operator list is requested on load
 * and answered through QueryOperatorEvent, and a two-second timer supplies a fallback list holding
 * only 全部 if no answer has come. Paging and export reuse the filters saved in the _search fields
 * by the last search, not the controls' current values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using RENRAREN.Modules.Common;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using Application = System.Windows.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace RENRAREN.Modules.LogQuery
{
    /// <summary>
    /// SetHistoryDlg.xaml 的交互逻辑
    /// </summary>
    public partial class SetHistoryDlg
    {
        #region Constant

        /// <summary>
        /// Column headers for the CSV export; ParseData places them after 序号 and 分机号码 in the header
        /// row.
        /// </summary>
        private const string StrEditContent = "操作内容";
        private const string StrContentDetail = "操作内容详细";
        private const string StrEditDate = "操作时间";
        private const string StrOperator = "操作用户";

        /// <summary>
        /// Shown both when the export answer reports failure and when writing the file throws.
        /// </summary>
        private const string StrExportFail = "导出失败！";
        private const string StrTimeExtendSpan = "选择的日期间隔不能超过30天，请重新选择日期！";
        private const string StrMaxClickTimeSpan = "数据量大，两次查询间隔不能小于30秒，请稍后再试！";
        private const string StrGetOperatorErr = "获取话务台用户列表超时或者失败！";

        /// <summary>
        /// Labels for the operation-type combo; _typeArr arranges them into one list per query
        /// object.
        /// </summary>
        private const string StrTypeAll = "全部";
        private const string StrTypeRights = "权限设置";
        private const string StrTypeName = "姓名设置";
        private const string StrTypeDnd = "免打扰设置";
        private const string StrTypeAlarm = "叫醒设置";
        private const string StrTypeGroup = "分组设置";
        private const string StrTypeNight = "夜服设置";
        private const string StrTypeRenrarenStatus = "话务台状态";

        private const string StrChineseComma = "，";

        /// <summary>
        /// Operation type codes that GetOperateContent matches exactly, case included, to decide
        /// how the comma-separated content is read.
        /// </summary>
        private const string Exten_Permission = "exten_permission";
        private const string Exten_Name = "exten_name";
        private const string Exten_DND = "exten_DND";
        private const string Exten_CheckIn = "exten_checkin";
        private const string Exten_CheckOut = "exten_checkout";
        private const string Exten_ChangeRoom = "exten_chgroom";
        private const string Exten_Clock = "exten_clock";

        private const string JoinGroup = "joingroup";
        private const string QuitGroup = "quitgroup";

        private const string Group_Create = "group_create";
        private const string Group_Delete = "group_del";
        private const string Group_Edit = "group_chg";
        private const string Group_DND = "group_DND";
        private const string Group_Clock = "group_clock";
        private const string Group_Permission = "group_permission";
        private const string Group_Relevance = "group_relevance";
        private const string Night_Exten_Set = "night_exten_set";
        private const string RenrarenStatus = "Otscstatus";
        private const string Queue_CRBT_Set = "queue_CRBT_set";
        private const string Trans_Tone_Set = "trans_tone_set";
        private const string Hold_Tone_Set = "hold_tone_set";

        /// <summary>
        /// {0} receives 分机 or 分组, passed in by GetDndPeriod and GetClock.
        /// </summary>
        private const string StrSetExtenDnd = "设置{0}免打扰";
        private const string StrCancelExtenDnd = "取消{0}免打扰";
        private const string StrExtenCheckIn = "分机入住";
        private const string StrExtenCheckOut = "分机退房";
        private const string StrSetExtenClock = "设置{0}叫醒";
        private const string StrCancelExtenClock = "取消{0}叫醒";

        /// <summary>
        /// Summary templates: {0} takes the first comma-separated field of the content, and
        /// StrQueueCrbt's {1} takes the fourth field or 无.
        /// </summary>
        private const string StrJoinGroup = "分机加入组\"{0}\"";
        private const string StrQuitGroup = "分机退出组\"{0}\"";
        private const string StrGroupCreate = "创建分组\"{0}\"";
        private const string StrGroupDelete = "删除分组\"{0}\"";
        private const string StrGroupEdit = "修改分组{0}";
        private const string StrGroupRelevance = "分组关联";
        private const string StrQueueCrbt = "设置队列{0}彩铃为: {1}";

        //设置还是取消
        private const string Set = "set";
        private const string Cancel = "cancel";
        //OTSC状态常量
        //登录
        private const string Login = "login";
        //登出
        private const string Logout = "logout";
        //离席
        private const string Pause = "pause";
        //回席
        private const string Backseat = "backseat";
        //启动夜服
        private const string Enablenightserver = "enablenightserver";
        //取消夜服
        private const string Disablenightserver = "disablenightserver";
        //OTSC状态说明
        //登录
        private const string StrLogin = "登录";
        //登出
        private const string StrLogout = "登出";
        //离席
        private const string StrPause = "离席";
        //回席
        private const string StrBackseat = "回席";
        //启动夜服
        private const string StrEnablenightserver = "启用夜服";
        //取消夜服
        private const string StrDisablenightserver = "取消夜服";

        /// <summary>
        /// Detail templates. The \r\n breaks show as separate lines in the list, and ParseData
        /// turns each \r\n into a Chinese comma so the exported text has no line breaks.
        /// </summary>
        private const string ExtenPermissionContent = "设置分机拨号权限为: {0}";
        private const string GroupPermissionContent = "设置分组拨号权限为: {0}";
        private const string ExtenNameContent = "设置分机姓名为: {0}";
        private const string ExtenDndContent = "免打扰有限期为: {0}";
        private const string ExtenCheckInContent = "姓名为: {0};\r\n权限为: {1}";
        private const string ExtenChangeContent = "分机换房至{0}";
        private const string JoinGroupContent = "加入组: {0}\r\n保留分机拨号权限: {1}";
        private const string QuitGroupContent = "退出组: {0}\r\n保留分机拨号权限: {1}";
        private const string GroupCreateContent = "创建组: {0}\r\n权限为: {1}\r\n允许外线呼入: {2}\r\n允许组内分机互拨: {3}";
        private const string GroupEditContent = "原分组名: {0}\r\n修改后分组名: {1}\r\n权限为: {2}\r\n允许外线呼入: {3}\r\n允许组内分机互拨: {4}\r\n保留分机拨号权限: {5}";
        private const string RenrarenStatusContentToolTip = "话务员: {0}\r\n绑定分机: {1}\r\n操作: {2}";
        private const string RenrarenStatusContent = "话务员{0}{1}";
        private const string NightServiceContent = "设置队列{0}的夜服{1}号码为: {2}";
        private const string GroupRelevanceContent = "设置的关联分组为: {0}";

        private const string StrGroupDeleteContent = "删除分组: {0}\r\n保留分机信息: {1}";
        private const string StrQueueCrbtContent = "设置队列{0}彩铃\r\n启动彩铃: {1}\r\n同步队列成员彩铃: {2}\r\n彩铃文件: {3}";
        private const string StrHoldToneContent = "设置保持提示音为: {0}";
        private const string StrTransToneContent = "设置转接提示音为: {0}";

        private const string StrExten = "分机";
        private const string StrGroup = "分组";
        private const string StrQueue = "队列";

        private const int MaxTimeSpan = 30;
        private const int MaxClickTimeSpan = 30;
        /// <summary>
        /// Cap on the rows ParseData writes; records past the first 60000 of the export answer are
        /// dropped.
        /// </summary>
        private const int MaxExportCount = 60000;

        /// <summary>
        /// Export file name prefix; BtnExportClick fills {0} with the current local time formatted
        /// as yyyyMMddHHmmss.
        /// </summary>
        private const string StrExportFileName = "YWCZRZ{0}";

        #endregion

        /// <summary>
        /// Matches the call queued in HandleQueryOperationLogEvent. nouse receives the leading null
        /// passed to Dispatcher.BeginInvoke, so the four packed values land on iTotal, iPageNo,
        /// iPageCnt and strRecord.
        /// </summary>
        public delegate void QueryOperationLogDelegate(string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord);

        /// <summary>
        /// Queued by HandleGetOperatorEvent in the same way: the leading null fills nouse and the
        /// three packed values follow in parameter order.
        /// </summary>
        public delegate void GetOperatorDelegate(string nouse, string strOperators, string strErrMsg, bool bSuccess);

        #region global variable

        /// <summary>
        /// Delegate instances kept so that WindowClosing removes exactly the handlers SetSink added
        /// to the sink.
        /// </summary>
        private SinkBridgeService.CommonEventHandle _mQueryHandleEvent;

        private SinkBridgeService.CommonEventHandle _mGetOperatorHandleEvent;

        /// <summary>
        /// Filters of the last search. BtnSearchClick stores the times and SearchSetHistory stores
        /// the rest. Paging and export send these values, so edits to the controls take effect only
        /// at the next search.
        /// </summary>
        private string _searchStartTime = string.Empty;
        private string _searchEndTime = string.Empty;
        private string _searchOperator = string.Empty;
        private string _searchInquiry = string.Empty;
        /// <summary>
        /// CSV path chosen in BtnExportClick and read later by ParseData, when the export answer
        /// arrives.
        /// </summary>
        private string _fileName = string.Empty;

        private bool _isFirstClick = true;

        /// <summary>
        /// Rows shown by the ListView; QueryOperationLog refills it for each page answer.
        /// </summary>
        private readonly SetHistoryListSource _mSetHistoryListSource;
        private readonly SinkBridgeService _mSink;
        /// <summary>
        /// _pager.Count holds the total record count of the last answer. PageIndex is zero-based,
        /// one less than the page number sent to the bridge.
        /// </summary>
        private readonly Pagernation _pager;

        private readonly DateControl _startTimeTextBox;
        private readonly DateControl _endTimeTextBox;
        private readonly StringCollections _operatorSource;
        private readonly StringCollections _operateTypeSource;

        /// <summary>
        /// Ticks every 500 ms after the window is minimized, flashing the taskbar button until
        /// WindowActivated stops it.
        /// </summary>
        private readonly DispatcherTimer _flashTimer = new DispatcherTimer();

        /// <summary>
        /// One-shot fallback timer for the operator request, checked against _isGetOperatorReturn.
        /// </summary>
        private readonly DispatcherTimer _getOperatorTimer = new DispatcherTimer();

        /// <summary>
        /// Operation-type lists indexed by CmbQueryObject.SelectedIndex 0 to 3; the type combo
        /// shows the list for the chosen query object.
        /// </summary>
        private readonly string[][] _typeArr;

        private int _searchObject;
        /// <summary>
        /// Position in the type list currently shown, not a fixed type: index 1 means 权限设置 under
        /// list 0 but 夜服设置 under list 3.
        /// </summary>
        private int _searchOperateType;

        /// <summary>
        /// True from the export click until its answer arrives; HandleQueryOperationLogEvent uses
        /// it to send that one answer to ParseData instead of the list.
        /// </summary>
        private bool _isExport;
        /// <summary>
        /// Set once any operator answer comes in, so the timer tick does not overwrite the list
        /// with the fallback.
        /// </summary>
        private bool _isGetOperatorReturn;

        //创建Image对象
        private BitmapImage _biMaxNormal;
        private BitmapImage _biMinHover;
        private BitmapImage _biMinNormal;
        private BitmapImage _biRestoreHover;
        private BitmapImage _biMaxHover;
        private BitmapImage _biRestoreNormal;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;
	    private DateTime _prevTime;
        #endregion

        #region Function

        /// <summary>
        /// Builds the search controls in code, hooks the sink and the pager, and starts the
        /// two-second operator timer. The operator query itself is sent later, in WindowLoaded.
        /// </summary>
        public SetHistoryDlg()
        {
            //InitializeComponent()代表执行窗口的初始化工作，并且使用XAML代码进行初始化工作，
            InitializeComponent();
            InitBitmapImages();
            // Caps the size at the work area, so maximizing this borderless window leaves the
            // taskbar uncovered.
            Rect screenArea = SystemParameters.WorkArea;
            MaxWidth = screenArea.Width;
            MaxHeight = screenArea.Height;

            _mSink = App.GetSink();
            // Subscribes before any query can be sent, so no answer arrives without a handler.
            SetSink();

            //操作内容下拉框,用于初始化及查询
            _typeArr = new string[4][];
            _typeArr[0] = new[]
                    {
                        StrTypeAll, StrTypeRights, StrTypeName, StrTypeDnd, StrTypeAlarm, StrTypeGroup,
                        StrTypeNight, StrTypeRenrarenStatus
                    };
            // List 1 drops the group, night and status types; list 2 drops 姓名设置 but keeps 分组设置;
            // list 3 keeps only night service and console status.
            _typeArr[1] = new[] { StrTypeAll, StrTypeRights, StrTypeName, StrTypeDnd, StrTypeAlarm };
            _typeArr[2] = new[] { StrTypeAll, StrTypeRights, StrTypeDnd, StrTypeAlarm, StrTypeGroup };
            _typeArr[3] = new[] { StrTypeAll, StrTypeNight, StrTypeRenrarenStatus };

            //正常操作内容下拉框
            _operateTypeSource = new StringCollections();
            CmbOperateType.ItemsSource = _operateTypeSource;
            // Starts with list 0, matching query object index 0.
            foreach (string str in _typeArr[0])
            {
                _operateTypeSource.Add(str);
            }

            //查询列表
            _mSetHistoryListSource = new SetHistoryListSource();
            LViewSetHistoryList.ItemsSource = _mSetHistoryListSource;

            //翻页
            _pager = new Pagernation();
            // Three pager inputs start a new query: a page change, a page-size change and Enter in
            // the go-to box. WindowClosing removes all three.
            _pager.PageIndexChanging += PagerPageIndexChanging;
            _pager.CmbCountPerPage.SelectionChanged += CountPerPageComboxSelectionChanged;
            _pager.TxtBoxGotoNum.KeyDown += PagerTxtBoxGotoNumKeyDown;

            SPanelPager.Children.Add(_pager);
            // There are no results yet, so the pager starts with a count of zero.
            _pager.Count = 0;

            _operatorSource = new StringCollections();
            CmbOperator.ItemsSource = _operatorSource;
            _isGetOperatorReturn = false;

            // The start date, a 至 label and the end date are added to SPanelSearchTime in that
            // order.
            _startTimeTextBox = new DateControl();
            _startTimeTextBox.SetMaxDate();
            SPanelSearchTime.Children.Add(_startTimeTextBox);
            Label lbl = new Label
                {
                    Height = 24,
                    Width = 22,
                    Content = "至",
                    Margin = new Thickness(10, 0, 10, 0),
                };
            SPanelSearchTime.Children.Add(lbl);
            _endTimeTextBox = new DateControl();
			_endTimeTextBox.SetMaxDate();
            SPanelSearchTime.Children.Add(_endTimeTextBox);

		    _flashTimer.Tick += HandleFlashTimer;
			_flashTimer.Interval = TimeSpan.FromMilliseconds(500);
            _getOperatorTimer.Tick += HandleGetOperatorTimerTick;
            // Interval starts at TimeSpan.Zero, so adding two seconds gives a two-second timeout
            // counted from construction.
            _getOperatorTimer.Interval += TimeSpan.FromSeconds(2);
            _getOperatorTimer.Start();

            // Marks the log window as open; WindowClosing clears the flag.
            SubWinController.GetInstance().SetOperationLogWinShow(true);
        }

        private void SetSink()
        {
            _mQueryHandleEvent = HandleQueryOperationLogEvent;
            _mGetOperatorHandleEvent = HandleGetOperatorEvent;
            _mSink.QueryOperationLogEvent += _mQueryHandleEvent;
            _mSink.QueryOperatorEvent += _mGetOperatorHandleEvent;
        }

        private void InitBitmapImages()
        {
            _biMaxNormal = new BitmapImage(new Uri(@"..\..\Resource\max_normal.png", UriKind.Relative));
            _biMinHover = new BitmapImage(new Uri(@"..\..\Resource\min_hover.png", UriKind.Relative));
            _biMinNormal = new BitmapImage(new Uri(@"..\..\Resource\min_normal.png", UriKind.Relative));
            _biRestoreHover = new BitmapImage(new Uri(@"..\..\Resource\restore_hover.png", UriKind.Relative));
            _biMaxHover = new BitmapImage(new Uri(@"..\..\Resource\max_hover.png", UriKind.Relative));
            _biRestoreNormal = new BitmapImage(new Uri(@"..\..\Resource\restore_normal.png", UriKind.Relative));
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }

		#region Title Bar

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				Close();
			}
		}

        /// <summary>
        /// Dragging by the title bar moves the window only while the left button is held.
        /// </summary>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// A double click on the title bar toggles maximize and restore, as the icon does.
        /// </summary>
        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                WindowSizeChange();
            }
        }

        private void ChangeMaxMinIconClick(object sender, MouseEventArgs e)
        {
            WindowSizeChange();
        }

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each tick calls FlashWindow with bInvert true, which toggles the flash state, so
        /// repeated ticks make the taskbar button blink. Errors are only logged.
        /// </summary>
        private void HandleFlashTimer(object sender, EventArgs e)
        {
            try
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                FlashWindow(handle, true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        [DllImport("user32.dll", EntryPoint = "FlashWindow")]
        private static extern bool FlashWindow(IntPtr handle, bool bInvert);

        /// <summary>
        /// Starts the taskbar flashing and turns Topmost off before minimizing; WindowActivated
        /// stops the flashing when the user returns.
        /// </summary>
        private void CloseMinIconClick(object sender, MouseEventArgs e)
        {
            _flashTimer.Start();
            if (WindowState == WindowState.Normal || WindowState == WindowState.Maximized)
            {
                Topmost = false;
                WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Swaps image_minmax to the min hover image; MaxIconMouseLeave puts the normal one back.
        /// </summary>
        private void MaxIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_minmax.Source = _biMinHover;
        }

        private void MaxIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_minmax.Source = _biMinNormal;
        }

        /// <summary>
        /// image_restore shows the restore image when maximized and the max image when normal; a
        /// minimized state changes nothing.
        /// </summary>
        private void MinIconMouseEnter(object sender, MouseEventArgs e)
        {
            if (WindowState == WindowState.Maximized)//已最大化
            {
                image_restore.Source = _biRestoreHover;
            }
            if (WindowState == WindowState.Normal)//未最大化
            {
                image_restore.Source = _biMaxHover;
            }
        }

        private void MinIconMouseLeave(object sender, MouseEventArgs e)
        {
            if (WindowState == WindowState.Maximized)//已最大化
            {
                image_restore.Source = _biRestoreNormal;
            }
            if (WindowState == WindowState.Normal)//未最大化
            {
                image_restore.Source = _biMaxNormal;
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

		/// <summary>
		/// Lays out the columns for the normal-size window and disables TxbObject, as the index-0
		/// branch of CmbQueryObjectSelectionChanged does. It then sends the operator query whose
		/// answer reaches GetOperators.
		/// </summary>
		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			try
			{
                TxbObject.IsEnabled = false;
                ListViewAdjust(55);
			    WrapBridgeService.BsQueryOperators();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

        /// <summary>
        /// Stops the flashing and unhooks this window from the shared sink returned by App.GetSink.
        /// Left hooked, the sink's events would keep calling into the closed window.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            _flashTimer.Stop();
            _mSink.QueryOperationLogEvent -= _mQueryHandleEvent;
            _mSink.QueryOperatorEvent -= _mGetOperatorHandleEvent;
            _flashTimer.Tick -= HandleFlashTimer;

            SubWinController.GetInstance().SetOperationLogWinShow(false);

            _pager.PageIndexChanging -= PagerPageIndexChanging;
            _pager.CmbCountPerPage.SelectionChanged -= CountPerPageComboxSelectionChanged;
            _pager.TxtBoxGotoNum.KeyDown -= PagerTxtBoxGotoNumKeyDown;
        }

        /// <summary>
        /// Returning to the window ends the flashing started by CloseMinIconClick.
        /// </summary>
        private void WindowActivated(object sender, EventArgs e)
        {
            _flashTimer.Stop();
        }

        /// <summary>
        /// Switches layout by current state. Normal to Maximized puts the three search panels on
        /// one row, with the condition panel at x 600, and sizes columns with adjust 65. Maximized
        /// to Normal moves the condition panel to a second row at y 35 and uses adjust 55.
        /// Minimized only restores to Normal.
        /// </summary>
        private void WindowSizeChange()
        {
            try
            {
                if (WindowState == WindowState.Normal)
                {
                    SPanelSearchTime.Margin = new Thickness(10, 20, 0, 0);
                    SPanelSearchOperator.Margin = new Thickness(380, 20, 0, 0);
                    SPanelSearchCondition.Margin = new Thickness(600, 20, 0, 0);
                    // WindowStyle and ResizeMode are set again on every change, so the window
                    // stays borderless and fixed-size in each state.
                    WindowStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                    WindowState = WindowState.Maximized;
                    SPanelButton.Margin = new Thickness(0, 68, 30, 0);
                    ListViewAdjust(65);
                }
                else if (WindowState == WindowState.Maximized)
                {
                    SPanelSearchTime.Margin = new Thickness(10, 5, 0, 0);
                    SPanelSearchOperator.Margin = new Thickness(340, 5, 0, 0);
                    SPanelSearchCondition.Margin = new Thickness(10, 35, 0, 0);
                    WindowStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                    image_restore.Source = _biMaxNormal;
                    WindowState = WindowState.Normal;
                    SPanelButton.Margin = new Thickness(0, 68, 10, 0);
                    ListViewAdjust(55);
                }
                else if (WindowState == WindowState.Minimized)
                {
                    WindowStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                    WindowState = WindowState.Normal;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
	    #endregion

        /// <summary>
        /// Splits the width left after widthadjust among the columns by the percentages in arr,
        /// which total 96. With ActualWidth 1055 and adjust 55, 1000 pixels gives 80, 140, 360, 220
        /// and 160. The list then gets their sum of 960 plus 25. arr has five entries, so the grid
        /// may have at most five columns.
        /// </summary>
        private void ListViewAdjust(int widthadjust)
        {
            int[] arr = { 8, 14, 36, 22, 16 };
            double doublePassCnt = 0;
	        int iArrCnt = 0;
            foreach (var col in GViewQueryListHeader.Columns)
            {
                col.Width = ((ActualWidth - widthadjust) * arr[iArrCnt]) / 100;
                doublePassCnt += col.Width;
	            iArrCnt++;
            }
            LViewSetHistoryList.Width = doublePassCnt + 25; 
        }

        /// <summary>
        /// Fires once. If no operator answer has come within two seconds, the combo gets only 全部,
        /// so a search over all operators can still run. A later successful answer in GetOperators
        /// replaces this list.
        /// </summary>
        private void HandleGetOperatorTimerTick(object sender, EventArgs e)
        {
            _getOperatorTimer.Stop();
            if (!_isGetOperatorReturn)
            {
                _operatorSource.Clear();
                _operatorSource.Add(StrTypeAll);
            }
        }

        /// <summary>
        /// Unpacks a log answer. List and button changes are queued to the Dispatcher rather than
        /// done directly in this handler.
        /// </summary>
        private void HandleQueryOperationLogEvent(object sender, EventArgs e)
        {
            var temp = (QueryListEventArgs)e;
            int iTotal = 0, iPageNo = 0, iPageCnt = 10;
            string strRecord = string.Empty;
            bool bSuccess = false;
            temp.GetInfo(ref iTotal, ref iPageNo, ref iPageCnt, ref strRecord, ref bSuccess);
            // Any answer, failed or not, makes the search and export buttons usable again.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => BtnSearch.IsEnabled = BtnExport.IsEnabled = true));
            //只有当查询成功了才执行添加项
            if (!bSuccess)
            {
                // A failed export answer ends the export: the wait window closes and the failure
                // is shown, so the next page answer fills the list again.
                if (_isExport)
                {
                    _isExport = false;
                    InitWinMgr.GetInstance().CloseInitWin();
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox(StrExportFail)));
                }
                return;
            }
            // A successful export answer holds every record on one page. The flag is cleared
            // before writing, so later page answers fill the list again. ParseData is called
            // directly here, not through the Dispatcher.
            if (_isExport)
            {
                _isExport = false;
                ParseData(strRecord);
                return;
            }
            // Normal page answers are passed to QueryOperationLog through the Dispatcher.
            object[] objs = new object[] { iTotal, iPageNo, iPageCnt, strRecord };
            var deleg = new QueryOperationLogDelegate(QueryOperationLog);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, deleg, null, objs);
        }

        /// <summary>
        /// Reads the operator answer and queues GetOperators through the Dispatcher, where the
        /// timer and the list are updated.
        /// </summary>
        private void HandleGetOperatorEvent(object sender, EventArgs e)
        {
            var temp = (QueryRecordEventArgs)e;
            string strNouse = string.Empty;
            string strOperators = string.Empty;
            bool bSuccess = false;
            temp.GetInfo(ref strNouse, ref strOperators, ref bSuccess);
            object[] objs = new object[] { strNouse, strOperators, bSuccess };
            GetOperatorDelegate getOperators = GetOperators;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, getOperators, null, objs);
        }

        /// <summary>
        /// Replaces the list with one page of records and updates the pager. Each record is read
        /// as: [0] operator, [1] time, [3] extension number, [4] content, [5] detail. Row numbers
        /// continue across pages: page 3 at 20 per page starts at (3-1)*20 = 40, so rows read 41 to
        /// 60.
        /// </summary>
        private void QueryOperationLog(string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord)
        {
            _mSetHistoryListSource.Clear();
            try
            {
                List<Array> rltList;
                Parser.ParseSetHistory(strRecord, out rltList);
                int iCnt = 0;
                int iBeginNum = (iPageNo - 1) * iPageCnt;
                foreach (string[] tmpArr in rltList)
                {
                    iCnt++;
                    // An empty detail is shown as 无; the record array itself is changed.
                    if (tmpArr[5].Length == 0)
                    {
                        tmpArr[5] = "无";
                    }
                    _mSetHistoryListSource.AddToSetHistoryList(
                        (iBeginNum + iCnt).ToString(CultureInfo.InvariantCulture)
                            , tmpArr[3], tmpArr[4], tmpArr[1], tmpArr[0], tmpArr[5]);
                }
                //add empty record to prompt 'no record'
                if (_mSetHistoryListSource.Count == 0)
                {
                    // With no records, one placeholder row carries 查询结果为空 in the content column.
                    // BtnExportClick checks for this text and refuses to export an empty result.
                    _mSetHistoryListSource.AddToSetHistoryList(String.Empty, String.Empty,
                        "查询结果为空", String.Empty, String.Empty, String.Empty);
                }

                // The answer's page number is one-based; the pager index is zero-based.
                _pager.Count = iTotal;
                _pager.PageIndex = iPageNo - 1;

                if (LViewSetHistoryList.Items.Count > 0)
                {
                    //set the scroll bar of the query result list postion to start
                    LViewSetHistoryList.SelectedIndex = 0;
                    LViewSetHistoryList.ScrollIntoView(LViewSetHistoryList.SelectedItem);
                    // Clearing the selection again leaves no row highlighted after the scroll.
                    LViewSetHistoryList.SelectedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Stops the fallback timer and marks the answer received, even when it failed. On failure
        /// the list stays as it is: empty, or the timer's fallback. On success it is rebuilt as 全部
        /// plus each non-empty comma-separated name, so a,,b, gives 全部, a, b.
        /// </summary>
        private void GetOperators(string nouse, string strOperators, string strErrMsg, bool bSuccess)
        {
            _getOperatorTimer.Stop();
            _isGetOperatorReturn = true;
            try
            {
                if (!bSuccess)
                {
                    Logger.Warn(StrGetOperatorErr);
                    return;
                }
                _operatorSource.Clear();
                _operatorSource.Add(StrTypeAll);
                string[] strs = strOperators.Split(new[] { ',' });
                foreach (string str in strs)
                {
                    if (str.Length == 0)
                    {
                        continue;
                    }
                    _operatorSource.Add(str);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void PagerPageIndexChanging(int pageIndex, EventArgs e)
        {
            //when the finland pageIndex equal -1,
            //'PageIndexChanging' is not need for request the database
            if (pageIndex < 0)
            {
                return;
            }

            try
            {
                // Sends the saved filters with the pager's zero-based PageIndex plus one; the
                // answer arrives in HandleQueryOperationLogEvent.
                WrapBridgeService.BsQueryOperationLog(_searchStartTime, _searchEndTime,
                    5, _searchOperator, _searchObject, _searchInquiry, _searchOperateType,
                    _pager.PageSize, _pager.PageIndex + 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Enter in the go-to box requests the typed page. It is sent as the one-based page number
        /// and stored minus one as the pager index. Non-numeric text makes Convert.ToInt32 throw,
        /// which is only logged.
        /// </summary>
        private void PagerTxtBoxGotoNumKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            string gotoText = _pager.TxtBoxGotoNum.Text;
            if (gotoText.Length == 0)
                return;

            try
            {
                int iPageIndex = System.Convert.ToInt32(gotoText);
                _pager.PageIndex = iPageIndex - 1;
                WrapBridgeService.BsQueryOperationLog(_searchStartTime, _searchEndTime,
                    5, _searchOperator, _searchObject, _searchInquiry, _searchOperateType,
                    _pager.PageSize, iPageIndex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// A page-size change restarts at page 1 with the saved filters. Nothing happens while the
        /// list is empty. The 查询结果为空 placeholder counts as one item, so a new query is still sent.
        /// </summary>
        private void CountPerPageComboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LViewSetHistoryList.Items.Count == 0)
            {
                return;
            }

            try
            {
                _pager.PageIndex = 0;
                WrapBridgeService.BsQueryOperationLog(_searchStartTime,
                    _searchEndTime, 5, _searchOperator, _searchObject,
                    _searchInquiry, _searchOperateType, _pager.PageSize, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Saves the date range for paging and export. Whole days are covered: start gets 00:00:00
        /// and end gets 23:59:59. Both get their suffix when either date is set, so an empty side
        /// is sent as the time alone.
        /// </summary>
        private void BtnSearchClick(object sender, RoutedEventArgs e)
        {
            _searchStartTime = _startTimeTextBox.Text.Trim();
            _searchEndTime = _endTimeTextBox.Text.Trim();

            if (_searchStartTime.Length > 0 || _searchEndTime.Length > 0)
            {
                _searchStartTime += " 00:00:00";
                _searchEndTime += " 23:59:59";
            }
            // A new search always shows its answer in the list, so any pending export mode is
            // dropped.
            _isExport = false;
            SearchSetHistory();
        }

        /// <summary>
        /// Exports the last search in full. After a file is chosen, it asks for page 1 with page
        /// size _pager.Count, the total, so one answer holds every record; a total of 1234 gives
        /// one page of 1234 rows. Nothing happens on an empty list or on the empty-result
        /// placeholder.
        /// </summary>
        private void BtnExportClick(object sender, RoutedEventArgs e)
        {
            if (LViewSetHistoryList.Items.Count == 0)
            {
                return;
            }
            try
            {
                if (LViewSetHistoryList.Items.Count == 1)
                {
                    var obj = (SetHistoryInfo)LViewSetHistoryList.Items[0];
                    if (obj.SetContent == "查询结果为空")
                    {
                        return;
                    }
                }

                // Set before the query, so HandleQueryOperationLogEvent routes the reply to
                // ParseData. Cancelling the dialog clears it again.
                _isExport = true;
                // BtnExport stays disabled until HandleQueryOperationLogEvent gets an answer or
                // the save dialog is cancelled.
                BtnExport.IsEnabled = false;
                string fileName = string.Format(StrExportFileName, String.Format("{0:yyyyMMddHHmmss}", DateTime.Now));
                var sfd = new SaveFileDialog
                {
                    DefaultExt = "csv",
                    Filter = "Excel文件(*.csv)|*.csv",
                    FileName = fileName,
                };

                if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    BtnExport.IsEnabled = true;
                    _isExport = false;
                    return;
                }
                _fileName = sfd.FileName;

                // The wait window opens after the request is sent; HandleQueryOperationLogEvent or
                // ParseData closes it.
                WrapBridgeService.BsQueryOperationLog(_searchStartTime, _searchEndTime,
                    5, _searchOperator, _searchObject, _searchInquiry, _searchOperateType,
                    _pager.Count, 1);
                InitWinMgr.GetInstance().ShowInitWin("正在导出", "正在导出，请稍候");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Checks the dates, saves the other filters and requests page 1 with the current page
        /// size.
        /// </summary>
        private void SearchSetHistory()
        {
            try
            {
                string startTimeStr = _startTimeTextBox.Text.Trim();
                string endTimeStr = _endTimeTextBox.Text.Trim();

                if (startTimeStr.Length > 0 || endTimeStr.Length > 0)
                {
                    // Dates are compared as text, which orders them correctly when both share one
                    // fixed-width, year-first format. An empty text sorts before any other, so a
                    // start date with no end date is rejected while an end date alone passes.
                    if (String.CompareOrdinal(startTimeStr, endTimeStr) > 0)
                    {
                        Utils.ShowWarnMessageBox("日期选择的不合理！");
                        _startTimeTextBox.Focus();
                        return;
                    }
                    startTimeStr += " 00:00:00";
                    endTimeStr += " 23:59:59";
                }

                // The search button is disabled here until the answer arrives.
                BtnSearch.IsEnabled = false;
                // SelectedIndex 0 is 全部 and is sent as an empty operator.
                _searchOperator = string.Empty;
                if (CmbOperator.SelectedValue != null)
                {
                    _searchOperator = CmbOperator.SelectedIndex == 0 ? string.Empty : CmbOperator.SelectedValue.ToString();
                }

                // The query object index selects the text box: 1 reads TxbNumObject, 2 reads
                // TxbObject, and 0 and 3 send no inquiry text.
                _searchObject = CmbQueryObject.SelectedIndex;

                if (_searchObject == 1)
                {
                    _searchInquiry = TxbNumObject.Text.Trim();
                }
                else if (_searchObject == 2)
                {
                    _searchInquiry = TxbObject.Text.Trim();
                }
                else
                {
                    _searchInquiry = string.Empty; 
                }

                _searchOperateType = CmbOperateType.SelectedIndex;
                // The list is cleared and the pager reset before sending, so the old page is not
                // shown while the answer is pending.
                _mSetHistoryListSource.Clear();
                _pager.PageIndex = 0;

                // These local times, not the saved fields, go into this first query;
                // BtnSearchClick set the fields the same way just before.
                WrapBridgeService.BsQueryOperationLog(startTimeStr, endTimeStr, 5,
                    _searchOperator, _searchObject, _searchInquiry, _searchOperateType, _pager.PageSize, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Writes the export answer to _fileName as CSV: a header row, then one row per record in
        /// the list's column order, numbered from 1 and capped at MaxExportCount. Detail line
        /// breaks become Chinese commas. The wait window closes whether writing succeeds or fails,
        /// and a failure also shows StrExportFail.
        /// </summary>
        private void ParseData(string strRecords)
        {
            string[] mRecordNames = new string[6];
            mRecordNames[0] = "序号";
            mRecordNames[1] = "分机号码";
            mRecordNames[2] = StrEditContent;
            mRecordNames[3] = StrContentDetail;
            mRecordNames[4] = StrEditDate;
            mRecordNames[5] = StrOperator;

            try
            {
                List<Array> rltList;
                Parser.ParseSetHistory(strRecords, out rltList);
                var rltLst = new List<Array>();
                int iCnt = 0;
                foreach (string[] tmpArr in rltList)
                {
                    if (iCnt >= MaxExportCount)
                    {
                        break;
                    }

                    var dataRecords = new string[6];
                    dataRecords[0] = (iCnt + 1).ToString(CultureInfo.InvariantCulture);
                    dataRecords[1] = tmpArr[3];
                    dataRecords[2] = tmpArr[4];
                    dataRecords[3] = tmpArr[5].Replace("\r\n", StrChineseComma);
                    dataRecords[4] = tmpArr[1];
                    dataRecords[5] = tmpArr[0];
                    rltLst.Add(dataRecords);
                    iCnt++;
                }

                Utils.ExportCsvFile(_fileName, mRecordNames, rltLst);

                InitWinMgr.GetInstance().CloseInitWin();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                InitWinMgr.GetInstance().CloseInitWin();
                Utils.ShowWarnMessageBox(StrExportFail);
            }
        }

        /// <summary>
        /// Switches the inquiry box to match the chosen query object and reloads the type list from
        /// _typeArr, selecting 全部. Index 1 uses TxbNumObject, 2 uses TxbObject, and 0 and 3 show
        /// TxbObject cleared and disabled. Returns early while TxbObject is still null, as during
        /// XAML loading.
        /// </summary>
        private void CmbQueryObjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TxbObject == null)
            {
                return;
            }
            int index = CmbQueryObject.SelectedIndex;
            if (index == 0 || index == 3)
            {
                TxbNumObject.Visibility = Visibility.Collapsed;
                TxbObject.Visibility = Visibility.Visible;
                TxbObject.Text = String.Empty;
                TxbObject.IsEnabled = false;
            }
            else if (index == 1)
            {
                TxbObject.Visibility = Visibility.Collapsed;
                TxbObject.Text = String.Empty;
                TxbNumObject.Visibility = Visibility.Visible;
                TxbNumObject.IsEnabled = true;
                TxbNumObject.Focus();
            }
            else if (index == 2)
            {
                TxbNumObject.Visibility = Visibility.Collapsed;
                TxbNumObject.Text = String.Empty;
                TxbObject.Visibility = Visibility.Visible;
                TxbObject.IsEnabled = true;
                TxbObject.Focus();
            }
            _operateTypeSource.Clear();
            // SelectedIndex must be 0 to 3 here, one for each of the four lists in _typeArr.
            foreach (string type in _typeArr[index])
            {
                _operateTypeSource.Add(type);
            }
            CmbOperateType.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// Hover emphasis for content cells: size 15 and OrangeRed on enter, back to 13 and black
        /// on leave. Senders other than TextBlock are ignored.
        /// </summary>
        private void OperateContentMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                var textBox = sender as TextBlock;
                if (textBox == null)
                {
                    return;
                }
                textBox.FontSize = 15;
                textBox.Foreground = Brushes.OrangeRed;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void OperateContentMouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock textBox = sender as TextBlock;
            if (textBox == null)
            {
                return;
            }
            textBox.FontSize = 13;
            textBox.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Turns a type code and its comma-separated content into a summary and a detail text.
        /// Unknown codes leave both entries null, and so does content with too few fields for join,
        /// quit, create, delete or edit. Check-in with fewer than two fields gives the detail 无.
        /// </summary>
        private static string[] GetOperateContent(string type, string content)
        {
            //第一段返回操作内容
            //第二段返回操作内容说明
            string[] rltStr = new string[2];
            switch (type)
            {
                case Exten_Permission:
                    rltStr[0] = String.Format(ExtenPermissionContent, Utils.GetCallPermission(content));
                    rltStr[1] = String.Format(ExtenPermissionContent, Utils.GetCallPermission(content));
                    break;

                case Exten_Name:
                    rltStr[0] = string.Format(ExtenNameContent, content);
                    rltStr[1] = string.Format(ExtenNameContent, content);
                    break;

                case Exten_DND:
                    rltStr = GetDndPeriod(content, StrExten);
                    break;

                case Exten_CheckIn:
                    {
                        rltStr[0] = StrExtenCheckIn;
                        // Content is name,permission; the permission code is turned into text by
                        // Utils.GetCallPermission.
                        string[] arr = content.Split(new[] { ',' });
                        if (arr.Length < 2)
                        {
                            rltStr[1] = "无";
                            break;
                        }
                        rltStr[1] = string.Format(ExtenCheckInContent, arr[0], Utils.GetCallPermission(arr[1]));
                    }
                    break;

                case Exten_CheckOut:
                    rltStr[0] = StrExtenCheckOut;
                    rltStr[1] = StrExtenCheckOut;
                    break;

                case Exten_ChangeRoom:
                    rltStr[0] = string.Format(ExtenChangeContent, content);
                    rltStr[1] = string.Format(ExtenChangeContent, content);
                    break;

                case Exten_Clock:
                    rltStr = GetClock(content, StrExten);
                    break;

                case JoinGroup:
                    {
                        string[] arr = content.Split(new[] { ',' });
                        if (arr.Length < 2)
                        {
                            break;
                        }
                        rltStr[0] = string.Format(StrJoinGroup, arr[0]);
                        // A second field of "0" shows 保留分机拨号权限 as 是; this flag reads 0 as yes,
                        // unlike the allow flags of group_create.
                        rltStr[1] = string.Format(JoinGroupContent, arr[0], arr[1] == "0" ? "是" : "否");
                    }
                    break;

                case QuitGroup:
                    {
                        string[] arr = content.Split(new[] { ',' });
                        if (arr.Length < 2)
                        {
                            break;
                        }
                        rltStr[0] = string.Format(StrQuitGroup, arr[0]);
                        rltStr[1] = string.Format(QuitGroupContent, arr[0], arr[1] == "0" ? "是" : "否");
                    }
                    break;

                case Group_Create:
                    {
                        string[] arr = content.Split(new[] { ',' });
                        if (arr.Length < 4)
                        {
                            break;
                        }
                        rltStr[0] = string.Format(StrGroupCreate, arr[0]);
                        // Fields: name, permission code, outside-call flag and intra-group flag;
                        // both flags show 否 for "0".
                        rltStr[1] = string.Format(GroupCreateContent, 
                            arr[0], Utils.GetCallPermission(arr[1]), arr[2] == "0" ? "否" : "是", 
                            arr[3] == "0" ? "否" : "是");
                    }
                    break;

                case Group_Delete:
                    {
                        string[] arr = content.Split(new[] { ',' });
                        if (arr.Length < 2)
                        {
                            break;
                        }
                        rltStr[0] = string.Format(StrGroupDelete, arr[0]);
                        rltStr[1] = string.Format(StrGroupDeleteContent, arr[0], arr[1] == "0" ? "是" : "否");
                    }
                    break;

                case Group_Edit:
                    {
                        string[] arr = content.Split(new[] { ',' });
                        if (arr.Length < 6)
                        {
                            break;
                        }
                        rltStr[0] = string.Format(StrGroupEdit, arr[0]);
                        // Six fields: old name, new name, permission code, two allow flags where 0
                        // is 否, and the keep-permission flag where 0 is 是.
                        rltStr[1] = string.Format(GroupEditContent, arr[0], arr[1]
                            , Utils.GetCallPermission(arr[2]), arr[3] == "0" ? "否" : "是"
                            , arr[4] == "0" ? "否" : "是", arr[5] == "0" ? "是" : "否");
                    }
                    break;

                case Group_DND:
                    rltStr = GetDndPeriod(content, StrGroup);
                    break;

                case Group_Clock:
                    rltStr = GetClock(content, StrGroup);
                    break;

                case Group_Permission:
                    rltStr[0] = string.Format(GroupPermissionContent, Utils.GetCallPermission(content));
                    rltStr[1] = string.Format(GroupPermissionContent, Utils.GetCallPermission(content));
                    break;

                case Group_Relevance:
                    // Leading and trailing commas are trimmed, so ",g1,g2," gives g1,g2; content
                    // of only commas gives 无.
                    string strItem = content.Trim(new[] { ',' });
                    rltStr[0] = StrGroupRelevance;
                    rltStr[1] = strItem.Length == 0 ? "无" : string.Format(GroupRelevanceContent, strItem);
                    break;

                case Night_Exten_Set:
                    rltStr[0] = GetNightQueueNum(content);
                    rltStr[1] = GetNightQueueNum(content);
                    break;

                case RenrarenStatus:
                    rltStr = GetRenrarenStatus(content);
                    break;

                case Queue_CRBT_Set:
                    {
                        string[] arr = content.Split(new[] { ',' });
                        // Split always yields at least one field, so arr[0] exists. Missing flags
                        // read as 否 and a missing file as 无. The summary shows the file only with
                        // exactly four fields: q1,1,0,ring gives 设置队列q1彩铃为: ring.
                        rltStr[0] = string.Format(StrQueueCrbt, arr[0], arr.Length == 4 ? arr[3] : "无");
                        rltStr[1] = string.Format(StrQueueCrbtContent, arr[0], arr.Length < 2 ? "否" : arr[1] == "0" ? "否" : "是"
                            , arr.Length < 3 ? "否" : arr[2] == "0" ? "否" : "是", arr.Length < 4 ? "无" : arr[3]);
                    }
                    break;

                case Trans_Tone_Set:
                    rltStr[0] = String.Format(StrTransToneContent, content);
                    rltStr[1] = String.Format(StrTransToneContent, content);
                    break;

                case Hold_Tone_Set:
                    rltStr[0] = String.Format(StrHoldToneContent, content);
                    rltStr[1] = String.Format(StrHoldToneContent, content);
                    break;
            }
            return rltStr;
        }

        /// <summary>
        /// Reads set,start,end or cancel. set with both times empty gives 永久; otherwise the detail
        /// shows start 至 end. Any other content, including set with fewer than three fields, leaves
        /// both entries null.
        /// </summary>
        private static string[] GetDndPeriod(string value, string strObject)
        {
            //第一段返回操作结果
            //第二段返回操作结果的说明
            string[] rltStr = new string[2];
            string[] arr = value.Split(new[] { ',' });
            if (arr.Length >= 3 && arr[0] == Set)
            {
                if (arr[1].Length == 0 && arr[2].Length == 0)
                {
                    rltStr[1] = string.Format(ExtenDndContent, "永久");
                }
                else
                {
                    rltStr[1] = string.Format(ExtenDndContent, string.Format("{0} 至 {1}", arr[1], arr[2]));
                }
                rltStr[0] = string.Format(StrSetExtenDnd, strObject);
            }
            else if (arr[0] == Cancel)
            {
                rltStr[0] = string.Format(StrCancelExtenDnd, strObject);
                rltStr[1] = string.Format(StrCancelExtenDnd, strObject);
            }
            return rltStr;
        }

        /// <summary>
        /// Reads set,clock#clock... or cancel. Each clock has at least six '!'-separated fields;
        /// fields 0, 2, 5, 3 and 4 fill start, period, count, days and tone, and field 1 is not
        /// shown. 0700!x!5!3!t!2 gives 开始时间=0700 叫醒周期=5分钟 叫醒次数=2 叫醒天数=3天 提示音=t.
        /// </summary>
        private static string[] GetClock(string value, string strObject)
        {
            //第一段返回操作内容
            //第二段返回操作内容详细
            string[] rltStr = new string[2];
            string[] arr = value.Split(new[] { ',' });
            if (arr.Length >= 2 && arr[0] == Set)
            {
                string[] strSclocks = arr[1].Split('#');
                int iTemp = 1;
                foreach (string strSclock in strSclocks)
                {
                    var arr2 = strSclock.Split(new[] { '!' });
                    // Short clock entries are skipped without using up a number, so numbering
                    // counts only the clocks shown; if none qualify, the detail stays null.
                    if (arr2.Length < 6)
                    {
                        continue;
                    }
                    rltStr[1] += string.Format("叫醒{0}: 开始时间={1} 叫醒周期={2}分钟 叫醒次数={3} 叫醒天数={4}天 提示音={5}",
                       iTemp.ToString(CultureInfo.InvariantCulture), arr2[0], arr2[2], arr2[5], arr2[3], arr2[4]) + "\r\n";
                    iTemp++;
                }
                rltStr[0] = string.Format(StrSetExtenClock, strObject);
            }
            else if (arr[0] == Cancel)
            {
                rltStr[0] = string.Format(StrCancelExtenClock, strObject);
                rltStr[1] = string.Format(StrCancelExtenClock, strObject);
            }
            return rltStr;
        }

        /// <summary>
        /// Reads queue,kind,number. Kind "0" labels the target 分机 and any other value 队列. Fewer
        /// than three fields gives an empty string.
        /// </summary>
        private static string GetNightQueueNum(string value)
        {
            var arr = value.Split(new[] { ',' });
            if (arr.Length < 3)
            {
                return string.Empty;
            }
            return string.Format(NightServiceContent, arr[0], arr[1] == "0" ? StrExten : StrQueue, arr[2]);
        }

        /// <summary>
        /// Reads operator,extension,action and maps the action code to its label; an unknown action
        /// leaves the label empty. Fewer than three fields leaves both entries null. op1,8001,pause
        /// gives the summary 话务员op1离席.
        /// </summary>
        private static string[] GetRenrarenStatus(string content)
        {
            //第一段返回p_ListView显示的操作内容
            //第二段返回p_ListView显示操作内容详细
            var rltStr = new string[2];
            var arr = content.Split(new[] { ',' });
            if (arr.Length < 3)
            {
                return rltStr;
            }
            //操作
            string str = string.Empty;
            switch (arr[2])
            {
                case Login:
                    str = StrLogin;
                    break;

                case Logout:
                    str = StrLogout;
                    break;

                case Pause:
                    str = StrPause;
                    break;

                case Backseat:
                    str = StrBackseat;
                    break;

                case Enablenightserver:
                    str = StrEnablenightserver;
                    break;

                case Disablenightserver:
                    str = StrDisablenightserver;
                    break;
            }
            rltStr[0] = string.Format(RenrarenStatusContent, arr[0], str);
            rltStr[1] = string.Format(RenrarenStatusContentToolTip, arr[0], arr[1], str);
            return rltStr;
        }
    }
}
