/*
 * Shows call records for a date range, optionally limited to one calling number, in a paged list,
 * and exports them to a CSV file. A search saves its criteria into fields and fills the list from
 * the huadan table of switch.mdb in the application folder. It also sends a page request through
 * WrapBridgeService. Each reply arrives through the sink's QueryCallRecordEvent, and
 * HandleQueryCallRecordEvent uses the _isExport flag to send it either to QueryCallRecords, which
 * refills the list and pager, or to ParseData, which writes the CSV. Pager events re-send the
 * saved criteria with a new page number or page size, and the remaining handlers run the
 * borderless title bar, column sizing and taskbar flashing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.IO;
using System.Data.OleDb;

using RENRAREN.UserControls;
using RENRAREN.Utilities;
using RENRAREN.Modules.Common;
using SinkBridgeService = RENRAREN.SinkBridgeService;

namespace RENRAREN.Modules.LogQuery
{
    /// <summary>
    /// Interaction logic for CallRecordDlg.xaml
    /// </summary>
    public partial class CallRecordDlg : Window
    {
        /// <summary>
        /// Call type codes returned by GetCallType for the combo selection and turned back into
        /// display text by _getCallType.
        /// </summary>
        private const string CallFree = "free";
        private const string CallLocal = "local";
        private const string CallLongDistance = "longdistance";
        private const string CallInternational = "international";

        /// <summary>
        /// Display texts for call results; _getCallDisposition picks one from the numeric result
        /// code.
        /// </summary>
        private const string CallSuccess = "呼叫成功";
        private const string CallFail = "呼叫失败";
        private const string CallBusy = "用户忙";
        private const string CallNoAnswer = "无人应答";

        /// <summary>
        /// Display texts for the direction codes "0", "1" and "2" used by _getCallDirection and
        /// GetCallDirection.
        /// </summary>
        private const string StrInnerCall = "内部呼叫";
        private const string StrCallOut = "呼出";
        private const string StrCallIn = "呼入";
        private const string StrTimeExtendSpan = "选择的日期间隔不能超过30天，请重新选择日期！";

        /// <summary>
        /// Header texts; ParseData uses those for caller, callee, start, end, duration, rate and
        /// total to head the exported CSV columns.
        /// </summary>
        private const string StrCallerHeader = "主叫"; 
        private const string StrCalleeHeader = "被叫";
        private const string StrStartTimeHeader = "开始时间";
        private const string StrEndTimeHeader = "结束时间";
        private const string StrCallDirection = "呼叫方向";
        private const string StrCallResult = "呼叫结果";
        private const string StrCallPropery = "业务类型";
        private const string StrCallDur = "时长";
        private const string StrCallFei = "费率";
        private const string StrCallHe = "总费";

        /// <summary>
        /// Service type names, chosen by GetCallServiceType from the codes "0" to "15".
        /// </summary>
        private const string StrCallPropNormal = "普通通话";
        private const string StrCallPropAskTransfer = "询问转";
        private const string StrCallPropBlindTransfer = "盲转";
        private const string StrCallPropQueue = "队列";
        private const string StrCallPropConference = "会议";
        private const string StrCallPropInsert = "强插";
        private const string StrCallPropBreak = "强拆";
        private const string StrCallPropMonitor = "监听";
        private const string StrCallPropHold = "保持";
        private const string StrCallPropVoiceMsg = "语音留言";
        private const string StrCallPropThreeCall = "三方通话";
        private const string StrCallPropIvr = "IVR";
        private const string StrCallPropCallTransfer = "呼叫前转";
        private const string StrCallPropNoAnswerTransfer = "无人应答转";
        private const string StrCallPropBusyTransfer = "遇忙转";
        private const string StrCallPropPickUp = "代答";
        
        private const string StrMaxClickTimeSpan = "数据量大，两次查询间隔不能小于30秒，请稍后再试！";

        private const string StrCallFree = "内部电话";
        private const string StrCallLocal = "市话";
        private const string StrCallLongDistance = "国内长途";
        private const string StrCallInternational = "国际长途";

        /// <summary>
        /// Format for the default export file name; the export click fills {0} with a
        /// yyyyMMddHHmmss timestamp.
        /// </summary>
        private const string StrExportFileName = "{0}";

        /// <summary>
        /// BtnCallRecordSearchClick rejects a range whose start plus this many days is earlier than
        /// its end.
        /// </summary>
        private const int MaxTimeSpan = 30;          //最大查询时间范围
        private const int MaxClickTimeSpan = 30;     //限定两次查询时间间隔
        private const int MaxExportCount = 60000;    //最大导出条数
        /// <summary>
        /// Kept in a field so WindowClosing can remove exactly the delegate that SetSink added.
        /// </summary>
        private SinkBridgeService.CommonEventHandle _mQueryHandleEvent;                //查询话单事件
        /// <summary>
        /// Backs the list view; QueryCallRecords clears and refills it.
        /// </summary>
        private readonly CallRecordListSource _mCallRecordListSource;                  //话单数据源
        private readonly SinkBridgeService _mSink;                                 //后台桥

        private readonly Pagernation _pager;           // 通用分页前台控件
        /// <summary>
        /// Set by the export click and cleared by the search click, a cancelled save dialog or the
        /// reply handler; while it is true, the next bridge reply goes to ParseData instead of the
        /// list.
        /// </summary>
        private bool _isExport;     // 导出话单当前进行的操作标志
        /// <summary>
        /// Both date controls are read as yyyy-MM-dd text, which the search and export code split
        /// on '-' or parse.
        /// </summary>
        private readonly DateControl _startTimeTextBox;         //日期控件(起始时间)
        private readonly DateControl _endTimeTextBox;           //日期控件(截止时间)

        #region 成员变量
        private BitmapImage _biMaxNormal;                          //按钮图片资源
        private BitmapImage _biMinHover;
        private BitmapImage _biMinNormal;
        private BitmapImage _biRestoreHover;
        private BitmapImage _biMaxHover;
        private BitmapImage _biRestoreNormal;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;
        /// <summary>
        /// Criteria saved at search time; the pager handlers and the export request reuse them, so
        /// paging keeps the last searched filter even if the inputs were edited afterwards.
        /// </summary>
        private string _searchStartTime = string.Empty;            //用于简单查询的起始时间
        private string _searchEndTime = string.Empty;              //用于简单查询的截止时间
        private string _searchPhoneNum = string.Empty;             //用于简单查询的话机号码
        private string _searchCallType = string.Empty;             //用于简单查询的话机类型
        private string _searchCallDirection = string.Empty;        //用于简单查询的话机方向
        private string _searchCallResult = string.Empty;           //用于简单查询的呼叫结果
        /// <summary>
        /// FlashWindow with bInvert true toggles the window's caption and taskbar button once per
        /// call; HandleFlashTimer calls it on every tick.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]   //引用user32.dll动态库，实现窗体闪烁效果
        private static extern bool FlashWindow(IntPtr handle, bool bInvert);
        private DateTime _prevTime;                                //前一次查询时间
        /// <summary>
        /// CSV path chosen in the save dialog and written by ParseData.
        /// </summary>
        private string _fileName = string.Empty;

        /// <summary>
        /// Start date, end date and extension copied at the export click; ParseData builds its
        /// query from these rather than from the current control values.
        /// </summary>
        string qi = string.Empty;
        string zhi = string.Empty;
        string fj = string.Empty;


        /// <summary>
        /// Started when the window is minimized from its own button and stopped on activation or
        /// closing, so the taskbar entry keeps flashing until the user returns.
        /// </summary>
        private readonly DispatcherTimer _flashTimer = new DispatcherTimer();       //实现闪烁的Timer
        private bool _isFirstClick = true;

        #endregion

        #region 实现过程

        /// <summary>
        /// 构造函数
        /// </summary>
        public CallRecordDlg()
        {
            InitializeComponent();
            _mSink = App.GetSink();
            // Subscribes before any search can be sent, so no reply arrives before a handler is
            // attached.
            SetSink();
            InitBitmapImages();
            _mCallRecordListSource = new CallRecordListSource();
            // The collection is bound once; later refills change only its contents.
            LViewCallRecordList.ItemsSource = _mCallRecordListSource;

            //为listView设置分页控件，其中设置每面最大显示数量，各属性事件
            _pager = new Pagernation();
            _pager.PageIndexChanging += PagerPageIndexChanging;
            _pager.CmbCountPerPage.SelectionChanged += CountPerPageComboxSelectionChanged;
            _pager.TxtBoxGotoNum.KeyDown += PagerTxtBoxGotoNumKeyDown;
            SPanelPager.Children.Add(_pager);
            // The pager shows zero items until the first reply sets Count to the total.
            _pager.Count = 0;

            //设置窗体最大大小
            MaxWidth = SystemParameters.WorkArea.Width;
            // Capping the size at the work area keeps the borderless window from covering the
            // taskbar when it is maximized.
            MaxHeight = SystemParameters.WorkArea.Height;

            //设置开始时间，结束时间日期控件
            _startTimeTextBox = new DateControl();
            SPanelTime.Children.Add(_startTimeTextBox);
            var lblTo = new Label{ Height = 24, Width = 22, Content = "至", Margin = new Thickness(26, 0, 26, 0)};
            SPanelTime.Children.Add(lblTo);
            _endTimeTextBox = new DateControl();
            // End date defaults to tomorrow, in the yyyy-MM-dd form the search code splits on '-'.
            _endTimeTextBox.Text = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            SPanelTime.Children.Add(_endTimeTextBox);


            //为时钟设定属性：闪烁与停止闪烁
            _flashTimer.Tick += HandleFlashTimer;
            _flashTimer.Interval = TimeSpan.FromMilliseconds(500);

            // Registers the window as shown; WindowClosing reports it hidden again.
            SubWinController.GetInstance().SetCallRecordWinShow(true);
        }

        /// <summary>
        /// 加载各个按钮图片
        /// </summary>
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

        /// <summary>
        /// Fills the extension box and runs the search just as the button would, so the results are
        /// limited to that calling number.
        /// </summary>
        public void SetExtenNum(string phoneNum)
        {
            TxbSingleExten.Text = phoneNum;
            BtnCallRecordSearchClick(null, null);
        }
        
        /// <summary>
        /// 设置订阅
        /// </summary>
        private void SetSink()
        {
            // Kept in _mQueryHandleEvent so the same delegate can be unsubscribed later.
            _mQueryHandleEvent = HandleQueryCallRecordEvent;
            _mSink.QueryCallRecordEvent += _mQueryHandleEvent;
        }

        /// <summary>
        /// 查询话单事件函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleQueryCallRecordEvent(object sender, EventArgs e)
        {
            // The cast requires the sink to raise this event with QueryListEventArgs; any other
            // args throw InvalidCastException here.
            QueryListEventArgs ge = (QueryListEventArgs)e;
            int iTotal = 0, iPageNo = 0, iPageCnt = 10;
            String strRecord = string.Empty;
            bool infoValid = false;
            // GetInfo fills the total record count, the 1-based page number, the page size, the
            // raw record text and a validity flag.
            ge.GetInfo(ref iTotal, ref iPageNo, ref iPageCnt, ref strRecord, ref infoValid);
            // Invalid replies are dropped, and the search button is made usable again.
            if (!infoValid)
            {
                // BeginInvoke queues the change on the window's dispatcher, since the reply can
                // come in on a thread other than the UI thread.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => BtnCallRecordSearch.IsEnabled = true));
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
            //若为导出话单，则
            if (_isExport)
            {
                // Cleared before parsing, so a later page reply goes to the list even if the
                // export throws.
                _isExport = false;
                ParseData(strRecord);
                return;
            }

            //若为查询话单
            object[] paramArray = new object[] { iTotal, iPageNo, iPageCnt, strRecord };
            QueryCallRecordDelegate queryListViewDelegate = QueryCallRecords;
            // BeginInvoke passes null as the first (nouse) argument and then the array, so
            // QueryCallRecords runs later on the UI thread with total, page number, page size and
            // record text in that order.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, queryListViewDelegate, null, paramArray);

        }

        /// <summary>
        /// 将话单信息填入listView
        /// </summary>
        /// <param name="nouse"></param>
        /// <param name="iTotal">数据总量</param>
        /// <param name="iPageNo"></param>
        /// <param name="iPageCnt"></param>
        /// <param name="strRecord">话单信息</param>
        private delegate void QueryCallRecordDelegate(string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord);//控件更新委托方法

        /// <summary>
        /// Rebuilds the list from the local database, not from strRecord; strRecord is parsed only
        /// to test whether it held any records. Rows come from huadan, filtered by the date
        /// controls and, when the extension box is not blank, by calling number, newest end time
        /// first. A sum row and, for an empty parse, a TOP row are then appended, and the pager is
        /// set from iTotal and iPageNo. Any exception is logged, and the rows added so far stay.
        /// </summary>
        private void QueryCallRecords(string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord)
        {
            _mCallRecordListSource.Clear();
            string path = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // Opens switch.mdb in the application base folder through the Jet 4.0 OLE DB provider.
            string connectStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + "switch.mdb";
            try
            {
                Parser.ParseCallRecord(strRecord, out List<Array> mRecord);
                int i = 0;
                OleDbConnection conn = new OleDbConnection(connectStr);
                conn.Open();
                OleDbCommand cmd = conn.CreateCommand();
                string sttime = _startTimeTextBox.Text.Trim();
                string endtime = _endTimeTextBox.Text.Trim();
                // OLE DB binds ? placeholders by position, not by name, so the calling parameter
                // must be added before the two date parameters, as it is here.
                if (TxbSingleExten.Text.Trim() != "")
                {
                    string where1 = TxbSingleExten.Text.Trim();
                    cmd.CommandText = "select * from huadan where calling=? and starttime between ? and ? order by endtime desc";
                    cmd.Parameters.AddWithValue("@calling", where1);
                }
                else
                {
                    cmd.CommandText = "select * from huadan where starttime between ? and ? order by endtime desc";
                }
                cmd.Parameters.Add("@starttime", OleDbType.Date).Value = DateTime.Parse(sttime);
                // The end date plus one day minus one second gives 23:59:59 on the end date, so
                // calls started at any time that day are included; the start date parses to
                // midnight.
                cmd.Parameters.Add("@endtime", OleDbType.Date).Value = DateTime.Parse(endtime).AddDays(1).AddSeconds(-1);

                OleDbDataReader dr = cmd.ExecuteReader();
                double allmoney = 0.0;
                while (dr.Read())
                {
                    string usetime = dr["usetime"].ToString();
                    // usetime is a count of seconds split into hour, second and miao: 3725 gives
                    // 1, 2 and 5, shown as 01:02:05. Hours are not capped, so 100 hours or more
                    // shows three digits.
                    int hour = Convert.ToInt32(usetime) / 3600;
                    int second = Convert.ToInt32(usetime) % 3600 / 60;
                    int miao = Convert.ToInt32(usetime) % 3600 % 60;
                    string easytime = (hour >= 10 ? hour + "" : "0" + hour) + ":"
                              + (second >= 10 ? second + "" : "0" + second) + ":"
                              + (miao >= 10 ? miao + "" : "0" + miao);

                    // Index i starts at 0, so the first row is numbered 0.
                    _mCallRecordListSource.AddToCallRecordList(i.ToString(),
                                            dr["calling"].ToString(),
                                            dr["calledno"].ToString(),
                                            dr["starttime"].ToString(),
                                            dr["endtime"].ToString(),
                                            dr["totalfee"].ToString() + "元",
                                            dr["price"].ToString() + "元",
                                            easytime,
                                            dr["calling"].ToString(),
                                            dr["addr"].ToString()
                                            );
                    // totalfee must convert to a number; a null or non-numeric value throws and
                    // ends the refill in the catch block.
                    allmoney += Convert.ToDouble(dr["totalfee"].ToString());
                    i++;
                }
                dr.Close();
                conn.Close();
                // A final row carries 合计 and the sum of totalfee; its index equals the number of
                // data rows, so with 5 rows numbered 0 to 4 the sum row is numbered 5.
                _mCallRecordListSource.AddToCallRecordList(i.ToString(),
                                            "",
                                            "",
                                            "",
                                            "合计",
                                            allmoney.ToString() + "元",
                                            "",
                                            "",
                                            "", "");


                //如果查询无零时则提示
                if (mRecord.Count == 0)
                {
                    // An empty parsed reply adds one more row marked TOP after the sum row,
                    // however many database rows were found.
                    _mCallRecordListSource.AddToCallRecordList(string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            "TOP",
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty, "");
                }

                // The pager index is 0-based while the reply's page number is 1-based, so page 3
                // sets PageIndex 2.
                _pager.Count = iTotal;
                _pager.PageIndex = iPageNo - 1;
                if (LViewCallRecordList.Items.Count > 0)
                {
                    // Selecting the first row, scrolling to it and then clearing the selection
                    // returns the view to the top without leaving a row highlighted.
                    LViewCallRecordList.SelectedIndex = 0;
                    LViewCallRecordList.ScrollIntoView(LViewCallRecordList.SelectedItem);
                    LViewCallRecordList.SelectedIndex = -1;
                }
            }
            catch (Exception exp)
            {
                Logger.Error(exp);
            }
            // Runs after success and after a logged exception alike, so a failed refill never
            // leaves the search button disabled.
            BtnCallRecordSearch.IsEnabled = true;
        }


        /// <summary>
        /// 获取Cdr表名后缀
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private string GetCdrTableNameSuffix(int i)
        {
            // Pads single digits with a zero: 7 gives "07" and 12 gives "12".
            if (i >= 10)
            {
                return i.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return "0" + i;
        }

        /// <summary>
        /// 获取字符描述-->对应"呼叫结果"
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string _getCallDisposition(string value)
        {
            // Unknown codes are treated like "0" and "1" and shown as failed calls.
            switch (value)
            {
                case "0":
                case "1":
                    return CallFail;
                case "2":
                    return CallBusy;
                case "4":
                    return CallNoAnswer;
                case "8":
                    return CallSuccess;
                default:
                    return CallFail;
            }
        }

        /// <summary>
        /// 获取字符描述-->对应"呼叫方向"
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string _getCallDirection(string value)
        {
            // Unmatched codes fall to 未知 rather than to a direction.
            switch (value)
            {
                case "0":
                    return StrInnerCall;
                case "1":
                    return StrCallOut;
                case "2":
                    return StrCallIn;
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// 获取字符描述-->对应"呼叫类型"
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string _getCallType(string value)
        {
            // Any unknown type, including an empty string, shows as an internal call.
            switch (value)
            {
                case CallFree:
                    return StrCallFree;
                case CallLocal:
                    return StrCallLocal;
                case CallLongDistance:
                    return StrCallLongDistance;
                case CallInternational:
                    return StrCallInternational;
                default:
                    return StrCallFree;
            }
        }

        /// <summary>
        /// 获取字符描述-->对应"业务类型"
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetCallServiceType(string value)
        {
            // Matching is exact string equality, so anything outside "0" to "15", including padded
            // forms such as "01", shows 未知.
            switch (value)
            {
                case "0":
                    return StrCallPropNormal;
                case "1":
                    return StrCallPropAskTransfer;
                case "2":
                    return StrCallPropBlindTransfer;
                case "3":
                    return StrCallPropQueue;
                case "4":
                    return StrCallPropConference;
                case "5":
                    return StrCallPropInsert;
                case "6":
                    return StrCallPropBreak;
                case "7":
                    return StrCallPropMonitor;
                case "8":
                    return StrCallPropHold;
                case "9":
                    return StrCallPropVoiceMsg;
                case "10":
                    return StrCallPropThreeCall;
                case "11":
                    return StrCallPropIvr;
                case "12":
                    return StrCallPropCallTransfer;
                case "13":
                    return StrCallPropNoAnswerTransfer;
                case "14":
                    return StrCallPropBusyTransfer;
                case "15":
                    return StrCallPropPickUp;
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// 获取用于传递到简单查询的话机类型
        /// </summary>
        /// <returns></returns>
        private string GetCallType()
        {
            // Index 0 means all types and yields an empty string; indexes 1 to 4 map to the codes
            // _getCallType understands.
            switch (CmbCallType.SelectedIndex)
            {
                case 0://全部
                    return string.Empty;
                case 1:
                    return CallFree;
                case 2:
                    return CallLocal;
                case 3:
                    return CallLongDistance;
                case 4:
                    return CallInternational;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取用于传递到简单查询的话机方向
        /// </summary>
        /// <returns></returns>
        private string GetCallDirection()
        {
            // Combo indexes 1 to 3 map to direction codes one lower; index 2, for example, sends
            // "1", which _getCallDirection shows as 呼出.
            switch (CmbCallDirection.SelectedIndex)
            {
                case 0://全部
                    return string.Empty;
                case 1:
                    return "0";
                case 2:
                    return "1";
                case 3:
                    return "2";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取用于传递到简单查询的呼叫结果
        /// </summary>
        /// <returns></returns>
        private string GetCallResult()
        {
            // Only two result filters exist: index 1 sends "1", shown as failure, and index 2
            // sends "8", shown as success.
            switch (CmbCallResult.SelectedIndex)
            {
                case 0://全部
                    return string.Empty;
                case 1:
                    return "1";
                case 2:
                    return "8";
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region 事件函数

        /// <summary>
        /// 载入窗体时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Columns are sized once the window has an ActualWidth, which is still zero at
                // construction.
                ListViewAdjust();
                CallRecordPanel.Margin = new Thickness(10, 95, 0, 40);
            }
            catch (Exception exp)
            {
                Logger.Error(exp);
            }
        }



        #region 标题头部事件
        /// <summary>
        /// 通过双击标题的上方横条，实现最大化最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeMaxMinIconClick(object sender, MouseButtonEventArgs e)
        {
            WindowSizeChange();
        }

        /// <summary>
        /// 鼠标放上最大化按钮是设置按钮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinIconMouseEnter(object sender, MouseEventArgs e)
        {
            // Sets image_restore's hover image by state: restore when maximized and maximize when
            // normal; a minimized window changes nothing.
            if (WindowState == WindowState.Maximized)
            {
                this.image_restore.Source = _biRestoreHover;
            }
            if (WindowState == WindowState.Normal)
            {
                this.image_restore.Source = _biMaxHover;
            }
        }

        /// <summary>
        /// 鼠标离开最大化按钮是设置按钮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinIconMouseLeave(object sender, MouseEventArgs e)
        {
            // Puts back the plain image that matches the current state, mirroring
            // MinIconMouseEnter.
            if (WindowState == WindowState.Maximized)
            {
                this.image_restore.Source = _biRestoreNormal;
            }
            if (WindowState == WindowState.Normal)
            {
                this.image_restore.Source = _biMaxNormal;
            }
        }

        /// <summary>
        /// 实现关闭按钮的最小化功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseMinIconClick(object sender, MouseButtonEventArgs e)
        {
            // The timer starts first; once the window is minimized, its taskbar entry flashes
            // until WindowActivated stops the timer.
            _flashTimer.Start();
            if (WindowState == WindowState.Normal || WindowState == WindowState.Maximized)
            {
                Topmost = false;
                WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// 鼠标放上最小化按钮是设置按钮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaxIconMouseEnter(object sender, MouseEventArgs e)
        {
            this.image_minmax.Source = _biMinHover;
        }

        /// <summary>
        /// 鼠标离开最小化按钮是设置按钮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaxIconMouseLeave(object sender, MouseEventArgs e)
        {
            this.image_minmax.Source = _biMinNormal;
        }

        /// <summary>
        /// 标题头部双击响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click toggles the size; a single press is left to TitleBarMouseMove
            // for dragging.
            if (e.ClickCount == 2)
            {
                WindowSizeChange();
            }
        }

        /// <summary>
        /// 窗口头部双击后响应事件，实现比例变化，包括上部搜索栏内部搜索条的及各控件位置变化，下部分页控件
        /// </summary>
        private void WindowSizeChange()
        {
            // Toggles between normal and maximized, moving the three search panels, the two
            // buttons and the list to fixed margins for each size and resizing the columns. From
            // minimized it only restores to normal, without redoing the layout.
            if (WindowState == WindowState.Normal)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Maximized;
                SPanelSearchCondition1.Margin = new Thickness(15, 34, 0, 0);
                SPanelSearchCondition2.Margin = new Thickness(800, 34, 0, 0);
                SPanelSearchCondition3.Margin = new Thickness(600, 34, 0, 0);
                ListViewAdjust();
                CallRecordPanel.Margin = new Thickness(10, 95, 0, 40);
                BtnCallRecordSearch.Margin = new Thickness(0, 60, 100, 0);
                BtnCallRecordExport.Margin = new Thickness(0, 60, 20, 0);
            }
            else if (WindowState == WindowState.Maximized)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                // Resets the button to the plain maximize image, since the window is leaving the
                // maximized state.
                image_restore.Source = _biMaxNormal;
                WindowState = WindowState.Normal;
                SPanelSearchCondition1.Margin = new Thickness(12, 3, 0, 0);
                SPanelSearchCondition2.Margin = new Thickness(188, 34, 0, 0);
                SPanelSearchCondition3.Margin = new Thickness(12, 34, 0, 0);
                ListViewAdjust();
                CallRecordPanel.Margin = new Thickness(10, 95, 0, 40);
                BtnCallRecordSearch.Margin = new Thickness(0, 65, 80, 0);
                BtnCallRecordExport.Margin = new Thickness(0, 65, 10, 0);
            }
            else if (WindowState == WindowState.Minimized)
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Normal;
			}		  
        }
		
		/// <summary>
        /// 表格界面调整大小关系
        /// </summary>
        private void ListViewAdjust()
        {
            // Percentages for nine columns, summing to 98; the header must have at most nine
            // columns, because width[i] is read once per column.
            int[] width = new int[9]{5, 9, 9, 17, 17, 10, 10, 10, 11};
            double totalWidth = 0;
            int i = 0;
            foreach (GridViewColumn objGridViewColumn in GViewCallRecordHeader.Columns)
            {
                // For example, an ActualWidth of 1045 gives a base of 1000, columns of 50, 90, 90,
                // 170, 170, 100, 100, 100 and 110, and a list width of 980 + 22 = 1002.
                objGridViewColumn.Width = (ActualWidth - 45) * width[i] / 100;
                totalWidth += objGridViewColumn.Width;
                i++;
            }
            LViewCallRecordList.Width = totalWidth + 22;
        }

        /// <summary>
        /// 关闭窗口时发生的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Undoes every subscription made in the constructor and SetSink and reports the window
            // hidden, so the sink, timer and pager no longer call into the closed window.
            _flashTimer.Stop();
            _mSink.QueryCallRecordEvent -= _mQueryHandleEvent;
            _flashTimer.Tick -= HandleFlashTimer;
            SubWinController.GetInstance().SetCallRecordWinShow(false);
            _pager.PageIndexChanging -= PagerPageIndexChanging;
            _pager.CmbCountPerPage.SelectionChanged -= CountPerPageComboxSelectionChanged;
            _pager.TxtBoxGotoNum.KeyDown -= PagerTxtBoxGotoNumKeyDown;
        }

        /// <summary>
        /// 窗口活动时发生的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowActivated(object sender, EventArgs e)
        {
            // Any activation ends the flashing started by CloseMinIconClick.
            _flashTimer.Stop();
        }

        /// <summary>
        /// 响应Esc按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Clears the controller's reference before closing; the close icon does the same.
                SubWinController.GetInstance().SetCallRecordWinObject(null);
                Close();
            }
        }

        #endregion

        #region 标题中部事件

        /// <summary>
        /// 实现标题部分可拖动窗口的功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is down, because it throws
                // otherwise.
                DragMove();
            }
        }

        /// <summary>
        /// 单击窗口关闭按钮触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            SubWinController.GetInstance().SetCallRecordWinObject(null);
            Close();
        }

        /// <summary>
        /// 鼠标进入关闭窗口icon触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        /// <summary>
        /// 鼠标离开关闭窗口icon触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        /// <summary>
        /// 实现窗体闪烁效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleFlashTimer(object sender, EventArgs e)
        {
            try
            {
                // The handle is fetched on each tick; each FlashWindow call inverts the caption
                // once, so at 500 ms the window blinks about once a second.
                IntPtr windowHandle = new WindowInteropHelper(this).Handle;
                FlashWindow(windowHandle, true);
            }
            catch (Exception exp)
            {
                Logger.Error(exp);
            }
        }
        #endregion

        #region 搜索部分事件

        /// <summary>
        /// 查询话单面发送事件函数，跳转到指定页面
        /// </summary>
        /// <param name="pageIndex">显示当前指定页面的记录</param>
        /// <param name="e"></param>
        private void PagerPageIndexChanging(int pageIndex, EventArgs e)
        {
            // Negative indexes are ignored. The request uses _pager.PageIndex + 1 as the 1-based
            // page number, not the argument; the argument serves only this check.
            if (pageIndex < 0)
            {
                return;
            }

            try
            {
                // Call type is sent empty; result, direction and number come from the last
                // search's saved criteria.
                WrapBridgeService.BsQueryCallList(_searchStartTime,   //起始时间
                                                _searchEndTime,   //截至时间
                                string.Empty, _searchCallResult, _searchCallDirection,  //话机类型，呼叫结果，呼叫方向
                                0, _searchPhoneNum,            //话机号码
                                0, string.Empty,                //为话机操作人、内部账户，默认值
                                _pager.PageSize,       //每面最大显示记录值
                                _pager.PageIndex + 1);     //跳转页面值
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 点击回车键实现跳转到指定Exten的页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PagerTxtBoxGotoNumKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter jumps to a page; blank text is ignored, and non-numeric text throws in
            // Convert.ToInt32 and is logged.
            if (e.Key != Key.Return)
            {
                return;
            }

            string strPageIndex = _pager.TxtBoxGotoNum.Text;
            if (strPageIndex.Length == 0)
            {
                return;
            }

            try
            {
                int pageIndex = Convert.ToInt32(strPageIndex);
                // The box holds a 1-based page number, so typing 3 sets PageIndex 2 and requests
                // page 3.
                _pager.PageIndex = pageIndex - 1;

                WrapBridgeService.BsQueryCallList(_searchStartTime,   //起始时间
                                                _searchEndTime,   //截至时间
                                string.Empty, _searchCallResult, _searchCallDirection,  //话机类型，呼叫结果，呼叫方向
                                0, _searchPhoneNum,            //话机号码
                                0, string.Empty,                //为话机操作人、内部账户，默认值
                                _pager.PageSize,       //每面最大显示记录值
                                pageIndex);     //跳转页面值
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 查询话单特定每页显示记录值事件函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CountPerPageComboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // No request is sent while nothing has been listed yet.
            if (LViewCallRecordList.Items.Count == 0)
            {
                return;
            }

            try
            {
                // A new page size restarts at the first page, since the old page number may not
                // exist at the new size.
                _pager.PageIndex = 0;
                WrapBridgeService.BsQueryCallList(_searchStartTime,   //起始时间
                                                _searchEndTime,   //截至时间
                                string.Empty, _searchCallResult, _searchCallDirection,  //话机类型，呼叫结果，呼叫方向
                                0, _searchPhoneNum,            //话机号码
                                0, string.Empty,               //为话机操作人、内部账户，默认值
                                _pager.PageSize,    //每面最大显示记录值
                                1);      //第一页
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 点击搜索并显示查询结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCallRecordSearchClick(object sender, RoutedEventArgs e)
        {
            // Checks the range, saves the criteria, fills the list at once from the local database
            // and then requests page 1 from the bridge, whose reply refills the list again.
            try
            {
                _isExport = false;
                string startTime = _startTimeTextBox.Text.Trim();
                string endTime = _endTimeTextBox.Text.Trim();
                // Ordinal comparison works as a date check because both texts are zero-padded
                // yyyy-MM-dd, which sorts chronologically character by character.
                if (string.CompareOrdinal(startTime, endTime) > 0)
                {
                    Utils.ShowWarnMessageBox("日期选择的不合理！");
                    _startTimeTextBox.Focus();
                    return;
                }
                string[] starttime = startTime.Split('-');
                // Each text must split into three numeric parts; an empty or malformed date throws
                // here and is logged before the button is disabled.
                int syear = Convert.ToInt32(starttime[0]);
                int smonth = Convert.ToInt32(starttime[1]);
                int sday = Convert.ToInt32(starttime[2]);
                DateTime sectime = new DateTime(syear, smonth, sday);
                string[] endtimes = endTime.Split('-');
                int eyear = Convert.ToInt32(endtimes[0]);
                int emonth = Convert.ToInt32(endtimes[1]);
                int eday = Convert.ToInt32(endtimes[2]);
                DateTime enttime = new DateTime(eyear, emonth, eday);
                // A span of exactly 30 days passes; a span of 31 days makes start plus 30 earlier
                // than end and is rejected.
                if (sectime.AddDays(MaxTimeSpan) < enttime)
                {
                    Utils.ShowWarnMessageBox(StrTimeExtendSpan);
                    _startTimeTextBox.Focus();
                    return;
                }
                // Disabled until a reply arrives; the invalid-reply path and QueryCallRecords both
                // enable it again.
                BtnCallRecordSearch.IsEnabled = false;
                // Widens the dates to whole days for the bridge: the start gets 00:00:00 and the
                // end 23:59:59.
                startTime = startTime.Length == 0 ? string.Empty : startTime + " 00:00:00";
                endTime = endTime.Length == 0 ? string.Empty : endTime + " 23:59:59";
                _searchStartTime = startTime;
                _searchEndTime = endTime;
                _searchPhoneNum = TxbSingleExten.Text.Trim();
                _searchCallType = GetCallType();
                _searchCallDirection = GetCallDirection();
                _searchCallResult = GetCallResult();
                _mCallRecordListSource.Clear();       //清除之前的记录
                _pager.PageIndex = 0;

                string iInfoState = "1";
                int iTotal = 1;
                int iPageNo = 1;
                int iPageCnt = 1;
                string strRecord = "1,2,3,4,5,6,3,4,5,6&1,2,3,4,5,6,3,4,5,6";
                // Fills the list right away from the database, using the fixed values shown, which
                // set the pager to one record on page 1 until a bridge reply replaces them;
                // QueryCallRecords also re-enables the search button at this point.
                QueryCallRecords(iInfoState, iTotal, iPageNo, iPageCnt, strRecord);
                // Requests page 1 with the current page size; with _isExport false, the reply
                // reaches HandleQueryCallRecordEvent and refills the list.
                WrapBridgeService.BsQueryCallList(startTime,   //起始时间
                                                endTime,   //截至时间
                                                string.Empty, _searchCallResult, _searchCallDirection,  //话机类型，呼叫结果，呼叫方向
                                                0, _searchPhoneNum,            //话机号码
                                                0, string.Empty,               //为话机操作人、内部账户，默认值
                                                _pager.PageSize,    //每面最大显示记录值
                                                1);      //第一页
            }
            catch (Exception exp)
            {
                Logger.Error(exp);
            }
        }

        /// <summary>
        /// 点击导出按钮实现导出功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCallRecordExportClick(object sender, RoutedEventArgs e)
        {
            // There is nothing to export from an empty list, or from one whose only row reads
            // 查询结果为空 as its start time.
            if (LViewCallRecordList.Items.Count == 0)
            {
                return;
            }

            //当查询话单记录结果为空时，退出
            if (LViewCallRecordList.Items.Count == 1)
            {
                var lastCallRecordInfo = (CallRecordInfo) LViewCallRecordList.Items[0];
                if (lastCallRecordInfo.StartTime == "查询结果为空")
                {
                    return;
                }
            }
            // Set before the dialog opens so the next reply is routed to ParseData; cancelling
            // clears it again.
            _isExport = true;
            // The default name is a 14-digit yyyyMMddHHmmss timestamp followed by 话单.
            string initialFileName = string.Format(StrExportFileName, string.Format("{0:yyyyMMddHHmmss}", DateTime.Now)) + "话单";
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog()
            {
                DefaultExt = "csv",
                Filter = "Excel文件(*.csv)|*.csv",
                FileName = initialFileName
            };
            if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                _isExport = false;
                BtnCallRecordExport.IsEnabled = true;
                return;
            }
            _fileName = sfd.FileName.Trim();

            // Copies the date and extension inputs for ParseData, which builds its own database
            // query from them.
            qi = _startTimeTextBox.Text.Trim();
            zhi = _endTimeTextBox.Text.Trim();
            fj = TxbSingleExten.Text.Trim();
            try
            {

                // Asking for one page whose size is the total record count (_pager.Count) gets
                // every record of the last search in a single reply.
                WrapBridgeService.BsQueryCallList(_searchStartTime,                     //起始时间
                                    _searchEndTime,                         //截至时间
                                    string.Empty, _searchCallResult, _searchCallDirection,     //话机类型，呼叫结果，呼叫方向
                                    0, _searchPhoneNum,                  //话机号码
                                    0, string.Empty,                     //为话机操作人、内部账户，默认值
                                    _pager.Count,                 //每面最大显示记录值
                                    1);                                 //第一页

                // ParseData closes this progress window when the export finishes.
                InitWinMgr.GetInstance().ShowInitWin("正在导出", "正在导出，请稍候");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 导出话单函数
        /// </summary>
        /// <param name="strRecords"></param>
        private void ParseData(string strRecords)
        {

            // Writes the CSV from the local huadan table, using the inputs copied at export time,
            // in nine columns headed by these labels; the rows come from the database query.
            // Duration is written as raw seconds with 秒, not as the hh:mm:ss of the list. The
            // progress window is closed on success and on failure; failures are logged and
            // reported through the dispatcher.
            string[] lables = new string[9];
            lables[0] = "序号";
            lables[1] = StrCallerHeader;
            lables[2] = StrCalleeHeader;
            lables[3] = StrStartTimeHeader;
            lables[4] = StrEndTimeHeader;
            lables[5] = StrCallDur;
            lables[6] = StrCallFei;
            lables[7] = StrCallHe;
            lables[8] = "地区";
            try
            {
                Parser.ParseCallRecord(strRecords, out List<Array> mRecord);
                List<Array> records = new List<Array>();
                int i = 0;
                string path = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                string connectStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + "switch.mdb";
                OleDbConnection conn = new OleDbConnection(connectStr);
                conn.Open();
                OleDbCommand cmd = conn.CreateCommand();
                // The same positional parameter rule applies as in QueryCallRecords: calling
                // first, then the two dates.
                if (fj != "")
                {
                    cmd.CommandText = "select * from huadan where calling=? and starttime between ? and ? order by endtime desc";
                    cmd.Parameters.AddWithValue("@calling", fj);
                }
                else {
                    cmd.CommandText = "select * from huadan where starttime between ? and ? order by endtime desc";
                }
                cmd.Parameters.Add("@starttime", OleDbType.Date).Value = DateTime.Parse(qi);
                // End date plus one day minus one second includes the whole final day.
                cmd.Parameters.Add("@endtime", OleDbType.Date).Value = DateTime.Parse(zhi).AddDays(1).AddSeconds(-1);
                OleDbDataReader dr = cmd.ExecuteReader();
                double allmoney = 0.0;
                string[] str = new string[9];
                while (dr.Read())
                {
                    // A new array is needed for each row because records keeps references; reusing
                    // one array would leave every row holding the last row's values.
                    str = new string[9];
                    str[0] = i.ToString();
                    str[1] = dr["calling"].ToString();
                    str[2] = dr["calledno"].ToString();
                    str[3] = dr["starttime"].ToString();
                    str[4] = dr["endtime"].ToString();
                    // Array slots follow the label order, so price lands under 费率 (slot 6) and
                    // totalfee under 总费 (slot 7), even though the slots are filled out of order.
                    str[6] = dr["price"].ToString() + "元";
                    str[7] = dr["totalfee"].ToString() + "元";
                    str[5] = dr["usetime"].ToString() + "秒";
                    str[8] = dr["addr"].ToString();
                    allmoney += Convert.ToDouble(dr["totalfee"].ToString());
                    records.Add(str);
                    i++;
                }
                dr.Close();
                conn.Close();
                // Utils.ExportCsvFile gets the path, the header labels and the rows; the progress
                // window closes only after it returns.
                Utils.ExportCsvFile(_fileName, lables, records);
                InitWinMgr.GetInstance().CloseInitWin();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                InitWinMgr.GetInstance().CloseInitWin();
                // The warning is queued on the dispatcher, because this method can run on the
                // reply handler's thread.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox("导出失败！")));
            }
        }

        #endregion
        private void BtnCallRecordSet_Click(object sender, RoutedEventArgs e)
        {
            // Runs setfei.exe from the current working directory, which need not be the
            // application folder; WaitForExit blocks the UI thread until that program ends.
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(System.IO.Directory.GetCurrentDirectory() + "\\setfei.exe");
            p.WaitForExit();

        }
        #endregion
    }
}
