/*
 * Drives a dialog that sets and queries the do-not-disturb status of phone extensions. On the
 * query tab, SearchDnd turns the chosen single, range or group target into an object code and an
 * inquiry string, then sends it through WrapBridgeService. The answer comes back through the
 * application sink's QueryExtenDndEvent and is moved onto the UI thread, where it fills a paged
 * list. When _isExport is set, that same handler writes a CSV file instead. On the setting tab,
 * SetDnd collects a target, a policy and an optional time range and sends a set request; each set
 * result then replaces the matching row in place. The dialog draws its own title bar and flashes
 * the taskbar after a custom minimize until it is activated again.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RENRAREN.Base;
using RENRAREN.Modules.Common;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using ComboBox = System.Windows.Controls.ComboBox;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace RENRAREN.Modules.BusinessManage
{
    public partial class DndDlg
    {
        private const string StrStatus = "状态";
        private const string StrValidaty = "有效期";
        /// <summary>
        /// Export file name pattern; the {0} slot receives the current time formatted as
        /// yyyyMMddHHmmss in BtnQueryExportClick.
        /// </summary>
        private const string StrExportFileName = "MDRJG{0}";
        private const string StrValidTime = "请选择合法的有效时间！";
        private const string StrExtenNoDnd = "该分机没有设置免打扰！";
        private const string StrSelectSetUpItem = "请选择要开启的项";

        /// <summary>
        /// Backing lists for the two group combo boxes. The query list also gets a leading entry
        /// before the real groups, so index 0 there means "no group filter" (object code 0 in
        /// SearchDnd), while the setting list holds only real groups.
        /// </summary>
        private readonly StringCollections _mGroups;
        private readonly StringCollections _mQueryGroups;
        /// <summary>
        /// Rows shown in LViewQueryList for the current page; QueryExtenDnd refills it and
        /// SetExtenDnd replaces single rows in it.
        /// </summary>
        private readonly PhoneDndStatusListSource _mQueryListSource;
        private readonly Pagernation _pager;
        /// <summary>
        /// Copy of the set-DND right, taken in the constructor and passed to every real row as its
        /// enable flag.
        /// </summary>
        private static bool _isEnable;

        /// <summary>
        /// The last query's object code, inquiry and status index are stored here so paging,
        /// page-size changes and export repeat exactly the same query with only the page arguments
        /// changed.
        /// </summary>
        private int _extenDndQueryObject;
        private int _extenDndQueryStatus;
        private string _extenDndQueryInquiry = string.Empty;
        /// <summary>
        /// When true, the next successful query answer is written to the CSV file instead of the
        /// list; HandleQueryExtenDndEvent clears it on both success and failure.
        /// </summary>
        private bool _isExport;
        private string _fileName = string.Empty;

        /// <summary>
        /// The sink and the two handler delegates are kept in fields so UnSink can remove the very
        /// same delegate instances that SetSink added.
        /// </summary>
        private SinkBridgeService _mSink;
        private SinkBridgeService.CommonEventHandle _mQueryExtenDndHandleEvent;
        private SinkBridgeService.CommonEventHandle _mSetExtenDndHandleEvent;

        /// <summary>
        /// Ticks every 500 ms after CloseMinIconClick and calls FlashWindow; WindowActivated and
        /// WindowClosing stop it.
        /// </summary>
        private readonly DispatcherTimer _flashTimer = new DispatcherTimer();

        /// <summary>
        /// Win32 FlashWindow, called with bInvert true so each tick toggles the window's caption
        /// and taskbar highlight.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool FlashWindow(IntPtr handle, bool bInvert);

        /// <summary>
        /// Title bar button images, loaded once by InitBitmapImages and swapped on hover and on
        /// window state changes.
        /// </summary>
        private BitmapImage _biMaxNormal;
        private BitmapImage _biMinHover;
        private BitmapImage _biMinNormal;
        private BitmapImage _biRestoreHover;
        private BitmapImage _biMaxHover;
        private BitmapImage _biRestoreNormal;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        /// <summary>
        /// Time range inputs created in code rather than XAML and placed in SPanelSetTime; SetDnd
        /// reads them as date plus hours:minutes.
        /// </summary>
        private DateControl _txbSetDateStart;
        private DateControl _txbSetDateEnd;
        private TimeBox _txbSetTimeStart;
        private TimeBox _txbSetTimeEnd;

        public DndDlg()
        {
            InitializeComponent();

            // The sink is subscribed before anything else so no query or set answer arrives
            // unhandled; WindowClosing undoes this through UnSink.
            SetSink();
            InitBitmapImages();

            // Limiting the size to the work area keeps the borderless window, once maximized, from
            // covering the taskbar.
            MaxWidth = SystemParameters.WorkArea.Width;
            MaxHeight = SystemParameters.WorkArea.Height;

            _mGroups = new StringCollections();
            _mQueryGroups = new StringCollections();
            CmbSetGroup.ItemsSource = _mGroups;
            CmbQueryGroup.ItemsSource = _mQueryGroups;

            // This leading entry has to be added before the real groups because SearchDnd and
            // CmbGroupDropDownOpened treat index 0 of the query combo as "all groups".
            _mQueryGroups.Add("全部分组");
            var list = MgrHelp.GetInstance().GetAllGroups();
            foreach (var item in list)
            {
                _mGroups.Add(item);
                _mQueryGroups.Add(item);
            }

            _mQueryListSource = new PhoneDndStatusListSource();
            LViewQueryList.ItemsSource = _mQueryListSource;

            // Builds the time range row in order: start date, start time, a separator label, end
            // date, end time.
            _txbSetDateStart = new DateControl();
            SPanelSetTime.Children.Add(_txbSetDateStart);
            _txbSetTimeStart = new TimeBox {Height = 23, Width = 45, Margin = new Thickness(5, 0, 0, 0)};
            SPanelSetTime.Children.Add(_txbSetTimeStart);
            var lb = new Label {Height = 24, Width = 22, Content = "至"};
            SPanelSetTime.Children.Add(lb);
            _txbSetDateEnd = new DateControl();
            SPanelSetTime.Children.Add(_txbSetDateEnd);
            _txbSetTimeEnd = new TimeBox {Height = 23, Width = 45, Margin = new Thickness(5, 0, 0, 0)};
            SPanelSetTime.Children.Add(_txbSetTimeEnd);

            // The default end is half a day from now; at 21:10, for example, the end date becomes
            // the next day and the end time 09:10. The start fields are left as the controls'
            // defaults.
            var dt = DateTime.Now.AddDays(0.5);
            _txbSetDateEnd.Text = dt.ToString("yyyy-MM-dd");
            _txbSetTimeEnd.Text = string.Format("{0:D2}:{1:D2}", dt.Hour, dt.Minute);

            _flashTimer.Tick += HandleFlashTimer;
            _flashTimer.Interval = TimeSpan.FromMilliseconds(500);

            // The time range starts off; ChkSetEnableDndTimeClick and BtnQueryUpdateClick turn it
            // back on.
            ChkSetEnableDndTime.IsChecked = false;
            SPanelSetTime.IsEnabled = false;

            // Clears the shared "groups changed" flag so the group lists just built are not
            // rebuilt the first time a drop-down opens.
            CommonMgr.GetInstance().SetIsGroupUpdate(false);

            // The pager is created in code and wired to three handlers, each of which re-sends the
            // stored query with different page arguments.
            _pager = new Pagernation();
            _pager.PageIndexChanging += PagerPageIndexChanging;
            _pager.CmbCountPerPage.SelectionChanged += CountPerPageComboxSelectionChanged;
            _pager.TxtBoxGotoNum.KeyDown += PagerTxtBoxGotoNumKeyDown;
            SPanelDndQueryPager.Children.Add(_pager);
            _pager.Count = 0;

            // Users without the set right can only query: the setting tab is disabled and the
            // query tab is selected.
            if (!UserRights.IsAllowSetDnd)
            {
                TabItemSetting.IsEnabled = false;
                TabItemQuery.IsSelected = true;
            }

            _isEnable = UserRights.IsAllowSetDnd;

            // Marks the dialog as shown in SubWinController; WindowClosing resets the mark.
            SubWinController.GetInstance().SetDndWinShow(true);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The setting tab defaults to single extension mode and the query tab to group mode
            // with index 0 (all groups), so the first search returns every extension.
            RbtnSetSingle.IsChecked = true;
            CmbSetBatBegin.IsEnabled = false;
            CmbSetBatEnd.IsEnabled = false;
            CmbSetGroup.IsEnabled = false;
            CmbSetGroup.SelectedIndex = 0;

            RbtnQueryGroup.IsChecked = true;
            CmbQueryBatBegin.IsEnabled = false;
            CmbQueryBatEnd.IsEnabled = false;
            CmbQueryGroup.SelectedIndex = 0;

            // One extension list serves all six extension combo boxes.
            var list = MgrHelp.GetInstance().GetAllExts();
            CmbSetSingle.ItemsSource = list;
            // If SetOneExtDnd put an extension into the combo text before loading, that entry is
            // selected; IndexOf returns -1 when it is missing, which leaves nothing selected.
            // Otherwise the first entry is selected.
            CmbSetSingle.SelectedIndex = CmbSetSingle.Text.Length == 0 ? 0 : list.IndexOf(CmbSetSingle.Text);
            CmbSetBatBegin.ItemsSource = list;
            CmbSetBatBegin.SelectedIndex = 0;
            CmbSetBatEnd.ItemsSource = list;
            CmbSetBatEnd.SelectedIndex = 0;

            CmbQuerySingle.ItemsSource = list;
            CmbQuerySingle.SelectedIndex = 0;
            CmbQueryBatBegin.ItemsSource = list;
            CmbQueryBatBegin.SelectedIndex = 0;
            CmbQueryBatEnd.ItemsSource = list;
            CmbQueryBatEnd.SelectedIndex = 0;

            // These handlers are attached only now, after the constructor has filled the time
            // fields, so those initial values don't enable the Apply button.
            _txbSetTimeStart.TextChanged += SettingTimeChanged;
            _txbSetDateStart.TextChanged += SettingTimeChanged;
            _txbSetTimeEnd.TextChanged += SettingTimeChanged;
            _txbSetDateEnd.TextChanged += SettingTimeChanged;
        }

        #region 标题栏
        private void InitBitmapImages()
        {
            // Relative pack URIs that resolve against this window's location.
            _biMaxNormal = new BitmapImage(new Uri(@"..\..\Resource\max_normal.png", UriKind.Relative));
            _biMinHover = new BitmapImage(new Uri(@"..\..\Resource\min_hover.png", UriKind.Relative));
            _biMinNormal = new BitmapImage(new Uri(@"..\..\Resource\min_normal.png", UriKind.Relative));
            _biRestoreHover = new BitmapImage(new Uri(@"..\..\Resource\restore_hover.png", UriKind.Relative));
            _biMaxHover = new BitmapImage(new Uri(@"..\..\Resource\max_hover.png", UriKind.Relative));
            _biRestoreNormal = new BitmapImage(new Uri(@"..\..\Resource\restore_normal.png", UriKind.Relative));
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }
        #endregion

        private void SetSink()
        {
            // Both events are raised by the sink object returned from App.GetSink; their handlers
            // marshal the work to this window's Dispatcher.
            _mSink = App.GetSink();
            _mQueryExtenDndHandleEvent = HandleQueryExtenDndEvent;
            _mSink.QueryExtenDndEvent += _mQueryExtenDndHandleEvent;
            _mSetExtenDndHandleEvent = HandleSetExtenDndEvent;
            _mSink.SetDndStatusEvent += _mSetExtenDndHandleEvent;
        }

        private void UnSink()
        {
            _mSink.QueryExtenDndEvent -= _mQueryExtenDndHandleEvent;
            _mSink.SetDndStatusEvent -= _mSetExtenDndHandleEvent;
        }

        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // The Apply button's enabled state acts as a "pending changes" flag: change handlers
            // set it, a successful SetDnd clears it, and BtnSetOKClick reads it.
            BtnSetApply.IsEnabled = true;
        }

        private void CmbSetGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BtnSetApply.IsEnabled = true;
        }

        #region 查询
        private void RbtnQueryBatChecked(object sender, RoutedEventArgs e)
        {
            // The three query radio buttons clear each other by hand rather than relying on a
            // radio group.
            RbtnQuerySingle.IsChecked = false;
            RbtnQueryGroup.IsChecked = false;
            CmbQueryStatus.IsEnabled = true;
            CmbQueryBatBegin.IsEnabled = true;
            CmbQueryBatEnd.IsEnabled = true;
        }

        private void RbtnQueryBatUnchecked(object sender, RoutedEventArgs e)
        {
            CmbQueryBatBegin.IsEnabled = false;
            CmbQueryBatEnd.IsEnabled = false;
            BtnSetApply.IsEnabled = false;
            CmbQueryStatus.IsEnabled = true;
        }

        private void RbtnQuerySingleChecked(object sender, RoutedEventArgs e)
        {
            RbtnQueryBat.IsChecked = false;
            RbtnQueryGroup.IsChecked = false;
            // In single mode the status combo is disabled, but SearchDnd still sends its selected
            // index.
            CmbQueryStatus.IsEnabled = false;
        }

        private void RbtnQuerySingleUnchecked(object sender, RoutedEventArgs e)
        {
            BtnSetApply.IsEnabled = false;
            CmbQueryStatus.IsEnabled = false;
        }

        private void RbtnQueryGroupChecked(object sender, RoutedEventArgs e)
        {
            RbtnQuerySingle.IsChecked = false;
            RbtnQueryBat.IsChecked = false;
            CmbQueryGroup.IsEnabled = true;
            CmbQueryStatus.IsEnabled = true;
            // Moves focus to the group combo so it can be changed straight from the keyboard.
            CmbQueryGroup.Focus();
        }

        private void RbtnQueryGroupUnchecked(object sender, RoutedEventArgs e)
        {
            // Resets the group combo to index 0, the "all groups" entry, when group mode is left.
            CmbQueryGroup.SelectedIndex = 0;
            CmbQueryGroup.IsEnabled = false;
            BtnSetApply.IsEnabled = false;
            CmbQueryStatus.IsEnabled = true;
        }

        private void BtnQuerySearchClick(object sender, RoutedEventArgs e)
        {
            // Any exception from building or sending the query, such as a null SelectedValue, is
            // logged and the dialog stays open.
            try
            {
                SearchDnd();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SearchDnd()
        {
            // A plain search cancels any pending export, so the answer fills the list.
            _isExport = false;
            var iStatusVale = CmbQueryStatus.SelectedIndex;

            // The pager is zero-based while the server's page numbers start at 1, so a new search
            // resets to index 0 and asks for page 1.
            _pager.PageIndex = 0;

            // Object codes: 1 means one extension, 2 means a "begin,end" range, 3 means a named
            // group, 0 means every extension. If no radio button is checked, the previous query's
            // object and inquiry are reused.
            if (RbtnQuerySingle.IsChecked == true && RbtnQuerySingle.IsChecked == true)
            {
                _extenDndQueryObject = 1;
                _extenDndQueryInquiry = CmbQuerySingle.SelectedValue.ToString();
            }
            else if (RbtnQueryBat.IsChecked == true && RbtnQueryBat.IsChecked == true)
            {
                _extenDndQueryObject = 2;
                // A range is sent as "begin,end" from the two range combos.
                _extenDndQueryInquiry = string.Format("{0},{1}",
                                                      CmbQueryBatBegin.SelectedValue.ToString(),
                                                      CmbQueryBatEnd.SelectedValue.ToString());
            }
            else if (RbtnQueryGroup.IsChecked == true && RbtnQueryGroup.IsChecked == true)
            {
                // An invalid group selection stops the search without sending a request.
                if (!Validator.IsGroupValid(CmbQueryGroup))
                {
                    return;
                }

                // Index 0 is the leading "all groups" entry, so it becomes object 0 with an empty
                // inquiry.
                if (0 == CmbQueryGroup.SelectedIndex)
                {
                    _extenDndQueryObject = 0;
                    _extenDndQueryInquiry = string.Empty;
                }
                else
                {
                    _extenDndQueryObject = 3;
                    _extenDndQueryInquiry = string.Empty;
                    if (CmbQueryGroup.SelectedValue != null)
                    {
                        _extenDndQueryInquiry = CmbQueryGroup.SelectedValue.ToString();
                    }
                }
            }

            _extenDndQueryStatus = iStatusVale;

            // Only the request is sent here; rows arrive later through HandleQueryExtenDndEvent.
            WrapBridgeService.BsQueryExtenDND(
                _extenDndQueryObject,
                _extenDndQueryInquiry,
                _extenDndQueryStatus,
                _pager.PageSize,
                1);
        }

        private void PagerPageIndexChanging(int pageIndex, EventArgs e)
        {
            try
            {
                // Negative indexes are ignored; otherwise the pager's current index plus one is
                // requested as the server page, so index 2 asks for page 3.
                if (pageIndex < 0)
                {
                    return;
                }

                WrapBridgeService.BsQueryExtenDND(_extenDndQueryObject,
                                 _extenDndQueryInquiry,
                                 _extenDndQueryStatus,
                                 _pager.PageSize,
                                 _pager.PageIndex + 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void PagerTxtBoxGotoNumKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers the jump; other keys pass through.
            if (e.Key != Key.Return)
            {
                return;
            }

            var str = _pager.TxtBoxGotoNum.Text;
            if (str.Length == 0)
            {
                return;
            }

            try
            {
                // Text that is not a number makes Convert.ToInt32 throw, and the exception is
                // logged. Typing 3 sets pager index 2 and requests page 3; the range is not
                // checked here.
                var iPageNo = Convert.ToInt32(str);
                _pager.PageIndex = iPageNo - 1;

                WrapBridgeService.BsQueryExtenDND(_extenDndQueryObject,
                                 _extenDndQueryInquiry,
                                 _extenDndQueryStatus,
                                 _pager.PageSize,
                                 iPageNo);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CountPerPageComboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With nothing listed there is no query to repeat, so changing the page size does
                // nothing yet.
                if (LViewQueryList.Items.Count == 0)
                {
                    return;
                }

                // A new page size invalidates the old page boundaries, so the query restarts at
                // page 1.
                _pager.PageIndex = 0;

                WrapBridgeService.BsQueryExtenDND(_extenDndQueryObject,
                                 _extenDndQueryInquiry,
                                 _extenDndQueryStatus,
                                 _pager.PageSize,
                                 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void HandleQueryExtenDndEvent(object sender, EventArgs e)
        {
            // The cast assumes the sink always raises this event with QueryListEventArgs; any
            // other type would throw here.
            var args = (QueryListEventArgs)e;

            int iTotal = 0;
            int iPageNo = 0;
            // These are default values that GetInfo overwrites through the ref parameters.
            int iPageCnt = 10;
            string strRecord = string.Empty;
            bool bSuccess = false;

            args.GetInfo(ref iTotal,
                               ref iPageNo,
                               ref iPageCnt,
                               ref strRecord,
                               ref bSuccess);
            if (!bSuccess)
            {
                // A failed export answer ends the export: the wait window closes and the failure
                // is shown, so the next page answer fills the list again.
                if (_isExport)
                {
                    _isExport = false;
                    InitWinMgr.GetInstance().CloseInitWin();
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox("导出失败！")));
                }
                return;
            }

            // An export answer is written to CSV directly on the thread that raised the event; it
            // never touches the list or the pager.
            if (_isExport)
            {
                _isExport = false;
                ParseData(strRecord);
                return;
            }

            // The four values fill QueryExtenDnd's parameters after the leading null that
            // BeginInvoke passes as its own argument.
            object[] args1 = { iTotal, iPageNo, iPageCnt, strRecord };

            var cde = new QueryExtenDndDelegate(QueryExtenDnd);
            // The Dispatcher.BeginInvoke overload used here passes the null as the delegate's
            // first argument and the array as the rest, so nouse receives null. The list is then
            // updated on the UI thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cde, null, args1);
        }

        /// <summary>
        /// Rebuilds the current page of rows from a raw record string and syncs the pager with the
        /// total count and the returned page number.
        /// </summary>
        private void QueryExtenDnd( string nouse,
                                    int iTotal,
                                    int iPageNo,
                                    int iPageCnt,
                                    string strRecord)
        {
            // The list is cleared before parsing, so a parse exception leaves it empty rather than
            // half-filled.
            _mQueryListSource.Clear();
            try
            {
                Parser.ParseExtenDnd(strRecord, out var list);
                foreach (string[] str in list)
                {
                    // Fields by position: 0 is the extension, 1 the group, 2 the status ("1" means
                    // set), 3 the start and 4 the end; rows with fewer than five fields are
                    // dropped.
                    if (str.Length >= 5)
                    {
                        // A row's action is enabled only when DND is set on it and the user holds
                        // the set right.
                        var canSetAlarm = str[2] == "1"
                                                && UserRights.IsAllowSetDnd;
                        _mQueryListSource.AddToPhoneDndStatusList(str[0],
                                                                  str[1],
                                                                  str[2],
                                                                  str[3],
                                                                  str[4],
                                                                  _isEnable,
                                                                  canSetAlarm);
                    }
                }

                // The server page number is one-based, so page 3 sets pager index 2.
                _pager.Count = iTotal;
                _pager.PageIndex = iPageNo - 1;

                // When the page is empty, a single placeholder row carries the empty-result text
                // in its fourth field, with both flags false and an empty extension.
                if (_mQueryListSource.Count == 0)
                {
                    _mQueryListSource.AddToPhoneDndStatusList(string.Empty,
                                                              string.Empty,
                                                              string.Empty,
                                                              "查询结果为空",
                                                              string.Empty,
                                                              false,
                                                              false);
                }

                // Runs after the rows and the pager are updated so the view starts at the first
                // row.
                ScrollToTop();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ParseData(string strRecords)
        {
            try
            {
                // Header row for the CSV; the trailing null column matches the trailing null in
                // each data row.
                string[] cname = { "序号", "分机号码", StrStatus, StrValidaty, null };
                Parser.ParseExtenDnd(strRecords, out var list);

                var li = new System.Collections.Generic.List<Array>();

                // The row number counts only kept rows, so if the second record is short, the
                // third record is numbered 2.
                int i = 0;
                string[] row;
                foreach (string[] strs in list)
                {
                    // Rows with fewer than five fields are skipped, as in the list.
                    if (strs.Length < 5)
                    {
                        continue;
                    }
                    row = new[]
                           {
                String.Format(CultureInfo.InvariantCulture, "{0}", i + 1),     //序号
                strs[0],     //分机号
                GetDndStatusValue(strs[2]),             //状态
                GetDndPeriod(strs[2], strs[3], strs[4]),      //有效期
                null
            };
                    li.Add(row);
                    i++;
                }

                // The wait window from BtnQueryExportClick is closed once the file is written; if
                // an exception occurs, the catch block closes it and shows a warning instead.
                Utils.ExportCsvFile(_fileName, cname, li);
                InitWinMgr.GetInstance().CloseInitWin();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                InitWinMgr.GetInstance().CloseInitWin();
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox("导出失败！")));
            }
        }

        /// <summary>
        /// Maps status "1" to the enabled text; any other value, including an empty string, maps to
        /// the not-enabled text.
        /// </summary>
        private string GetDndStatusValue(string status)
        {
            var strStatus = "未开启";
            if (status == "1")
            {
                strStatus = "已开启";
            }

            return strStatus;
        }

        /// <summary>
        /// Returns the "none" text for any status other than "1". For status "1", an end equal to
        /// either of the two sentinel timestamps yields the "permanent" text; any other end yields
        /// "start 至 end".
        /// </summary>
        private string GetDndPeriod(string status, string startTime, string endTime)
        {
            var strPeriod = "无";
            if (status == "1")
            {
                if (endTime == "0000-00-00 00:00:00" || endTime == "1970-01-01 00:00:00")
                {
                    strPeriod = "永久";
                }
                else
                {
                    strPeriod = String.Format("{0} 至 {1}", startTime, endTime);
                }
            }

            return strPeriod;
        }

        private void ScrollToTop()
        {
            // Selecting the first row makes ScrollIntoView bring it into view; the selection is
            // then cleared so no row stays highlighted.
            if (LViewQueryList.Items.Count > 0)
            {
                LViewQueryList.SelectedIndex = 0;
                LViewQueryList.ScrollIntoView(LViewQueryList.SelectedItem);
                LViewQueryList.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Copies the clicked row into the setting tab in single mode and switches to that tab. The
        /// row object is taken from the button's DataContext.
        /// </summary>
        private void BtnQueryUpdateClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var radioButton = (System.Windows.Controls.Button)sender;
                var curContext = radioButton.DataContext;
                var info = (PhoneDndStatusInfo)curContext;
                if (info == null)
                {
                    Utils.ShowWarnMessageBox(StrSelectSetUpItem);
                    return;
                }

                RbtnSetSingle.IsChecked = true;
                CmbSetSingle.SelectedItem = info.PhoneNum;
                // A start that is empty or one of the two sentinel timestamps means there is no
                // time range. Otherwise both start and end are expected as "date time", and the
                // time is cut to its first five characters, hours and minutes.
                if (info.StrStart != "1970-01-01 00:00:00" &&
                    info.StrStart != "0000-00-00 00:00:00" &&
                    info.StrStart.Length != 0)
                {
                    ChkSetEnableDndTime.IsChecked = true;
                    string[] theStart = info.StrStart.Split(' ');
                    string[] theEnd = info.StrEnd.Split(' ');
                    _txbSetDateStart.Text = theStart[0];
                    _txbSetDateEnd.Text = theEnd[0];
                    _txbSetTimeStart.Text = theStart[1].Substring(0, 5);
                    _txbSetTimeEnd.Text = theEnd[1].Substring(0, 5);
                    SPanelSetTime.IsEnabled = true;
                }
                else
                {
                    // Without a stored range, the fields get now and now plus twelve hours, and
                    // the range stays disabled.
                    ChkSetEnableDndTime.IsChecked = false;
                    var dt = DateTime.Now;
                    var dt1 = DateTime.Now.AddDays(0.5);
                    _txbSetDateStart.Text = String.Format("{0:D4}-{1:D2}-{2:D2}", dt.Year, dt.Month, dt.Day);
                    _txbSetTimeStart.Text = String.Format("{0:D2}:{1:D2}", dt.Hour, dt.Minute);
                    _txbSetDateEnd.Text = String.Format("{0:D4}-{1:D2}-{2:D2}", dt1.Year, dt1.Month, dt1.Day); ;
                    _txbSetTimeEnd.Text = String.Format("{0:D2}:{1:D2}", dt1.Hour, dt1.Minute);
                    SPanelSetTime.IsEnabled = false;
                }

                TabItemSetting.IsSelected = true;
                // The Apply button stays disabled for rows whose operation name is the view-only
                // text.
                BtnSetApply.IsEnabled = !"查看".Equals(info.SetOperationName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnCancelDndClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row's DataContext must be a PhoneDndStatusInfo. A row with an empty
                // extension, such as the empty-result placeholder, sends nothing.
                var btn = sender as Button;
                if (btn == null)
                {
                    return;
                }

                var curContext = btn.DataContext;
                var info = (PhoneDndStatusInfo)curContext;

                var strExt = info.PhoneNum;
                if (strExt.Length != 0)
                {
                    // Sends a cancel with empty times; the result comes back through
                    // HandleSetExtenDndEvent, which updates the row.
                    WrapBridgeService.BsSetExtDndStatus(strExt, (int)CsExtDndStatus.ExtDndCancel, string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnQueryExportClick(object sender, RoutedEventArgs e)
        {
            if (_mQueryListSource.Count == 0)
            {
                return;
            }

            // The dialog comes from Windows Forms. The default name is the export pattern with the
            // current time as yyyyMMddHHmmss.
            var fileDialog = new System.Windows.Forms.SaveFileDialog
                                 {
                                     DefaultExt = "csv",
                                     Filter = @"Excel文件(*.csv)|*.csv",
                                     FileName = string.Format(StrExportFileName, string.Format("{0:yyyyMMddHHmmss}", DateTime.Now))
                                 };

            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            _fileName = fileDialog.FileName.Trim();
            _isExport = true;
            try
            {
                // Export repeats the stored query as a single page whose size is the pager's total
                // count, so every row arrives in one answer, which HandleQueryExtenDndEvent sends
                // to ParseData.
                WrapBridgeService.BsQueryExtenDND(_extenDndQueryObject,
                                 _extenDndQueryInquiry,
                                 _extenDndQueryStatus,
                                 _pager.Count,
                                 1);
                // The wait window is shown after the request is sent; ParseData or the failure
                // path in HandleQueryExtenDndEvent closes it.
                InitWinMgr.GetInstance().ShowInitWin("正在导出", "正在导出，请稍候");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        #region 按键处理
        private void HandleEscapeEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                Close();
            }
        }

        private void TbCountKeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the main button of whichever tab is selected: OK on the setting tab,
            // search on the query tab.
            if (e.Key == Key.Return)
            {
                if (TabItemSetting.IsSelected)
                {
                    BtnSetOKClick(this, new RoutedEventArgs());
                }

                if (TabItemQuery.IsSelected)
                {
                    BtnQuerySearchClick(this, new RoutedEventArgs());
                }
            }
        }
        #endregion

        #region 标题栏按钮操作
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the title bar toggles between maximized and normal, like the
            // caption of a standard window.
            if (e.ClickCount == 2)
            {
                WindowSizeChange();
            }
        }

        private void ChangeMaxMinIconClick(object sender, MouseEventArgs e)
        {
            WindowSizeChange();
        }

        private void WindowSizeChange()
        {
            try
            {
                // Column widths as percentages of the width minus 85; together they total 98. At
                // an ActualWidth of 1085, the fourth column gets 1000 × 39 / 100 = 390. The header
                // must have at most six columns, because a seventh would index past this array,
                // and that exception would be logged.
                int[] wth = { 12, 13, 10, 39, 12, 12 };
                if (WindowState == WindowState.Normal)
                {
                    //左右两侧外部的空白区域
                    SPanelQueryCondition1.Margin = new Thickness(-600, 25, 0, 0);
                    SPanelQueryCondition2.Margin = new Thickness(400, -25, 0, 0);
                    SPanelSetting.Margin = new Thickness(-700, 0, 0, 0);

                    WindowStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                    WindowState = WindowState.Maximized;
                    // The list height is derived from the window's ActualHeight at the time of the
                    // call, leaving 200 pixels for the rest of the layout (210 in the normal
                    // state).
                    LViewQueryList.Height = ActualHeight - 200;

                    int i = 0;
                    foreach (var column in GViewQueryListHeader.Columns)
                    {
                        column.Width = (ActualWidth - 85) * wth[i++] / 100;
                    }
                }
                else if (WindowState == WindowState.Maximized)
                {
                    //左右两侧外部的空白区域
                    SPanelQueryCondition1.Margin = new Thickness(0, 0, 0, 5);
                    SPanelQueryCondition2.Margin = new Thickness(0);
                    SPanelSetting.Margin = new Thickness(0, 30, 0, 0);

                    WindowStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                    // When restoring, the button image is set back to the maximize picture so it
                    // matches the new state.
                    image_restore.Source = _biMaxNormal;
                    WindowState = WindowState.Normal;
                    LViewQueryList.Height = ActualHeight - 210;

                    int i = 0;
                    foreach (var column in GViewQueryListHeader.Columns)
                    {
                        column.Width = (ActualWidth - 85) * wth[i++] / 100;
                    }
                }
                else if (WindowState == WindowState.Minimized)
                {
                    // Coming from minimized, the window only returns to normal; the layout is not
                    // recalculated.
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

        private void HandleFlashTimer(object sender, EventArgs e)
        {
            try
            {
                // The handle is looked up on every tick from the window's interop helper.
                var windowHandle = new WindowInteropHelper(this).Handle;
                FlashWindow(windowHandle, true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        private void CloseMinIconClick(object sender, MouseEventArgs e)
        {
            // The flash starts as the window minimizes and keeps going until WindowActivated stops
            // it.
            _flashTimer.Start();

            if (WindowState == WindowState.Normal || WindowState == WindowState.Maximized)
            {
                // Topmost is dropped so the minimized window doesn't come back in front of other
                // windows.
                Topmost = false;
                WindowState = WindowState.Minimized;
            }
        }

        private void MaxIconMouseEnter(object sender, MouseEventArgs e)
        {
            // These two handlers swap the image_minmax picture between hover and normal.
            image_minmax.Source = _biMinHover;
        }

        private void MaxIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_minmax.Source = _biMinNormal;
        }

        private void MinIconMouseEnter(object sender, MouseEventArgs e)
        {
            // The image_restore picture depends on the state: the restore picture while maximized,
            // the maximize picture while normal.
            if (WindowState == WindowState.Maximized)
            {
                image_restore.Source = _biRestoreHover;
            }
            if (WindowState == WindowState.Normal)
            {
                image_restore.Source = _biMaxHover;
            }
        }

        private void MinIconMouseLeave(object sender, MouseEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                image_restore.Source = _biRestoreNormal;
            }
            if (WindowState == WindowState.Normal)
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
        #endregion

        private void WindowActivated(object sender, EventArgs e)
        {
            // Being activated again ends the taskbar flashing started by a minimize.
            _flashTimer.Stop();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // The timer is stopped and unhooked, the sink unsubscribed, and the show flag reset.
            // The handlers are detached so the closed window no longer receives sink events or
            // text changes.
            _flashTimer.Stop();
            _flashTimer.Tick -= HandleFlashTimer;

            UnSink();
            SubWinController.GetInstance().SetDndWinShow(false);

            _txbSetTimeStart.TextChanged -= SettingTimeChanged;
            _txbSetDateStart.TextChanged -= SettingTimeChanged;
            _txbSetTimeEnd.TextChanged -= SettingTimeChanged;
            _txbSetDateEnd.TextChanged -= SettingTimeChanged;

            // Detaches the handler that CmbGroupDropDownOpened attaches after rebuilding the
            // groups.
            CmbSetGroup.SelectionChanged -= ComboBoxSelectionChanged;
        }

        /// <summary>
        /// Prefills the setting tab for one extension and its group. Each of strStart and strEnd
        /// must be null-free; when both are non-empty, each must contain a space followed by a time
        /// of at least five characters, or the call throws to the caller.
        /// </summary>
        public void SetOneExtDnd(string strExt, string strStart, string strEnd)
        {
            if (string.IsNullOrEmpty(strExt))
            {
                return;
            }
            CmbSetSingle.Text = strExt;
            var group = MgrHelp.GetInstance().GetExtGroup(strExt);
            CmbSetGroup.Text = group;

            if (strStart.Length > 0 && strEnd.Length > 0)
            {
                var strs = strStart.Split(' ');
                var stre = strEnd.Split(' ');
                _txbSetDateStart.Text = strs[0];
                _txbSetDateEnd.Text = stre[0];
                _txbSetTimeStart.Text = strs[1].Substring(0, 5);
                _txbSetTimeEnd.Text = stre[1].Substring(0, 5);
            }
        }

        #region 通用设置
        private void CmbGroupDropDownOpened(object sender, EventArgs e)
        {
            try
            {
                // The lists are rebuilt only when the shared group-update flag is set; the flag is
                // cleared at the end, so each change triggers one rebuild.
                if (!CommonMgr.GetInstance().GetIsGroupUpdate())
                {
                    return;
                }

                // The selection handler is detached while the lists are cleared and refilled so
                // the rebuild doesn't enable Apply.
                CmbSetGroup.SelectionChanged -= ComboBoxSelectionChanged;

                var strSetGroup = CmbSetGroup.SelectedItem as string;
                var strQueryGroup = CmbQueryGroup.SelectedItem as string;
                _mGroups.Clear();
                _mQueryGroups.Clear();
                _mQueryGroups.Add("全部分组");
                var list = MgrHelp.GetInstance().GetAllGroups();
                foreach (var item in list)
                {
                    _mGroups.Add(item);
                    _mQueryGroups.Add(item);
                }

                // The previous setting group is kept if it still exists; otherwise "Default" is
                // selected.
                CmbSetGroup.SelectedItem = strSetGroup != null && _mGroups.Contains(strSetGroup)
                                            ? strSetGroup
                                            : "Default";

                if (strQueryGroup != null && _mQueryGroups.Contains(strQueryGroup))
                {
                    CmbQueryGroup.SelectedItem = strQueryGroup;
                }
                else
                {
                    // If the query group has disappeared, the selection falls back to index 0 and
                    // the list is cleared, because its rows came from the old group.
                    CmbQueryGroup.SelectedIndex = 0;
                    _mQueryListSource.Clear();
                }

                CmbSetGroup.SelectionChanged += ComboBoxSelectionChanged;

                CommonMgr.GetInstance().SetIsGroupUpdate(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void InitSettingTab()
        {
            // Builds the same time range row and default end time as the constructor, appending
            // new controls to SPanelSetTime and replacing the field references.
            _txbSetDateStart = new DateControl();
            SPanelSetTime.Children.Add(_txbSetDateStart);
            _txbSetTimeStart = new TimeBox { Height = 23, Width = 45, Margin = new Thickness(5, 0, 0, 0) };
            SPanelSetTime.Children.Add(_txbSetTimeStart);
            var lb = new Label { Height = 24, Width = 22, Content = "至" };
            SPanelSetTime.Children.Add(lb);
            _txbSetDateEnd = new DateControl();
            SPanelSetTime.Children.Add(_txbSetDateEnd);
            _txbSetTimeEnd = new TimeBox { Height = 23, Width = 45, Margin = new Thickness(5, 0, 0, 0) };
            SPanelSetTime.Children.Add(_txbSetTimeEnd);

            var dt = DateTime.Now.AddDays(0.5);
            _txbSetDateEnd.Text = dt.ToString("yyyy-MM-dd");
            _txbSetTimeEnd.Text = string.Format("{0:D2}:{1:D2}", dt.Hour, dt.Minute);

            ChkSetEnableDndTime.IsChecked = false;
            SPanelSetTime.IsEnabled = false;
        }

        #region 分机免打扰
        private void HandleSetExtenDndEvent(object sender, EventArgs e)
        {
            // The cast assumes the sink always raises this event with SetDndStatusEventArgs.
            var args = (SetDndStatusEventArgs)e;

            var strExt = string.Empty;
            var eDnd = CsExtDndStatus.ExtDndCancel;
            string strStart = string.Empty,
                strEnd = string.Empty,
                strOperator = string.Empty;
            string strErrMsg = string.Empty;
            bool bSuccess = false;

            args.GetDndStatusInfo(ref strExt, ref eDnd, ref strStart, ref strEnd, ref strOperator, ref strErrMsg, ref bSuccess);

            // The values are forwarded to the UI thread, and BeginInvoke's null fills
            // SetExtenDnd's leading nouse parameter.
            object[] args1 = { strExt, eDnd, strStart, strEnd, strOperator, strErrMsg, bSuccess };

            var cde = new SetExtDndDelegate(SetExtenDnd);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, cde, null, args1);
        }

        private void SetExtenDnd(string nouse, string strExt,
                                CsExtDndStatus eDnd,
                                string strStart,
                                string strEnd,
                                string strOperator,
                                string strErrMsg,
                                bool bSuccess)
        {
            // Failed results and an empty list are ignored; the list is refreshed only for a
            // successful change.
            if (!bSuccess || _mQueryListSource.Count == 0)
            {
                return;
            }

            var canSetAlarm = (eDnd == CsExtDndStatus.ExtDndSet)
                                && UserRights.IsAllowSetDnd;
            // The status is stored as the enum's numeric string, the same form the query rows use
            // for field 2, and the group is looked up locally.
            var info = new PhoneDndStatusInfo(strExt,
                                     MgrHelp.GetInstance().GetExtGroup(strExt),
                                     ((int)eDnd).ToString(CultureInfo.InvariantCulture),
                                     strStart,
                                     strEnd,
                                     _isEnable,
                                     canSetAlarm);
            // The row is replaced at its old position. An index of -1 means the extension is not
            // on the current page, so nothing is inserted.
            var index = _mQueryListSource.RemoveInfo(strExt);
            if (index == -1)
            {
                return;
            }

            _mQueryListSource.InsertInfo(index, info);
        }
        #endregion

        private void RbtnSetSingleChecked(object sender, RoutedEventArgs e)
        {
            // Choosing a target mode enables its inputs and marks the settings as changed.
            CmbSetSingle.IsEnabled = true;
            CmbSetSingle.Focus();
            BtnSetApply.IsEnabled = true;
        }

        private void RbtnSetSingleUnchecked(object sender, RoutedEventArgs e)
        {
            CmbSetSingle.IsEnabled = false;
        }

        private void RbtnSetBatChecked(object sender, RoutedEventArgs e)
        {
            CmbSetBatBegin.IsEnabled = true;
            CmbSetBatEnd.IsEnabled = true;
            CmbSetBatBegin.Focus();
            BtnSetApply.IsEnabled = true;
        }

        private void RbtnSetBatUnchecked(object sender, RoutedEventArgs e)
        {
            CmbSetBatBegin.IsEnabled = false;
            CmbSetBatEnd.IsEnabled = false;
        }

        private void RbtnSetGroupChecked(object sender, RoutedEventArgs e)
        {
            CmbSetGroup.IsEnabled = true;
            BtnSetApply.IsEnabled = true;
        }

        private void RbtnSetGroupUnchecked(object sender, RoutedEventArgs e)
        {
            // Leaving group mode resets the group combo to its first group.
            CmbSetGroup.SelectedIndex = 0;
            CmbSetGroup.IsEnabled = false;
        }

        private void ChkSetEnableDndTimeClick(object sender, RoutedEventArgs e)
        {
            // The time inputs are enabled only while the checkbox is checked.
            SPanelSetTime.IsEnabled = ChkSetEnableDndTime.IsChecked == true;
            BtnSetApply.IsEnabled = true;
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BtnSetApply.IsEnabled = true;
        }

        private void SettingTimeChanged(object sender, TextChangedEventArgs e)
        {
            BtnSetApply.IsEnabled = true;
        }

        private void CmbSetPolicySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the cancel policy: a time range has no meaning there, so it is cleared
            // and locked. Every other index re-enables the checkbox.
            if (CmbSetPolicy.SelectedIndex == 1)
            {
                ChkSetEnableDndTime.IsChecked = false;
                SPanelSetTime.IsEnabled = false;
                ChkSetEnableDndTime.IsEnabled = false;
            }
            else
            {
                ChkSetEnableDndTime.IsEnabled = true;
            }

            // The null check covers the case where this handler runs while the XAML is still
            // loading, before the button field is assigned.
            if (BtnSetApply != null)
            {
                BtnSetApply.IsEnabled = true;
            }
        }

        private void BtnSetCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnSetApplyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply greys itself out only when a request was actually sent, so a failed
                // validation leaves it enabled.
                if (SetDnd())
                {
                    BtnSetApply.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnSetOKClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no pending changes, OK just closes. Otherwise it closes only if the request
                // was sent, so a validation warning keeps the dialog open.
                if (BtnSetApply.IsEnabled)
                {
                    if (SetDnd())
                    {
                        Close();
                    }
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private bool SetDnd()
        {
            var st = DateTime.Now;
            // The "yyyy-MM-dd HH:mm:ss" format is fixed-width and zero-padded, so ordinal string
            // comparison below matches time order.
            var strNow = st.ToString("yyyy-MM-dd HH:mm:ss");
            var setSingle = RbtnSetSingle.IsChecked == true;
            var setBat = RbtnSetBat.IsChecked == true;
            var setGroup = RbtnSetGroup.IsChecked == true;
            string strStart = string.Empty;
            string strEnd = string.Empty;
            int idndPolicyValue;

            // Policy index 1 sends a cancel with empty times; every other index sends a set, with
            // times only when the range is enabled.
            if (CmbSetPolicy.SelectedIndex == 1)
            {
                idndPolicyValue = (int)CsExtDndStatus.ExtDndCancel;
            }
            else
            {
                if (ChkSetEnableDndTime.IsChecked == true)
                {
                    // Seconds are appended as ":00", giving the same layout as strNow.
                    strStart = _txbSetDateStart.Text + " " + _txbSetTimeStart.Text + ":00";
                    strEnd = _txbSetDateEnd.Text + " " + _txbSetTimeEnd.Text + ":00";
                    // Rejects a start after the end or an end that has already passed; a start
                    // equal to the end is accepted.
                    if (String.CompareOrdinal(strStart, strEnd) > 0 || String.CompareOrdinal(strNow, strEnd) > 0)
                    {
                        Utils.ShowWarnMessageBox(StrValidTime);
                        return false;
                    }
                }

                idndPolicyValue = (int)CsExtDndStatus.ExtDndSet;
            }

            // Single mode takes precedence, then range, then group; with no mode checked nothing
            // is sent and false is returned.
            if (setSingle)
            {
                return SetSimpleDnd(idndPolicyValue, strStart, strEnd);
            }

            if (setBat)
            {
                return SetBatDnd(idndPolicyValue, strStart, strEnd);
            }

            if (setGroup)
            {
                return SetGroupDnd(idndPolicyValue, strStart, strEnd);
            }

            return false;
        }

        private bool SetSimpleDnd(int idndPolicyValue, string strStart, string strEnd)
        {
            var strExt = CmbSetSingle.SelectedValue.ToString();
            // The local cached status is checked first so that cancelling an extension without DND
            // warns instead of sending a request.
            var eDnd = MgrHelp.GetInstance().GetExtDndStatus(strExt);
            if (idndPolicyValue == (int)CsExtDndStatus.ExtDndCancel && eDnd == CsExtDndStatus.ExtDndCancel)
            {
                Utils.ShowWarnMessageBox(StrExtenNoDnd);
                return false;
            }

            WrapBridgeService.BsSetExtDndStatus(strExt, idndPolicyValue, strStart, strEnd);
            // True only means the request was sent; the outcome arrives later through
            // HandleSetExtenDndEvent.
            return true;
        }

        private bool SetBatDnd(int idndPolicyValue, string strStart, string strEnd)
        {
            // The range goes to the same set call as a single extension, as a "begin,end" string.
            var strExten = string.Format("{0},{1}",
                                           CmbSetBatBegin.SelectedValue.ToString(),
                                           CmbSetBatEnd.SelectedValue.ToString());
            WrapBridgeService.BsSetExtDndStatus(strExten, idndPolicyValue, strStart, strEnd);
            return true;
        }

        private bool SetGroupDnd(int idndPolicyValue, string strStart, string strEnd)
        {
            // An invalid group stops the request. After this check the method returns true, but
            // sends only when a group value is selected.
            if (!Validator.IsGroupValid(CmbSetGroup))
            {
                return false;
            }

            if (CmbSetGroup.SelectedValue != null)
            {
                WrapBridgeService.BsSetGroupDnd(CmbSetGroup.SelectedValue.ToString(), idndPolicyValue, strStart, strEnd);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// The leading nouse parameter receives the null that Dispatcher.BeginInvoke passes before
        /// the argument array; the remaining parameters match the array built in
        /// HandleQueryExtenDndEvent.
        /// </summary>
        private delegate void QueryExtenDndDelegate(
            string nouse, int iTotal,
            int iPageNo,
            int iPageCnt,
            string strRecord);

        /// <summary>
        /// Same pattern as the query delegate: nouse takes BeginInvoke's null, and the rest match
        /// the array from HandleSetExtenDndEvent in order.
        /// </summary>
        private delegate void SetExtDndDelegate(
            string nouse,
            string strExt,
            CsExtDndStatus eDnd,
            string strStart,
            string strEnd,
            string strOperator,
            string strErrMsg,
            bool bSuccess);
    }
}
