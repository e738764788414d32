/*
 * Runs a WPF wake-up alarm dialog with tabs for setting alarms on an extension, a range or a
 * group, for managing tones, for listing which extensions have alarms, and for listing past alarm
 * call results. Each user action saves its query or setting parameters in fields and sends a
 * request through WrapBridgeService. Replies come back as events on the app-wide sink. Their
 * handlers unpack the arguments and either queue the matching method on the UI thread with
 * Dispatcher.BeginInvoke or, when an export flag is set, write a CSV file. Five AlarmItem rows
 * hold the editable alarms: SettingDefaultValue fills them from the stored '&'- and '*'-separated
 * alarm string, and SaveAlarmSetting turns them back into one. The sink handlers are attached in
 * the constructor and detached in WindowClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RENRAREN.Base;
using RENRAREN.Modules.Common;
using RENRAREN.UserControls;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.BusinessManage
{
    /// <summary>
    /// AlarmClockDlg.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmClockDlg
    {
        /// <summary>
        /// Header of the status column in the set-status CSV written by ParseExtenClockData.
        /// </summary>
        private const string StrAlarmStatus = "叫醒状态";
        /// <summary>
        /// Result text for one call: {0} is filled with the success or failure word chosen by
        /// _IsClockSuccess.
        /// </summary>
        private const string StrAlarmResult = "叫醒{0}";
        /// <summary>
        /// Header of the result column in the result CSV written by ParseData.
        /// </summary>
        private const string StrAlarmResultInfo = "叫醒结果";
        /// <summary>
        /// Marker that _IsClockSuccess looks for, case-sensitively, inside the result message in
        /// field 3 of a result record.
        /// </summary>
        private const string StrClockSuccIndentity = "clocksucc";
        /// <summary>
        /// 叫醒结果查询的数据存在错误，数据为：{0}
        /// </summary>
        private const string StrDataError = "叫醒结果查询的数据存在错误，数据为：{0}";
        /// <summary>
        /// Win32 FlashWindow with bInvert true flips the window's caption and taskbar flash state
        /// once per call. HandleFlashTimer calls it on every tick, so the window keeps flashing
        /// until the timer is stopped.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FlashWindow")]
        private static extern bool FlashWindow(// Window handle
            IntPtr handle,
            // Flash?
            bool bInvert);

        /// <summary>
        /// Ticks on the UI dispatcher every 500 ms once started. CloseMinIconClick starts it, and
        /// WindowActivated and WindowClosing stop it.
        /// </summary>
        private readonly DispatcherTimer _flashTimer = new DispatcherTimer();
        /// <summary>
        /// File name pattern for the result export. {0} is the current local time formatted as
        /// yyyyMMddHHmmss.
        /// </summary>
        private const string StrExportAlarmResultName = "JXJG{0}";
        /// <summary>
        /// File name pattern for the set-status export, filled the same way as the result pattern.
        /// </summary>
        private const string StrExportAlarmSetName = "JXSZ{0}";
        /// <summary>
        /// Sync message type that makes SetSyncMsg reload the tone list.
        /// </summary>
        private const string StrClockToneFlag = "clocktone";
        private const int AddFlag = 1;
        private const int DeleteFlag = 2;
        private const int FileMaxSize = 1024 * 1024 * 5;
        private const int AlarmSoundMaxCount = 15;
        private const int AlarmSoundNameMaxLength = 30;
        private const string StrExistMusicFile = "已存在该提示音文件！";
        private const string StrDeleteInfo = "删除{0}！";
        private const string StrMusicType = "可选类型(*.gsm,*.alaw,*.wav,*.ulaw)|*.gsm;*.alaw;*.wav;*.ulaw";
        private const string StrFileLarge = "请选择小于5M的文件上传！";
        private const string StrUpload = "上传{0}！";
        private const string StrRegSoundFileName = "^[a-zA-Z0-9_-]{1,}$";
        private const string StrSoundFileNameError = "叫醒提示音名称最多30个数字、字母、中划线、下划线。";
        private const string StrSyncToneFileFail = "同步提示音文件失败！";
        private const string StrAlarmSoundMaxCount = "对不起，提示音数量已达到20个的上限，无法继续上传。";
        private const string StrMusicSelect = "请选择提示音！";
        /// <summary>
        /// Shown by SaveAlarmSetting when two ticked rows give exactly the same start and end
        /// window.
        /// </summary>
        private const string StrDuplicateAlarm = "叫醒时间设置重复，请重新设置！";
        private const string StrInvalidAlarm = "叫醒时间设置不合理，存在时间交叉！";
        private const string StrAlarmEmpty = "请选择叫醒时间！";
        private const string StrExtenNoAlarm = "该分机没有设置叫醒时间！";
        #region Fields
        /// <summary>
        /// Extension currently loaded in the setting tab. PopAlarmSettingForm and BtnSetAlarmClick
        /// set it, and HandleSetExtAlarm overwrites it on every set reply. SetSingle compares it
        /// with the chosen extension to skip saves that change nothing.
        /// </summary>
        private string _strPhone = string.Empty;
        /// <summary>
        /// Group of the loaded extension. SettingDefaultValue writes it into CmbSetGroup. It starts
        /// as "Default", the same name the group handlers fall back to.
        /// </summary>
        private string _strGroup = "Default";
        /// <summary>
        /// Alarm string that SettingDefaultValue read for _strPhone. It becomes "" when none is
        /// stored. SetSingle compares a newly built string with it.
        /// </summary>
        private string _strExtAlarm = string.Empty;
        /// <summary>
        /// Tone name from the first stored alarm. "0" means no tone was chosen and selects the
        /// first entry of CmbSetSounds.
        /// </summary>
        private string _strWarningTone = "0";
        /// <summary>
        /// CSV path from the last save dialog. Both exports share it, and the parse methods read it
        /// when the export reply arrives.
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// Saved parameters of the last set-status search. Paging, page-size changes and export
        /// resend them unchanged, so these requests ignore any newer control values.
        /// </summary>
        private string _alarmSetQueryInquiry = string.Empty;
        /// <summary>
        /// Target code: 0 all groups, 1 single extension, 2 range, 3 named group.
        /// </summary>
        private int _alarmSetQueryObject;
        /// <summary>
        /// Index of CmbQueryCallStatus, sent as it is.
        /// </summary>
        private int _alarmSetQueryStatus;
        private readonly AlarmClockStatusListSource _mQueryListSource;
        private readonly AlarmResultInfoSource _mResultListSource;
        private readonly StringCollections _mSounds;
        /// <summary>
        /// Pager for the result list. The set-status list has its own pager, _queryExtenClockPager.
        /// </summary>
        private readonly Pagernation _pager;
        /// <summary>
        /// Starts at 6 and is replaced by GetCategory on each result search.
        /// </summary>
        private int _alarmResultQueryCategory = 6;
        /// <summary>
        /// Date pickers for the result search. InitQueryInfo creates them and SearchAlarmResult
        /// reads their text.
        /// </summary>
        private DateControl _startTimeTextBox;
        private DateControl _endTimeTextBox;
        /// <summary>
        /// Saved parameters of the last result search. The meanings match the set-status query
        /// fields, and paging and export reuse them.
        /// </summary>
        private string _alarmResultQueryStartTime = string.Empty;
        private string _alarmResultQueryEndTime = string.Empty;
        private string _alarmResultQueryInquiry = string.Empty;
        private int _alarmResultQueryObject = 0;
        /// <summary>
        /// Group list with an extra first entry for all groups, so index 0 there means every group.
        /// CmbQueryGroup and CmbResultGroup both use it.
        /// </summary>
        private readonly StringCollections _mQueryGroupSource;
        /// <summary>
        /// Group list for CmbSetGroup. It has no all-groups entry, so its indexes are one lower
        /// than in the query list.
        /// </summary>
        private readonly StringCollections _mSetGroupSource;
        /// <summary>
        /// While true, the next successful result reply is written to CSV instead of filling the
        /// list. The handler clears it on the first reply, success or failure.
        /// </summary>
        private bool _isResultExport;
        /// <summary>
        /// Same role as _isResultExport, for the set-status query.
        /// </summary>
        private bool _isSetExport;
        /// <summary>
        /// The five alarm rows. SettingDefaultValue fills them and SaveAlarmSetting reads them in
        /// index order.
        /// </summary>
        private AlarmItem[] _mItems;
        /// <summary>
        /// App-wide event source. The four handler delegates below are kept in fields so UnSink
        /// removes the same instances that SetSink added.
        /// </summary>
        private SinkBridgeService _mSink;
        private SinkBridgeService.CommonEventHandle _mQueryExtenAlarmResultLogHandleEvent;
        private SinkBridgeService.CommonEventHandle _mSetExtAlarmEvent;
        private SinkBridgeService.CommonEventHandle _mQueryExtenClockEvent;
        private SinkBridgeService.CommonEventHandle _mSyncMsgEvent;
        private readonly HttpOperation _htOperation;
        /// <summary>
        /// Pager for the set-status list.
        /// </summary>
        private readonly Pagernation _queryExtenClockPager;
        /// <summary>
        /// Copy of the set right, passed to every status row as its enabled flag. Because the field
        /// is static, every instance of the dialog shares it, and the last one constructed sets it.
        /// </summary>
        private static bool _isEnable;
        /// <summary>
        /// Phone bound to this client. SetSyncMsg uses it to skip sync messages this client caused
        /// itself.
        /// </summary>
        private string _bindPhone;
        /// <summary>
        /// Tone name read from the app config key alarm_clock_tonefile, updated when a tone is set
        /// as default.
        /// </summary>
        private string _settedAlarmTone;
        /// <summary>
        /// Backing list of LViewSoundList. InitToneTab replaces it and binds the new list.
        /// </summary>
        private CallWarningToneListSource _mSoundListSource;
        #endregion

        #region private bitmap define
        /// <summary>
        /// Title-bar button images, loaded once by InitBitmapImages and swapped by the mouse enter
        /// and leave handlers.
        /// </summary>
        private BitmapImage _biMaxNormal;
        private BitmapImage _biMinHover;
        private BitmapImage _biMinNormal;
        private BitmapImage _biRestoreHover;
        private BitmapImage _biMaxHover;
        private BitmapImage _biRestoreNormal;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;
        #endregion

        /// <summary>
        /// Everything inside the try block is best effort. The tail always runs, so the window is
        /// marked as shown and the group, tone and file widgets are hidden even if setup failed.
        /// </summary>
        public AlarmClockDlg()
        {
            // Must run first, because every later step uses elements named in the XAML.
            InitializeComponent();
            try
            {
                InitBitmapImages();
                // Caps the size at the work area, so the borderless window stays off the taskbar
                // when WindowSizeChange maximises it.
                MaxWidth = SystemParameters.WorkArea.Width;
                MaxHeight = SystemParameters.WorkArea.Height;
                _htOperation = new HttpOperation();
                _mQueryGroupSource = new StringCollections();
                _mSetGroupSource = new StringCollections();
                _mSounds = new StringCollections();
                _mSoundListSource = new CallWarningToneListSource();
                _mQueryListSource = new AlarmClockStatusListSource();
                _mResultListSource = new AlarmResultInfoSource();
                _pager = new Pagernation();
                _queryExtenClockPager = new Pagernation();
                //// init group combobox content
                List<String> lstGroupName = MgrHelp.GetInstance().GetAllGroups();
                // The all-groups entry goes only into the query list, which is why query index 0
                // means every group.
                _mQueryGroupSource.Add("全部分组");
                // Each group from MgrHelp goes into both lists in the same order.
                foreach (string strGroup in lstGroupName)
                {
                    _mQueryGroupSource.Add(strGroup);
                    _mSetGroupSource.Add(strGroup);
                }
                // InitSoundInfo builds the five alarm rows, so it has to run before anything calls
                // SettingDefaultValue or SaveAlarmSetting.
                InitSettingInfo();
                InitSoundInfo();
                InitQueryInfo();
                InitResultInfo();
                // Attaches the reply handlers. From here on, replies to requests from this dialog
                // reach it until WindowClosing calls UnSink.
                SetSink();
                _flashTimer.Tick += HandleFlashTimer;
                _flashTimer.Interval = TimeSpan.FromMilliseconds(500);
                // The group lists were just loaded, so the changed flag is cleared.
                // CmbGroupDropDownOpened rebuilds them only after something sets the flag again.
                CommonMgr.GetInstance().SetIsGroupUpdate(false);
                // Without the set right, the setting and tone tabs are disabled and the query tab
                // opens first.
                if (!UserRights.IsAllowSetAlarm)
                {
                    TabItemSetting.IsEnabled = false;
                    TabItemSound.IsEnabled = false;
                    TabItemQuery.IsSelected = true;
                }
                _isEnable = UserRights.IsAllowSetAlarm;
                // Read once here, and again by InitToneTab.
                _bindPhone = CommonMgr.GetInstance().GetBindPhone();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Marks the alarm window as shown. WindowClosing sets it back to false.
            SubWinController.GetInstance().SetAlarmWinShow(true);
            // These run after the try block on every path, so group targets, the range panel and
            // all tone controls stay hidden even when rights would allow them.
            this.CmbSetGroup.Visibility = Visibility.Collapsed;
            this.RbtnSetGroup.Visibility = Visibility.Collapsed;
            this.RbtnQueryGroup.Visibility = Visibility.Collapsed;
            this.CmbQueryGroup.Visibility = Visibility.Collapsed;
            this.SPanleBat.Visibility = Visibility.Collapsed;
            this.TxbSoundChooseFile.Visibility = Visibility.Hidden;
            this.LabelFileInfo.Visibility = Visibility.Hidden;
            this.BtnSoundBrowse.Visibility = Visibility.Hidden;
            this.BtnUploadSound.Visibility = Visibility.Hidden;
            this.BtnSoundCancel.Visibility = Visibility.Hidden;
            this.BtnSoundUpload.Visibility = Visibility.Hidden;
            this.TabItemSound.Visibility = Visibility.Hidden;
            this.LblSoundsName.Visibility = Visibility.Hidden;
            this.CmbSetSounds.Visibility = Visibility.Hidden;
        }

        #region init bitmap Images and delegates
        /// <summary>
        /// Relative URIs are used as they stand, so every image depends on the Resource folder
        /// being two levels above the base path.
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
        /// The first parameter receives the single null argument passed to Dispatcher.BeginInvoke,
        /// and the args array fills the rest in order, so the array must match the remaining
        /// parameters in count and type.
        /// </summary>
        private delegate void QueryAlarmResultDelegate(
            string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord);

        private delegate void QueryExtenClockDelegate(
            string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord);

        private delegate void SetExtAlarmDelegate(
            string nouse, string strExt, string strAlarm, string strErrMsg, bool bSuccess);

        /// <summary>
        /// Six values follow the null: caller, type, operation, message, operator and success flag,
        /// matching the array built in HandleSetSyncMsg.
        /// </summary>
        private delegate void SetSyncMsgDelegate(
            string nouse, string strCaller, string strType, int operate,
            string strMsg, string strOperator, bool bSuccess);

        private delegate void SetSyncToneDelegate(
            string nouse, string strCaller, string strType, string strQueueNum,
            int operate, string strToneFile, string strOperator, bool bSuccess);

        #endregion

        #region window load and open form
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // One extension list backs all nine extension combo boxes. Each combo keeps its
                // own selection, starting at the first extension.
                List<string> lstExt = MgrHelp.GetInstance().GetAllExts();
                CmbSetSimple.ItemsSource = lstExt;
                CmbSetBatBegin.ItemsSource = lstExt;
                CmbSetBatEnd.ItemsSource = lstExt;
                CmbQuerySingle.ItemsSource = lstExt;
                CmbQueryBatBegin.ItemsSource = lstExt;
                CmbQueryBatEnd.ItemsSource = lstExt;
                CmbResultSingle.ItemsSource = lstExt;
                CmbResultBatBegin.ItemsSource = lstExt;
                CmbResultBatEnd.ItemsSource = lstExt;
                CmbSetSimple.SelectedIndex = 0;
                CmbSetBatBegin.SelectedIndex = 0;
                CmbSetBatEnd.SelectedIndex = 0;
                CmbQuerySingle.SelectedIndex = 0;
                CmbQueryBatBegin.SelectedIndex = 0;
                CmbQueryBatEnd.SelectedIndex = 0;
                CmbResultSingle.SelectedIndex = 0;
                CmbResultBatBegin.SelectedIndex = 0;
                CmbResultBatEnd.SelectedIndex = 0;
                // Each radio button is checked in turn so its Checked and Unchecked handlers run
                // once, which enables or disables the paired combo boxes. The last one checked in
                // each group wins.
                RbtnSetBat.IsChecked = true;
                // Set radios are checked in the order range, group, single, so the
                // single-extension target ends up active.
                RbtnSetGroup.IsChecked = true;
                RbtnSetSimple.IsChecked = true;
                // Shows the group of the preset extension, or "Default" if none was loaded.
                CmbSetGroup.Text = _strGroup;
                // Query radios end on the group target, which the constructor hides.
                RbtnQuerySingle.IsChecked = true;
                RbtnQueryBat.IsChecked = true;
                RbtnQueryGroup.IsChecked = true;
                // Index 0 is the all-groups entry, so the first query searches every group.
                CmbQueryGroup.SelectedIndex = 0;
                RbtnResultSingle.IsChecked = true;
                RbtnResultSingle.IsChecked = false;
                RbtnResultBat.IsChecked = true;
                RbtnResultBat.IsChecked = false;
                // Single and range are each checked then cleared, and their handlers also clear
                // the other radios, so only the group radio stays checked.
                RbtnResultGroup.IsChecked = true;
                // Starts the result search on all groups.
                CmbResultGroup.SelectedIndex = (0);
                // With no extension preset, Apply starts disabled. Otherwise it is enabled only if
                // that extension has no alarm yet.
                if (_strPhone.Length == 0)
                {
                    BtnSetApply.IsEnabled = false;
                }
                else
                {
                    // Shows the preset extension in the single-extension box.
                    CmbSetSimple.Text = _strPhone;
                    string strAlarm = MgrHelp.GetInstance().GetExtAlarm(_strPhone);
                    BtnSetApply.IsEnabled = strAlarm.Length <= 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        #region HLEventHandle
        private void SetSink()
        {
            // The sink comes from the App and is shared by other windows, so each handler added
            // here stays attached until removed.
            _mSink = App.GetSink();
            // Each handler is stored before it is added, so UnSink can remove the same delegate
            // instance.
            _mQueryExtenAlarmResultLogHandleEvent = HandleQueryAlarmResultEvent;
            _mSink.QueryAlarmResultLogEvent += _mQueryExtenAlarmResultLogHandleEvent;
            _mSetExtAlarmEvent = HandleSetExtAlarm;
            _mSink.SetExtAlarmEvent += _mSetExtAlarmEvent;
            _mQueryExtenClockEvent = HandleQueryExtenClockEvent;
            _mSink.QueryExtenClockEvent += _mQueryExtenClockEvent;
            _mSyncMsgEvent = HandleSetSyncMsg;
            _mSink.SetSyncMsgEvent += _mSyncMsgEvent;
        }


        /// <summary>
        /// WindowClosing calls this. It removes the four handlers that SetSink added.
        /// </summary>
        private void UnSink()
        {
            _mSink.QueryAlarmResultLogEvent -= _mQueryExtenAlarmResultLogHandleEvent;
            _mSink.SetExtAlarmEvent -= _mSetExtAlarmEvent;
            _mSink.SetSyncMsgEvent -= _mSyncMsgEvent;
            _mSink.QueryExtenClockEvent -= _mQueryExtenClockEvent;
        }

        /// <summary>
        /// Stores the caller and extension before passing the reply to the UI thread. The args
        /// array holds four values, so strErrMsg is not passed on.
        /// </summary>
        private void HandleSetExtAlarm(object sender, EventArgs e)
        {
            // The sink raises this event with a SetExtAlarmEventArgs, so a different args type
            // would make this cast throw.
            var info = (SetExtAlarmEventArgs)e;
            string strCaller = string.Empty;
            string strExt = string.Empty;
            string strErrMsg = string.Empty;
            string strAlarm = string.Empty;
            bool bSuccess = false;
            // GetInfo fills the locals through ref.
            info.GetInfo(ref strCaller, ref strExt, ref strErrMsg, ref strAlarm, ref bSuccess);
            Object[] args = new Object[4];
            args[0] = strCaller;
            args[1] = strExt;
            args[2] = strAlarm;
            args[3] = bSuccess;
            _strPhone = strCaller;
            _strExtAlarm = strExt;
            var dg = new SetExtAlarmDelegate(SetExtAlarm);
            // BeginInvoke queues the update and returns at once, so the handler does not wait for
            // the UI thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dg, null, args);
        }
        #endregion

        #region give a form which is open by call center window

        /// <summary>
        /// Fills the five alarm rows from the stored alarm string of _strPhone. Rows beyond the
        /// stored alarms get the default times 05:30 to 09:30, unticked, cycle index 0 and 1 day.
        /// All rows are re-added to SPanelSetTime.
        /// </summary>
        private void SettingDefaultValue()
        {
            // An empty array lets the count check below give 0 when no alarm is stored.
            string[] alarms = new string[] { };
            RbtnSetSimple.IsChecked = true;
            this.CmbSetSimple.Text = _strPhone;
            this.CmbSetGroup.Text = _strGroup;
            // The rows are removed here and added back at the end of the loop. Adding a row that
            // is still a child of the panel would throw, because WPF allows only one parent per
            // element.
            this.SPanelSetTime.Children.Clear();
            // A null result is treated the same as no alarm: both clear _strExtAlarm and use tone
            // "0".
            string strExtenAlarm = MgrHelp.GetInstance().GetExtAlarm(_strPhone);
            if (strExtenAlarm != null)
            {
                _strExtAlarm = strExtenAlarm;
                // Alarms are separated by '&'. Within one alarm, fields are separated by '*'.
                alarms = strExtenAlarm.Split('&');
            }
            else
            {
                _strExtAlarm = "";
                strExtenAlarm = "";
            }
            if (strExtenAlarm.Length == 0)
            {
                _strWarningTone = "0";
            }
            else
            {
                // The tone is read only from the first alarm's fifth field. If it holds a '/', the
                // part after the first '/' is used. A missing or empty field falls back to "0".
                string[] singleAlarm = alarms[0].Split('*');
                if (singleAlarm.Length < 5 || string.IsNullOrEmpty(singleAlarm[4]))
                {
                    _strWarningTone = "0";
                }
                else
                {
                    // For example, a fifth field "a/b" gives tone "b", and "b" alone also gives
                    // "b".
                    var exttone = singleAlarm[4];
                    if (exttone.Contains("/"))
                    {
                        var parttone = exttone.Split('/');
                        if (parttone.Length > 1)
                        {
                            _strWarningTone = parttone[1];
                        }
                        else
                        {
                            _strWarningTone = "0";
                        }

                    }
                    else
                    {
                        _strWarningTone = exttone;
                    }
                }

            }
            // "0" stands for no chosen tone, so the first entry in the list is selected.
            if (_strWarningTone == "0")
            {
                CmbSetSounds.SelectedIndex = 0;
            }
            else
            {
                CmbSetSounds.SelectedItem = _strWarningTone;
            }

            // Number of real alarms. It stays 0 when nothing is stored, so every row gets default
            // values.
            int count = 0;
            if (alarms.Length != 0)
            {
                // A stored string ends with '&', so Split leaves an empty last piece, and that
                // piece is not counted. For example, "a&b&" splits into 3 pieces, giving count 2.
                count = alarms[alarms.Length - 1].Length == 0 ? alarms.Length - 1 : alarms.Length;
            }
            // Always five rows. Stored alarms beyond the fifth are not shown.
            for (int i = 0; i < 5; i++)
            {
                if (i < count)
                {
                    string strAlarm = alarms[i];
                    // An empty piece inside the string is skipped and its row keeps its old
                    // values.
                    if (strAlarm.Length != 0)
                    {
                        // Fields are read by position: 0 start time, 2 cycle, 3 days, 5 times. A
                        // record with fewer than six fields throws here, and the caller logs it.
                        string[] tmp = strAlarm.Split('*');
                        _mItems[i].ChkAlarm.IsChecked = true;
                        _mItems[i].TxbStartTimePicker.Text = tmp[0];
                        _mItems[i].CmbClockCycle.Text = tmp[2];
                        _mItems[i].TxbClockDays.Text = tmp[3];
                        _mItems[i].TxbClockTimes.Text = tmp[5];
                    }
                }
                else
                {
                    switch (i)
                    {
                        case 0:
                            _mItems[i].TxbStartTimePicker.Text = "05:30";
                            break;
                        case 1:
                            _mItems[i].TxbStartTimePicker.Text = "06:30";
                            break;
                        case 2:
                            _mItems[i].TxbStartTimePicker.Text = "07:30";
                            break;
                        case 3:
                            _mItems[i].TxbStartTimePicker.Text = "08:30";
                            break;
                        case 4:
                            _mItems[i].TxbStartTimePicker.Text = "09:30";
                            break;
                    }
                    _mItems[i].ChkAlarm.IsChecked = false;
                    // Cycle index 0 and one day are the defaults for an unused row.
                    _mItems[i].CmbClockCycle.SelectedIndex = 0;
                    _mItems[i].TxbClockDays.Text = "1";
                }
                // Each row goes back into the panel in index order, whether it was filled or
                // reset.
                this.SPanelSetTime.Children.Add(_mItems[i]);
            }
        }
        /// <summary>
        /// Subscribed to every row's AlarmChangeEvent, so any edit in an alarm row enables Apply.
        /// </summary>
        private void AlarmClockChange()
        {
            BtnSetApply.IsEnabled = true;
        }
        /// <summary>
        /// Pop up alarm setting form
        /// </summary>
        public void PopAlarmSettingForm(string strPhone)
        {
            try
            {
                // _strPhone has to be set before SettingDefaultValue, which reads its stored
                // alarms.
                _strPhone = strPhone;
                // The group is looked up first, because SettingDefaultValue writes _strGroup into
                // CmbSetGroup.
                _strGroup = MgrHelp.GetInstance().GetExtGroup(strPhone);
                // Any failure in loading is logged, and the rows may be left partly filled.
                SettingDefaultValue();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region Handle Title and eventHadling
        /// <summary>
        /// Each tick takes the Win32 handle of this window and flips its flash state once.
        /// </summary>
        private void HandleFlashTimer(object sender, EventArgs e)
        {
            var handle = new WindowInteropHelper(this).Handle;
            FlashWindow(handle, true);
        }

        /// <summary>
        /// DragMove is called only while the left button is down, because WPF throws when it is
        /// called without a pressed button.
        /// </summary>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            //移动窗口
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Only a double click on the title bar toggles the window size. Single clicks do nothing.
        /// </summary>
        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            //更改窗体大小
            if (e.ClickCount == 2)
            {
                WindowSizeChange();
            }
           
        }

        /// <summary>
        /// The max or restore icon toggles the size directly.
        /// </summary>
        private void ChangeMaxMinIconClick(object sender, MouseEventArgs e)
        {
            WindowSizeChange();
        }

        /// <summary>
        /// Toggles between normal and maximised. Margins and list heights are set for each size,
        /// and the columns are rescaled.
        /// </summary>
        private void WindowSizeChange()
        {
            if (WindowState.Normal == this.WindowState)
            {
                // Maximised layout: wider margins and taller lists, with the lists keeping 175 and
                // 230 pixels of the window height for the surrounding controls.
                this.SPanelResultSearchTime.Margin = new Thickness(40, 20, 0, 0);
                this.SPanleAlarmResult.Margin = new Thickness(10, 20, 0, 0);
                this.SPanleGroup.Margin = new Thickness(10, 20, 0, 0);
                this.SPanleBat.Margin = new Thickness(20, 10, 0, 0);
                // Style and resize mode are set to the same values in every branch, so the window
                // always stays borderless and fixed in size.
                WindowStyle = System.Windows.WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.LViewQueryList.Height = this.ActualHeight - 175;
                this.LViewResultList.Height = this.ActualHeight - 230;
                ListViewAdjust(85);

            }
            else if (WindowState.Maximized == this.WindowState)
            {
                this.SPanelResultSearchTime.Margin = new Thickness(22, 5, 0, 0);
                this.SPanleAlarmResult.Margin = new Thickness(0, 2, 0, 0);
                this.SPanleGroup.Margin = new Thickness(0, 0, 0, 0);
                this.SPanleBat.Margin = new Thickness(0, 0, 0, 0);
                WindowStyle = System.Windows.WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                // Back in normal size, the restore button shows the maximise image again.
                this.image_restore.Source = this._biMaxNormal;
                this.WindowState = System.Windows.WindowState.Normal;
                // Normal layout keeps 200 and 220 pixels of the window height for the controls
                // around the lists.
                this.LViewQueryList.Height = this.ActualHeight - 200;
                this.LViewResultList.Height = this.ActualHeight - 220;
                ListViewAdjust(85);

            }
            else if (WindowState.Minimized == this.WindowState)
            {
                // A minimised window goes back to normal size without relaying the lists.
                WindowStyle = System.Windows.WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                this.WindowState = System.Windows.WindowState.Normal;

            }
        }
        /// <summary>
        /// Column widths are percentages of the window width minus the adjustment. The arrays must
        /// have as many entries as the query view (6) and the result view (4) have columns.
        /// </summary>
        private void ListViewAdjust(int widthadjust)
        {
            // Each array sums to 100, so the columns fill the width minus the adjustment. Extra
            // columns in a view would run past the array and throw.
            int[] percent = { 12, 20, 30, 12, 13, 13 };
            int[] percentResult = { 20, 25, 35, 20 };
            int i = 0;
            foreach (GridViewColumn gvc in this.GViewQueryListHeader.Columns)
            {
                // ActualWidth is a double, so widths are not rounded. For example, width 885 with
                // adjustment 85 leaves 800, giving query columns 96, 160, 240, 96, 104 and 104.
                gvc.Width = (this.ActualWidth - widthadjust) * percent[i++] / 100;

            }
            i = 0;
            foreach (GridViewColumn gvc in this.GViewResultListHeader.Columns)
            {
                // With the same 800, the result columns become 160, 200, 280 and 160.
                gvc.Width = (this.ActualWidth - widthadjust) * percentResult[i++] / 100;

            }

        }
        /// <summary>
        /// Close raises Closing, so WindowClosing still detaches the sink and stops the timer.
        /// </summary>
        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Starts the taskbar flash when minimising. WindowActivated stops it when the window is
        /// shown again.
        /// </summary>
        private void CloseMinIconClick(object sender, MouseEventArgs e)
        {
            // The timer starts before the state check, so it runs even when the window is already
            // minimised.
            this._flashTimer.Start();
            if (this.WindowState == System.Windows.WindowState.Normal || this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.Topmost = false;
                this.WindowState = System.Windows.WindowState.Minimized;
            }
        }

        /// <summary>
        /// Hover images for the minimise button, named as the handlers stand.
        /// </summary>
        private void MaxIconMouseEnter(object sender, MouseEventArgs e)
        {
            this.image_minmax.Source = this._biMinHover;
        }

        private void MaxIconMouseLeave(object sender, MouseEventArgs e)
        {
            this.image_minmax.Source = this._biMinNormal;
        }

        /// <summary>
        /// The restore button shows the restore image when the window is maximised and the maximise
        /// image when it is normal.
        /// </summary>
        private void MinIconMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.image_restore.Source = this._biRestoreHover;
            }
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                this.image_restore.Source = this._biMaxHover;
            }
        }

        /// <summary>
        /// Puts back the non-hover image that matches the current state.
        /// </summary>
        private void MinIconMouseLeave(object sender, MouseEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.image_restore.Source = this._biRestoreNormal;
            }
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                this.image_restore.Source = this._biMaxNormal;
            }
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            this.image_close.Source = this._biCloseHover;
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            this.image_close.Source = this._biCloseNormal;
        }

        /// <summary>
        /// Escape closes the dialog the same way as the close icon.
        /// </summary>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
        #endregion

        #region Window closing and window activated eventHandling
        /// <summary>
        /// Detaches the sink handlers so the shared sink does not keep calling a closed window.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            _flashTimer.Stop();
            UnSink();
            SubWinController.GetInstance().SetAlarmWinShow(false);
            // Removes the handler that CmbGroupDropDownOpened attaches. Removing a handler that is
            // not attached has no effect.
            this.CmbSetGroup.SelectionChanged -= ComboBoxSelectionChanged;
        }

        /// <summary>
        /// Coming back to the window stops the taskbar flash started on minimising.
        /// </summary>
        private void WindowActivated(object sender, EventArgs e)
        {
            _flashTimer.Stop();
        }

        #endregion

        #region alarm clock setting form code

        #region handlesetting event
        /// <summary>
        /// A new set group counts as an unsaved change.
        /// </summary>
        private void CmbSetGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.BtnSetApply.IsEnabled = true;
        }

        /// <summary>
        /// Typing in the single-extension box counts as an unsaved change.
        /// </summary>
        private void SingleTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            this.BtnSetApply.IsEnabled = true;
        }

        #endregion handle setting event

        #region sound file information

        /// <summary>
        /// Binds the tone list and builds the five rows that SettingDefaultValue and
        /// SaveAlarmSetting use. Rows start unticked, one hour apart from 05:30.
        /// </summary>
        private void InitSoundInfo()
        {
            LViewSoundList.ItemsSource = _mSoundListSource;
            _mItems = new AlarmItem[5];
            for (int i = 0; i < 5; i++)
            {
                _mItems[i] = new AlarmItem();
                // Any edit in a row enables Apply through AlarmClockChange.
                _mItems[i].AlarmChangeEvent += AlarmClockChange;
                switch (i)
                {
                    case 0:
                        _mItems[i].TxbStartTimePicker.Text = "05:30";
                        break;
                    case 1:
                        _mItems[i].TxbStartTimePicker.Text = "06:30";
                        break;
                    case 2:
                        _mItems[i].TxbStartTimePicker.Text = "07:30";
                        break;
                    case 3:
                        _mItems[i].TxbStartTimePicker.Text = "08:30";
                        break;
                    case 4:
                        _mItems[i].TxbStartTimePicker.Text = "09:30";
                        break;
                }
                SPanelSetTime.Children.Add(_mItems[i]);
            }
            WarningToneListSource();
        }

        private void WarningToneListSource()
        {
        }

        private void BtnSoundDeleteClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The dialog lists only the tone types in StrMusicType.
        /// </summary>
        private void BtnSoundBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var ofd = new Microsoft.Win32.OpenFileDialog()
                {
                    RestoreDirectory = true,
                    Filter = StrMusicType
                };
                ofd.ShowDialog();
                // OpenFileDialog leaves FileName empty when cancelled, so cancelling clears the
                // text box.
                TxbSoundChooseFile.Text = ofd.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Cancel in the tone area closes the whole dialog.
        /// </summary>
        private void BtnSoundCancelClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion sound file information

        #region user query alarm information

        /// <summary>
        /// Sets up the set-status list and its pager. It also builds the two result date pickers
        /// with a label between them.
        /// </summary>
        private void InitQueryInfo()
        {
            CmbQueryGroup.ItemsSource = _mQueryGroupSource;
            LViewQueryList.ItemsSource = _mQueryListSource;
            // Page change, page size and go-to box all repeat the saved set-status query.
            _queryExtenClockPager.PageIndexChanging += QueryPagerPageIndexChanging;
            _queryExtenClockPager.CmbCountPerPage.SelectionChanged += QueryCountPerPageComboxSelectionChanged;
            _queryExtenClockPager.TxtBoxGotoNum.KeyDown += QueryExtenClockPagerTxtBoxGotoNumKeyDown;
            SPanelAlarmQueryPager.Children.Add(_queryExtenClockPager);
            // With a count of 0 the pager starts empty until the first reply.
            _queryExtenClockPager.Count = 0;
            _startTimeTextBox = new DateControl();
            _startTimeTextBox.Margin = new Thickness(3, 0, 0, 0);
            SPanelResultSearchTime.Children.Add(_startTimeTextBox);
            // Separator label between the start and end date pickers.
            var gotoLabel = new Label()
            {
                Height = 24,
                Width = 22,
                Content = "至",
                Margin = new Thickness(5, 0, 5, 0)
            };
            SPanelResultSearchTime.Children.Add(gotoLabel);
            _endTimeTextBox = new DateControl();
            SPanelResultSearchTime.Children.Add(_endTimeTextBox);
        }

        private void RbtnQuerySingleChecked(object sender, RoutedEventArgs e)
        {
        }

        private void RbtnQuerySingleUnchecked(object sender, RoutedEventArgs e)
        {
        }

        private void RbtnQueryBatChecked(object sender, RoutedEventArgs e)
        {
        }

        private void RbtnQueryBatUnchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The group combo can be used only while the group target is chosen.
        /// </summary>
        private void RbtnQueryGroupChecked(object sender, RoutedEventArgs e)
        {
            this.CmbQueryGroup.IsEnabled = true;
        }

        private void RbtnQueryGroupUnchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking resets the combo to the all-groups entry.
            this.CmbQueryGroup.IsEnabled = false;
            CmbQueryGroup.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts a new set-status search. It saves the target, inquiry and status in fields, then
        /// asks for page 1.
        /// </summary>
        private void BtnQuerySearchClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared so the reply fills the list instead of being exported.
                _isSetExport = false;
                int iSelectCallStatus = CmbQueryCallStatus.SelectedIndex;
                _queryExtenClockPager.PageIndex = 0;
                // When no radio is checked, the previous object and inquiry are kept and sent
                // again.
                if (RbtnQuerySingle.IsChecked == true)
                {
                    this._alarmSetQueryObject = 1;
                    this._alarmSetQueryInquiry = string.Empty;
                    // A missing selection sends an empty inquiry.
                    if (this.CmbQuerySingle.SelectedValue != null)
                    {
                        _alarmSetQueryInquiry = this.CmbQuerySingle.SelectedValue.ToString();
                    }
                }
                else if (RbtnQueryBat.IsChecked == true)
                {
                    _alarmSetQueryObject = 2;
                    _alarmSetQueryInquiry = string.Empty;
                    if (CmbQueryBatBegin.SelectedValue != null && CmbQueryBatEnd.SelectedValue != null)
                    {
                        // A range is sent as "begin,end", for example "8001,8010".
                        _alarmSetQueryInquiry = CmbQueryBatBegin.SelectedValue + "," + CmbQueryBatEnd.SelectedValue;
                    }
                }
                else if (RbtnQueryGroup.IsChecked == true)
                {
                    // When the group is not valid, no request is sent.
                    if (!Validator.IsGroupValid(CmbQueryGroup))
                    {
                        return;
                    }
                    // Index 0 is the all-groups entry, which uses code 0 with no inquiry.
                    if (this.CmbQueryGroup.SelectedIndex == 0)
                    {
                        _alarmSetQueryObject = 0;
                        _alarmSetQueryInquiry = string.Empty;
                    }
                    else
                    {
                        _alarmSetQueryObject = 3;
                        _alarmSetQueryInquiry = string.Empty;
                        if (CmbQueryGroup.SelectedValue != null)
                        {
                            _alarmSetQueryInquiry = CmbQueryGroup.SelectedValue.ToString();
                        }
                    }
                }
                _alarmSetQueryStatus = iSelectCallStatus;
                // Server pages are 1-based, so a new search always asks for page 1.
                WrapBridgeService.BsQueryExtenClock(_alarmSetQueryObject, _alarmSetQueryInquiry,
                    _alarmSetQueryStatus, _queryExtenClockPager.PageSize, 1);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void HandleQueryExtenClockEvent(object sender, EventArgs e)
        {
            var info = (QueryListEventArgs)e;
            int iTotal = 0;
            int iPageNo = 0;
            // These starting values are replaced by GetInfo.
            int iPageCnt = 10;
            string strRecord = string.Empty;
            bool bSuccess = false;
            info.GetInfo(ref iTotal, ref iPageNo, ref iPageCnt, ref strRecord, ref bSuccess);
            if (!bSuccess)
            {
                // A failed export answer ends the export: the wait window closes and the failure
                // is shown, so the next page answer fills the list again.
                if (_isSetExport)
                {
                    _isSetExport = false;
                    InitWinMgr.GetInstance().CloseInitWin();
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox("导出失败！")));
                }
                return;
            }
            // An export reply is written to the CSV straight on the event thread, and the flag is
            // cleared first, so later replies fill the list again. Normal replies are passed to
            // the UI thread.
            if (_isSetExport)
            {
                _isSetExport = false;
                ParseExtenClockData(strRecord);
                return;
            }
            Object[] args = new Object[4];
            args[0] = iTotal;
            args[1] = iPageNo;
            args[2] = iPageCnt;
            args[3] = strRecord;
            var dg = new QueryExtenClockDelegate(QueryExtenClock);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dg, null, args);
        }

        /// <summary>
        /// Runs on the UI thread. It rebuilds the set-status list from one page of records, then
        /// syncs the pager. In each record the first value is "extension,group" and each later
        /// value is one alarm whose first comma field is its start time.
        /// </summary>
        private void QueryExtenClock(string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord)
        {
            // Cleared before the try, so a parse failure leaves an empty list rather than old
            // rows.
            _mQueryListSource.Clear();
            try
            {
                List<Array> lstExtenClock;
                // ParseExtenClock gives one string array per extension.
                Parser.ParseExtenClock(strRecord, out lstExtenClock);
                foreach (string[] values in lstExtenClock)
                {
                    int iIndex = 0;
                    string strAlarmTime = string.Empty;
                    string strExten = string.Empty;
                    string strGroup = string.Empty;
                    string strAlarmDetail = string.Empty;
                    bool isEditAble = false;
                    foreach (string strValue in values)
                    {
                        if (iIndex == 0)
                        {
                            string[] values0 = strValue.Split(',');
                            // The first entry must contain a comma. Without one, the read of the
                            // group throws, and the rest of the page is dropped and logged.
                            strExten = values0[0];
                            strGroup = values0[1];
                        }
                        else
                        {
                            string[] values0 = strValue.Split(',');
                            // Start times are joined with '、'. The trailing separator is cut off
                            // below only when at least one alarm exists.
                            strAlarmTime += values0[0];
                            strAlarmTime += "、";
                            if (values0.Length >= 6)
                            {
                                // Alarms are numbered from 1, because entry 0 is the extension.
                                // The detail shows cycle from field 2, times from field 5 and days
                                // from field 3.
                                strAlarmDetail += String.Format("叫醒{0}: 开始时间={1} 叫醒周期={2}分钟 叫醒次数={3} 叫醒天数={4}天", iIndex,
                                    values0[0], values0[2], values0[5], values0[3]);
                                strAlarmDetail += "\r\n";
                            }

                        }
                        iIndex++;
                    }
                    string strMenu;
                    string StrMenuStasus;
                    // A record with only the extension entry has no alarms. It shows as "未设置",
                    // with menu "设置" and "无" as the time.
                    if (values.Length > 1)
                    {
                        isEditAble = true;
                        strMenu = "查看";
                        StrMenuStasus = "已设置";
                        strAlarmTime = strAlarmTime.Substring(0, strAlarmTime.Length - 1);
                    }
                    else
                    {
                        strMenu = "设置";
                        StrMenuStasus = "未设置";
                        strAlarmTime = "无";
                        strAlarmDetail = "无";
                    }
                    // Without the set right, rows are never editable, whatever their state.
                    if (!UserRights.IsAllowSetAlarm)
                    {
                        isEditAble = false;
                    }
                    // Each row gets a cancel label, the shared enabled flag and its own editable
                    // flag.
                    _mQueryListSource.AddToAlarmClockStatusList(
                        strExten, strGroup,
                        strAlarmTime, StrMenuStasus, strMenu, "取消", _isEnable, isEditAble, strAlarmDetail);


                }
                // An empty page gets one placeholder row instead. The export button checks for
                // that text so it does not export the placeholder.
                if (lstExtenClock.Count == 0)
                {
                    _mQueryListSource.AddToAlarmClockStatusList(String.Empty, String.Empty,
                        "查询结果为空", string.Empty, "设置", "取消", false, false, string.Empty);
                }

                _queryExtenClockPager.Count = iTotal;
                // The server pages are 1-based, while the pager index is 0-based.
                _queryExtenClockPager.PageIndex = iPageNo - 1;
                // Scrolls the refreshed list back to its first row.
                ScrollToTop();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Negative indexes come from the pager when there is no page, and they send no request.
        /// </summary>
        private void QueryPagerPageIndexChanging(int pageIndex, EventArgs e)
        {
            // Repeats the saved query for the new page, turning the 0-based pager index into the
            // 1-based server page.
            if (pageIndex < 0)
            {
                return;
            }
            try
            {
                WrapBridgeService.BsQueryExtenClock(_alarmSetQueryObject, _alarmSetQueryInquiry,
                    _alarmSetQueryStatus, _queryExtenClockPager.PageSize, _queryExtenClockPager.PageIndex + 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The typed number is a 1-based page. Text that is not a number throws inside the try
        /// block and is only logged.
        /// </summary>
        private void QueryExtenClockPagerTxtBoxGotoNumKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            string numStr = _queryExtenClockPager.TxtBoxGotoNum.Text;
            if (numStr.Length == 0)
            {
                return;
            }
            try
            {
                int no = Convert.ToInt32(numStr);
                // For example, typing 3 sets the pager index to 2 and asks the server for page 3.
                _queryExtenClockPager.PageIndex = no - 1;
                WrapBridgeService.BsQueryExtenClock(_alarmSetQueryObject, _alarmSetQueryInquiry,
                    _alarmSetQueryStatus, _queryExtenClockPager.PageSize, no);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Changing the page size restarts at page 1, because the old page boundaries no longer
        /// apply. When the list is empty, nothing is sent.
        /// </summary>
        private void QueryCountPerPageComboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LViewQueryList.Items.Count == 0)
            {
                return;
            }
            try
            {
                _queryExtenClockPager.PageIndex = 0;
                WrapBridgeService.BsQueryExtenClock(_alarmSetQueryObject, _alarmSetQueryInquiry,
                    _alarmSetQueryStatus, _queryExtenClockPager.PageSize, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The first row is selected, scrolled into view, then deselected, so the list shows its
        /// top with no row highlighted.
        /// </summary>
        private void ScrollToTop()
        {
            if (LViewQueryList.Items.Count > 0)
            {
                LViewQueryList.SelectedIndex = 0;
                LViewQueryList.ScrollIntoView(LViewQueryList.SelectedItem);
                LViewQueryList.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Asks the server for all rows at once, using the pager's total as the page size on page
        /// 1. The reply is caught in HandleQueryExtenClockEvent through _isSetExport.
        /// </summary>
        private void BtnQueryExportClick(object sender, RoutedEventArgs e)
        {
            if (LViewQueryList.Items.Count == 0)
            {
                return;
            }

            // A single row may be the empty-result placeholder, which is never exported.
            if (LViewQueryList.Items.Count == 1)
            {
                var info = (AlarmClockStatusInfo)LViewQueryList.Items[0];
                if (info.WarningToneTime == "查询结果为空")
                {
                    return;
                }
            }
            // WinForms save dialog. The default name is the JXSZ pattern with a timestamp.
            var dialog = new System.Windows.Forms.SaveFileDialog()
            {
                DefaultExt = "csv",
                Filter = "Excel文件(*.csv)|*.csv",
                FileName = String.Format(StrExportAlarmSetName, String.Format("{0:yyyyMMddHHmmss}", DateTime.Now))
            };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            _fileName = dialog.FileName.Trim();
            // The flag is set before the request, so its reply is recognised as the export.
            _isSetExport = true;
            try
            {
                // Uses the pager total as the page size, so page 1 holds every matching row.
                WrapBridgeService.BsQueryExtenClock(_alarmSetQueryObject, _alarmSetQueryInquiry,
                    _alarmSetQueryStatus, _queryExtenClockPager.Count, 1);
                // The wait window stays open until ParseExtenClockData or the failure path closes
                // it.
                InitWinMgr.GetInstance().ShowInitWin("正在导出", "正在导出，请稍候");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Writes one CSV row per extension: serial number, extension, joined start times, and set
        /// status. The fifth column stays null.
        /// </summary>
        private void ParseExtenClockData(string strRecords)
        {
            try
            {
                // Each row array has five slots to match this header.
                string[] pHead = { "序号", "分机号码", "叫醒时间", StrAlarmStatus, null };
                List<Array> lstExtenClock;
                Parser.ParseExtenClock(strRecords, out lstExtenClock);
                var lstSingleResult = new List<Array>();
                int n = 0;
                foreach (string[] values in lstExtenClock)
                {
                    int iIndex = 0;
                    string strAlarmTime = string.Empty;
                    string[] singleValueDetail = new string[5];
                    // Serial numbers start at 1 and use invariant culture.
                    singleValueDetail[0] = (n + 1).ToString(CultureInfo.InvariantCulture);
                    foreach (string strValue in values)
                    {
                        if (iIndex == 0)
                        {
                            string[] values0 = strValue.Split(',');
                            singleValueDetail[1] = values0[0];
                        }
                        else
                        {
                            string[] values0 = strValue.Split(',');
                            strAlarmTime += values0[0];
                            strAlarmTime += "、";
                        }
                        iIndex++;
                    }

                    if (values.Length > 1)
                    {
                        singleValueDetail[3] = "已设置";
                        // Cuts off the trailing '、' left by the join.
                        strAlarmTime = strAlarmTime.Substring(0, strAlarmTime.Length - 1);
                    }
                    else
                    {
                        singleValueDetail[3] = "未设置";
                        strAlarmTime = "无";
                    }
                    singleValueDetail[2] = strAlarmTime;
                    lstSingleResult.Add(singleValueDetail);
                    n++;
                }
                // The CSV goes to the path chosen in the save dialog.
                Utils.ExportCsvFile(_fileName, pHead, lstSingleResult);
                InitWinMgr.GetInstance().CloseInitWin();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                InitWinMgr.GetInstance().CloseInitWin();
                // This can run off the UI thread, so the warning is queued through the Dispatcher.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox("导出失败！")));
            }
        }

        /// <summary>
        /// Sends an empty alarm string for the row's extension, which clears its alarms. The
        /// placeholder row has an empty extension and is ignored.
        /// </summary>
        private void BtnCancelAlarmClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var cancelButton = sender as Button;
                if (cancelButton == null)
                {
                    return;
                }
                var dc = cancelButton.DataContext;
                // The button's DataContext is its row, an AlarmClockStatusInfo.
                var alarmInfo = (AlarmClockStatusInfo)dc;
                string strPhone = alarmInfo.PhoneNum;
                if (strPhone.Length != 0)
                {
                    // The reply comes back through SetExtAlarm, which rebuilds the row.
                    WrapBridgeService.BsSetExtAlarmClock(strPhone, String.Empty);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Opens the setting tab for the row's extension with tactic "set" and its current alarms
        /// loaded.
        /// </summary>
        private void BtnSetAlarmClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var deleteButton = sender as Button;
                if (deleteButton == null)
                {
                    return;
                }
                var dc = deleteButton.DataContext;
                var alarmInfo = (AlarmClockStatusInfo)dc;
                string strPhone = alarmInfo.PhoneNum;
                // The placeholder row has no extension and opens nothing.
                if (strPhone.Length == 0)
                {
                    return;
                }
                _strPhone = strPhone;
                TabItemSetting.Focus();
                RbtnSetSimple.IsChecked = true;
                SPanelSetTime.IsEnabled = true;
                // Tactic index 0 is "set", which also enables the rows and tone combo through
                // CmbSetTacticSelectionChanged.
                CmbSetTactic.SelectedIndex = 0;
                SettingDefaultValue();

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Selecting the tab is outside the try, so the tab switches even when loading fails.
            TabItemSetting.IsSelected = true;
        }

        /// <summary>
        /// Runs after a set reply. Only the row for strExt already in the list is rebuilt and put
        /// back in the same place. Extensions not listed, and failed replies, leave the list
        /// unchanged.
        /// </summary>
        private void SetExtAlarm(String nouse, string strExt, string strAlarm, string strErrMsg, bool bSuccess)
        {
            // An empty list has no row to update.
            if (!bSuccess || _mQueryListSource.Count == 0)
            {
                return;
            }
            string willSetTime = string.Empty;
            string willSetDetail = string.Empty;
            bool boolWillSetEditable = false;
            string willSetMenu;
            string willSetMenuStatus;
            if (strAlarm.Length > 0)
            {
                // Same record layout as SettingDefaultValue. Empty pieces from the trailing '&'
                // are skipped. The detail text lists times as field 5 and days as field 3.
                var arrExtenAlarms = strAlarm.Split('&');
                int count = 0;
                foreach (string strSingleAlarm in arrExtenAlarms)
                {
                    if (strSingleAlarm.Length == 0)
                    {
                        continue;
                    }
                    var arrAlarm = strSingleAlarm.Split('*');
                    // Start times are joined with '、' as in QueryExtenClock, and the trailing one
                    // is cut off below.
                    willSetTime += arrAlarm[0] + "、";

                    if (arrAlarm.Length >= 6)
                    {
                        willSetDetail += String.Format("叫醒{0}: 开始时间={1} 叫醒周期={2}分钟 叫醒次数={3} 叫醒天数={4}天", count + 1, arrAlarm[0],
                            arrAlarm[2], arrAlarm[5], arrAlarm[3]);
                        willSetDetail += "\r\n";
                    }
                    count++;
                }
                boolWillSetEditable = true;
                willSetMenu = "查看";
                willSetMenuStatus = "已设置";
                willSetTime = willSetTime.Substring(0, willSetTime.Length - 1);
            }
            else
            {
                willSetMenu = "设置";
                willSetMenuStatus = "未设置";
                willSetTime = "无";
                willSetDetail = "无";
            }
            if (!UserRights.IsAllowSetAlarm)
            {
                boolWillSetEditable = false;
            }
            // The group is looked up again for the row, because a set reply carries no group.
            var info = new AlarmClockStatusInfo(strExt, MgrHelp.GetInstance().GetExtGroup(strExt),
                willSetTime, willSetMenuStatus, willSetMenu, "取消", _isEnable, boolWillSetEditable, willSetDetail);
            {
                // RemoveInfo returns the old position, or -1 when the extension is not listed.
                int i = _mQueryListSource.RemoveInfo(strExt);
                if (i == -1)
                {
                    return;
                }
                // The rebuilt row goes back in the same place, so the order of the list stays the
                // same.
                _mQueryListSource.InsertInfo(i, info);
            }
        }
        #endregion

        #region comboxEvent

        /// <summary>
        /// A hovered alarm-time text grows from 13 to 15 and turns orange-red.
        /// </summary>
        private void TblAlarmClockMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                var alarmClockTextBlock = sender as TextBlock;
                if (alarmClockTextBlock == null)
                {
                    return;
                }
                alarmClockTextBlock.FontSize = 15;
                alarmClockTextBlock.Foreground = Brushes.OrangeRed;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Brings the text back to size 13 in black.
        /// </summary>
        private void TblAlarmClockMouseLeave(object sender, MouseEventArgs e)
        {
            var alarmClockTextBlock = sender as TextBlock;
            if (alarmClockTextBlock == null)
            {
                return;
            }
            alarmClockTextBlock.FontSize = 13;
            alarmClockTextBlock.Foreground = Brushes.Black;
        }
        #endregion
        #endregion

        #region user alarm clock result query information
        /// <summary>
        /// The result group combo shares the query group list, so index 0 is all groups here too,
        /// and a group refresh updates both combos.
        /// </summary>
        private void InitResultInfo()
        {
            LViewResultList.ItemsSource = _mResultListSource;
            CmbResultGroup.ItemsSource = _mQueryGroupSource;
            _pager.PageIndexChanging += PagerPageIndexChanging;
            _pager.CmbCountPerPage.SelectionChanged += CountPerPageComboxSelectionChanged;
            _pager.TxtBoxGotoNum.KeyDown += PagerTxtBoxGotoNumKeyDown;
            SPanelResultPager.Children.Add(_pager);
            _pager.Count = 0;
        }


        private void BtnResultSearchClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception in building or sending the search is logged.
                SearchAlarmResult();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Saves the chosen target, dates and category in fields, so paging and export repeat the
        /// same query. Object codes are 0 for all groups, 1 for a single extension, 2 for a range
        /// "begin,end", and 3 for a named group.
        /// </summary>
        private void SearchAlarmResult()
        {
            _isResultExport = false;
            // A new search always starts the pager at page 1.
            _pager.PageIndex = 0;
            if (RbtnResultSingle.IsChecked == true)
            {
                _alarmResultQueryObject = 1;
                _alarmResultQueryInquiry = string.Empty;
                if (CmbResultSingle.SelectedValue != null)
                {
                    _alarmResultQueryInquiry = CmbResultSingle.SelectedValue.ToString();
                }
            }
            else if (RbtnResultBat.IsChecked == true)
            {
                _alarmResultQueryObject = 2;
                _alarmResultQueryInquiry = string.Empty;
                if (CmbResultBatBegin.SelectedValue != null && CmbResultBatEnd.SelectedValue != null)
                {
                    _alarmResultQueryInquiry = CmbResultBatBegin.SelectedValue + "," + CmbResultBatEnd.SelectedValue;
                }
            }
            else if (RbtnResultGroup.IsChecked == true)
            {
                if (!Validator.IsGroupValid(CmbResultGroup))
                {
                    return;
                }
                if (CmbResultGroup.SelectedIndex == 0)
                {
                    _alarmResultQueryObject = 0;
                    _alarmResultQueryInquiry = string.Empty;
                }
                else
                {
                    _alarmResultQueryObject = 3;
                    _alarmResultQueryInquiry = string.Empty;
                    if (CmbResultGroup.SelectedValue != null)
                    {
                        _alarmResultQueryInquiry = this.CmbResultGroup.SelectedValue.ToString();
                    }
                }
            }
            _alarmResultQueryStartTime = _startTimeTextBox.Text.Trim();
            _alarmResultQueryEndTime = _endTimeTextBox.Text.Trim();
            // If either date is given, both get times added, turning the range into whole days. An
            // empty side then becomes just the time text.
            if (_alarmResultQueryStartTime.Length > 0 || _alarmResultQueryEndTime.Length > 0)
            {
                _alarmResultQueryStartTime += " 00:00:00";
                _alarmResultQueryEndTime += " 23:59:59";
            }
            // The category is saved with the other parameters, so paging keeps the same result
            // filter.
            _alarmResultQueryCategory = GetCategory();
            WrapBridgeService.BsQueryAlarmResultLog(_alarmResultQueryStartTime, _alarmResultQueryEndTime,
                _alarmResultQueryCategory, _alarmResultQueryObject, _alarmResultQueryInquiry,
                _pager.PageSize, 1);
        }

        /// <summary>
        /// Exports the last search using the saved parameters, not the current control values.
        /// </summary>
        private void BtnResultExportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LViewResultList.Items.Count == 0)
                {
                    return;
                }
                if (LViewResultList.Items.Count == 1)
                {
                    var info = (AlarmResultInfo)LViewResultList.Items[0];
                    if (info.AlarmTime == "查询结果为空")
                    {
                        return;
                    }
                }
                var dialog = new System.Windows.Forms.SaveFileDialog()
                {
                    DefaultExt = "csv",
                    Filter = "Excel文件(*.csv)|*.csv",
                    FileName = String.Format(StrExportAlarmResultName, String.Format("{0:yyyyMMddHHmmss}", DateTime.Now))
                };
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                _fileName = dialog.FileName.Trim();
                _isResultExport = true;
                // The pager total is the page size, so one reply carries every row for the CSV.
                WrapBridgeService.BsQueryAlarmResultLog(_alarmResultQueryStartTime, _alarmResultQueryEndTime,
                    _alarmResultQueryCategory, _alarmResultQueryObject, _alarmResultQueryInquiry,
                    _pager.Count, 1);
                InitWinMgr.GetInstance().ShowInitWin("正在导出", "正在导出，请稍候");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Status index 1 picks successful calls, 2 failed calls, and any other index, including 0
        /// and -1, picks the normal category.
        /// </summary>
        private int GetCategory()
        {
            int category = (int)QueryCategory.NormalAlarm;
            if (CmbResultCallStatus.SelectedIndex == 1)
            {
                category = (int)QueryCategory.SuccessAlarm;
            }
            else if (CmbResultCallStatus.SelectedIndex == 2)
            {
                category = (int)QueryCategory.FailedAlarm;
            }
            return category;
        }

        /// <summary>
        /// Same flow as HandleQueryExtenClockEvent, for the result query and its export flag.
        /// </summary>
        private void HandleQueryAlarmResultEvent(object sender, EventArgs e)
        {
            var info = (QueryListEventArgs)e;
            int iTotal = 0;
            int iPageNo = 0;
            int iPageCnt = 10;
            string strRecord = string.Empty;
            bool bSuccess = false;
            info.GetInfo(ref iTotal, ref iPageNo, ref iPageCnt, ref strRecord, ref bSuccess);
            if (!bSuccess)
            {
                // A failed export answer ends the export: the wait window closes and the failure
                // is shown, so the next page answer fills the list again.
                if (_isResultExport)
                {
                    _isResultExport = false;
                    InitWinMgr.GetInstance().CloseInitWin();
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Utils.ShowWarnMessageBox("导出失败！")));
                }
                return;
            }
            // An export reply is written to CSV on the event thread, and the flag is cleared
            // first.
            if (_isResultExport)
            {
                _isResultExport = false;
                ParseData(strRecord);
                return;
            }
            Object[] args = new Object[4];
            args[0] = iTotal;
            args[1] = iPageNo;
            args[2] = iPageCnt;
            args[3] = strRecord;
            var dg = new QueryAlarmResultDelegate(QueryAlarmResult);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dg, null, args);
        }

        /// <summary>
        /// Each '&amp;' record is split on '*'. Field 0 is the time, 1 the extension, 2 the group,
        /// and 3 a result message whose text holds "clocksucc" on success. Records with fewer than
        /// four fields are logged and skipped.
        /// </summary>
        private void QueryAlarmResult(string nouse, int iTotal, int iPageNo, int iPageCnt, string strRecord)
        {
            try
            {
                _mResultListSource.Clear();
                // Pager count and page are updated before parsing, so the pager matches the reply
                // even when it is blank.
                _pager.Count = iTotal;
                _pager.PageIndex = iPageNo - 1;
                var records = strRecord.Split('&');
                // A blank reply shows one placeholder row, which the export button recognises and
                // skips.
                if (strRecord.Trim().Length == 0)
                {
                    _mResultListSource.AddToAlarmResultSource(string.Empty, string.Empty, "查询结果为空", string.Empty);
                    return;
                }
                foreach (string record in records)
                {
                    // Skips empty pieces, such as the one after a trailing '&'.
                    if (string.IsNullOrEmpty(record)) continue;

                    var strSingleResult = record.Split('*');
                    if (
                        strSingleResult.Length < 4)
                    {
                        Logger.Warn(String.Format(StrDataError, record));
                        continue;
                    }
                    string strResult;
                    if (_IsClockSuccess(strSingleResult[3]))
                    {
                        strResult = String.Format(StrAlarmResult, "成功");
                    }
                    else
                    {
                        strResult = String.Format(StrAlarmResult, "失败");
                    }
                    // Row columns are extension, group, time and result text.
                    _mResultListSource.AddToAlarmResultSource(strSingleResult[1],
                        strSingleResult[2], strSingleResult[0], strResult);
                }
                // Like ScrollToTop, this shows the first row with no selection left.
                if (LViewResultList.Items.Count > 0)
                {
                    LViewResultList.SelectedIndex = 0;
                    LViewResultList.ScrollIntoView(LViewResultList.SelectedItem);
                    LViewResultList.SelectedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Writes the export CSV. The time column is taken from the result message, not from field
        /// 0.
        /// </summary>
        private void ParseData(string strRecords)
        {
            string[] pHead = { "序号", "分机号码", "叫醒时间", StrAlarmResultInfo, null };
            try
            {
                string[] records = strRecords.Split('&');
                var lstValue = new List<Array>();
                int no = 0;
                foreach (string record in records)
                {
                    // An empty piece splits into a single element and fails the length check, so
                    // it is skipped.
                    string[] strSingleResult = record.Split('*');
                    if (
                        strSingleResult.Length >= 4 && strSingleResult[2] != null && strSingleResult[3] != null)
                    {
                        var tmp = new string[5];
                        // Serial numbers count only the accepted records.
                        tmp[0] = (no + 1).ToString(CultureInfo.InvariantCulture);
                        tmp[1] = strSingleResult[1];
                        // A badly formed message throws in _GetClockTime, and the whole export
                        // then fails through the catch.
                        tmp[2] = _GetClockTime(strSingleResult[3]);
                        if (_IsClockSuccess(strSingleResult[3]))
                        {
                            tmp[3] = String.Format(StrAlarmResult, "成功");
                        }
                        else
                        {
                            tmp[3] = String.Format(StrAlarmResult, "失败");
                        }
                        lstValue.Add(tmp);
                        no++;
                    }
                }
                Utils.ExportCsvFile(_fileName, pHead, lstValue);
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
        /// Takes the text after the first ':' and expects six '-'-separated parts. For example,
        /// "x:2020-01-02-06-30-00" gives "2020-01-02 06:30:00". Fewer parts throw.
        /// </summary>
        private string _GetClockTime(string strMsg)
        {
            if (strMsg.Length == 0)
            {
                return string.Empty;
            }
            // When there is no ':', IndexOf gives -1, which becomes 0, so the whole message is
            // used.
            int indexBegin = strMsg.IndexOf(':');
            indexBegin++;
            string strTime = strMsg.Substring(indexBegin, strMsg.Length - indexBegin);
            string[] arrTime = strTime.Split('-');
            string strRecTime = string.Empty;
            strRecTime += arrTime[0];
            strRecTime += "-";
            strRecTime += arrTime[1];
            strRecTime += "-";
            strRecTime += arrTime[2];
            strRecTime += " ";
            strRecTime += arrTime[3];
            strRecTime += ":";
            strRecTime += arrTime[4];
            strRecTime += ":";
            strRecTime += arrTime[5];
            return strRecTime;
        }

        /// <summary>
        /// An empty message counts as failure. Otherwise it is a success only when the message
        /// contains the success marker.
        /// </summary>
        private bool _IsClockSuccess(string strMsg)
        {
            if (strMsg.Length == 0)
            {
                return false;
            }
            // string.Contains is ordinal and case-sensitive, so only the exact marker counts.
            return strMsg.Contains(StrClockSuccIndentity);
        }

        /// <summary>
        /// Repeats the saved result query for the new page. Negative indexes send nothing.
        /// </summary>
        private void PagerPageIndexChanging(int pageIndex, EventArgs e)
        {
            if (pageIndex < 0)
            {
                return;
            }
            try
            {
                WrapBridgeService.BsQueryAlarmResultLog(_alarmResultQueryStartTime, _alarmResultQueryEndTime,
                    _alarmResultQueryCategory, _alarmResultQueryObject, _alarmResultQueryInquiry,
                    _pager.PageSize, _pager.PageIndex + 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void PagerTxtBoxGotoNumKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            string numStr = _pager.TxtBoxGotoNum.Text;
            if (numStr.Length == 0)
            {
                return;
            }
            try
            {
                int no = Convert.ToInt32(numStr);
                // For example, typing 2 sets pager index 1 and asks for page 2. Text that is not a
                // number throws and is only logged.
                _pager.PageIndex = no - 1;
                WrapBridgeService.BsQueryAlarmResultLog(_alarmResultQueryStartTime, _alarmResultQueryEndTime,
                    _alarmResultQueryCategory, _alarmResultQueryObject, _alarmResultQueryInquiry,
                    _pager.PageSize, no);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CountPerPageComboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Checks the backing list, so a list holding only the placeholder row still
            // re-queries.
            if (_mResultListSource.Count == 0)
            {
                return;
            }
            try
            {
                _pager.PageIndex = 0;
                WrapBridgeService.BsQueryAlarmResultLog(_alarmResultQueryStartTime, _alarmResultQueryEndTime,
                    _alarmResultQueryCategory, _alarmResultQueryObject, _alarmResultQueryInquiry,
                    _pager.PageSize, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Checking one result target clears the other two, so only one stays active.
        /// </summary>
        private void RbtnResultSingleChecked(object sender, RoutedEventArgs e)
        {
            this.RbtnResultBat.IsChecked = false;
            this.RbtnResultGroup.IsChecked = false;

        }

        private void RbtnResultSingleUnchecked(object sender, RoutedEventArgs e)
        {
        }

        private void RbtnResultBatChecked(object sender, RoutedEventArgs e)
        {
            this.RbtnResultSingle.IsChecked = false;
            this.RbtnResultGroup.IsChecked = false;
        }

        private void RbtnResultBatUnchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only the group target enables the result group combo.
        /// </summary>
        private void RbtnResultGroupChecked(object sender, RoutedEventArgs e)
        {
            this.RbtnResultSingle.IsChecked = false;
            this.RbtnResultBat.IsChecked = false;
            this.CmbResultGroup.IsEnabled = true;
        }

        private void RbtnResultGroupUnchecked(object sender, RoutedEventArgs e)
        {
            // Leaving the group target resets the combo to all groups.
            this.CmbResultGroup.IsEnabled = false;
            CmbResultGroup.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// Rebuilds both group lists only when another window has flagged a group change. The set
        /// list's handler is detached during the rebuild, so clearing the source does not enable
        /// Apply.
        /// </summary>
        private void CmbGroupDropDownOpened(object sender, EventArgs e)
        {
            try
            {
                if (!CommonMgr.GetInstance().GetIsGroupUpdate())
                {
                    return;
                }
                CmbSetGroup.SelectionChanged -= ComboBoxSelectionChanged;
                // The selections are read before the lists are cleared, because clearing the
                // sources drops the selected items.
                string selSetGroup = CmbSetGroup.SelectedItem as string;
                string selQueryGroup = CmbQueryGroup.SelectedItem as string;
                _mQueryGroupSource.Clear();
                _mSetGroupSource.Clear();
                _mQueryGroupSource.Add("全部分组");
                List<String> lstGroupName = MgrHelp.GetInstance().GetAllGroups();
                foreach (string strGroup in lstGroupName)
                {
                    _mQueryGroupSource.Add(strGroup);
                    _mSetGroupSource.Add(strGroup);
                }
                // Keeps the user's choice when the group still exists, otherwise falls back to
                // "Default".
                CmbSetGroup.SelectedItem = (selSetGroup != null && _mSetGroupSource.Contains(selSetGroup)) ? selSetGroup : "Default";
                if (selQueryGroup != null && _mQueryGroupSource.Contains(selQueryGroup))
                {
                    CmbQueryGroup.SelectedItem = selQueryGroup;
                }
                else
                {
                    // The queried group is gone, so both result lists are cleared.
                    CmbQueryGroup.SelectedIndex = 0;
                    _mQueryListSource.Clear();
                    _mResultListSource.Clear();
                }
                CmbSetGroup.SelectionChanged += ComboBoxSelectionChanged;
                // Clearing the flag means later drop-downs skip the rebuild until the next group
                // change.
                CommonMgr.GetInstance().SetIsGroupUpdate(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #region Clock Tone Setting

        /// <summary>
        /// Rebuilds the five alarm rows and hooks their change event again. DisposeToneTab unhooks
        /// that same event.
        /// </summary>
        private void InitToneTab()
        {
            // A missing key would make Trim throw. That exception is not caught inside this
            // method.
            _settedAlarmTone = AppConfigOperation.GetAppConfig("alarm_clock_tonefile").Trim();
            _bindPhone = CommonMgr.GetInstance().GetBindPhone();
            _mSoundListSource = new CallWarningToneListSource();
            LViewSoundList.ItemsSource = _mSoundListSource;
            _mItems = new AlarmItem[5];
            for (int i = 0; i < 5; i++)
            {
                _mItems[i] = new AlarmItem();
                // Each new row is hooked to AlarmClockChange. DisposeToneTab removes these hooks.
                _mItems[i].AlarmChangeEvent += AlarmClockChange;
                switch (i)
                {
                    case 0:
                        _mItems[i].TxbStartTimePicker.Text = "05:30";
                        break;
                    case 1:
                        _mItems[i].TxbStartTimePicker.Text = "06:30";
                        break;
                    case 2:
                        _mItems[i].TxbStartTimePicker.Text = "07:30";
                        break;
                    case 3:
                        _mItems[i].TxbStartTimePicker.Text = "08:30";
                        break;
                    case 4:
                        _mItems[i].TxbStartTimePicker.Text = "09:30";
                        break;
                }
                SPanelSetTime.Children.Add(_mItems[i]);
            }
            LoadClockToneList();
        }

        /// <summary>
        /// Unhooks every row in _mItems, so _mItems must still hold the rows InitToneTab hooked.
        /// </summary>
        private void DisposeToneTab()
        {
            for (int i = 0; i < 5; i++)
            {
                _mItems[i].AlarmChangeEvent -= AlarmClockChange;
            }
        }

        private void LoadClockToneList()
        {
        }

        /// <summary>
        /// Called off the UI thread. The payload is copied into an array and passed to the UI
        /// thread.
        /// </summary>
        private void HandleSetSyncMsg(object sender, EventArgs e)
        {
            var info = (SyncMsgEventArgs)e;
            string strCaller = string.Empty;
            string strType = string.Empty;
            // -1 stays only if GetInfo leaves the operation unset.
            int operate = -1;
            string strMsg = string.Empty;
            string strOperator = string.Empty;
            bool bSuccess = false;
            info.GetInfo(ref strCaller, ref strType, ref operate, ref strMsg, ref strOperator, ref bSuccess);
            Object[] args = new Object[6];
            args[0] = strCaller;
            args[1] = strType;
            args[2] = operate;
            args[3] = strMsg;
            args[4] = strOperator;
            args[5] = bSuccess;
            var dg = new SetSyncMsgDelegate(SetSyncMsg);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dg, null, args);
        }

        /// <summary>
        /// A failed sync is logged as a warning and changes nothing.
        /// </summary>
        private void SetSyncMsg(String nouse, string strCaller, string strType, int operate,
            string strMsg, string strOperator, bool bSuccess)
        {
            if (!bSuccess)
            {
                Logger.Warn(StrSyncToneFileFail);
                return;
            }
            try
            {
                // Only tone-sync messages from another bound phone reload the tone list. This
                // client's own changes are skipped.
                if (strType == StrClockToneFlag && strCaller != _bindPhone)
                {
                    LoadClockToneList();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnSetDefaultClockToneClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The direct cast throws for a sender that is not a Button. The catch logs it.
                var setDefaultButton = (Button)sender;
                var dc = setDefaultButton.DataContext;
                var soundInfo = (CallWarningToneInfo)dc;
                string strWarningTone = soundInfo.StrWarningToneName;
                if (strWarningTone.Length == 0)
                {
                    return;
                }
                // Stores the tone as the default in the app config, then reloads the list so the
                // default can be shown.
                AppConfigOperation.SaveConfigurationManager("alarm_clock_tonefile", strWarningTone);
                _settedAlarmTone = strWarningTone;
                LoadClockToneList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnSoundUploadClick(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region SettingInfo

        /// <summary>
        /// Binds the set group combo and the tone combo to their lists.
        /// </summary>
        private void InitSettingInfo()
        {
            CmbSetGroup.ItemsSource = _mSetGroupSource;
            CmbSetSounds.ItemsSource = _mSounds;
        }

        /// <summary>
        /// Picking the single target counts as a change, so Apply is enabled, and focus moves to
        /// the extension box.
        /// </summary>
        private void RbtnSetSimpleChecked(object sender, RoutedEventArgs e)
        {
            BtnSetApply.IsEnabled = true;
            CmbSetSimple.IsEnabled = true;
            CmbSetSimple.Focus();
        }

        private void RbtnSetSimpleUnchecked(object sender, RoutedEventArgs e)
        {
            CmbSetSimple.IsEnabled = false;
        }

        /// <summary>
        /// Picking the range target enables both end combos and focuses the first one.
        /// </summary>
        private void RbtnSetBatChecked(object sender, RoutedEventArgs e)
        {
            BtnSetApply.IsEnabled = true;
            this.CmbSetBatBegin.IsEnabled = true;
            this.CmbSetBatEnd.IsEnabled = true;
            this.CmbSetBatBegin.Focus();
        }

        private void RbtnSetBatUnchecked(object sender, RoutedEventArgs e)
        {
            this.CmbSetBatBegin.IsEnabled = false;
            this.CmbSetBatEnd.IsEnabled = false;
        }

        /// <summary>
        /// Picking the group target enables the group combo.
        /// </summary>
        private void RbtnSetGroupChecked(object sender, RoutedEventArgs e)
        {
            this.CmbSetGroup.IsEnabled = true;
            BtnSetApply.IsEnabled = true;
        }

        private void RbtnSetGroupUnchecked(object sender, RoutedEventArgs e)
        {
            this.CmbSetGroup.IsEnabled = false;
            // Leaving the group target resets the set group to "Default".
            this.CmbSetGroup.SelectedItem = "Default";
        }

        /// <summary>
        /// SPanelSetTime can still be null while XAML applies SelectedIndex="0" during
        /// InitializeComponent, so the handler returns early then.
        /// </summary>
        private void CmbSetTacticSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SPanelSetTime == null)
            {
                return;
            }
            BtnSetApply.IsEnabled = true;
            if (this.CmbSetTactic.SelectedIndex == 0)
            {
                this.SPanelSetTime.IsEnabled = true;
                CmbSetSounds.IsEnabled = true;

            }
            else if (this.CmbSetTactic.SelectedIndex == 1)
            {
                // Cancel sends an empty alarm string, so the rows and tone combo are disabled.
                this.SPanelSetTime.IsEnabled = false;
                CmbSetSounds.IsEnabled = false;
            }
        }

        /// <summary>
        /// Saves only when Apply is enabled, meaning there are unsaved changes. The window closes
        /// unless validation fails.
        /// </summary>
        private void BtnSetSaveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.BtnSetApply.IsEnabled && !SaveAlarmSetting())
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the window still closes.
                Logger.Error(ex);
            }
            this.Close();
        }

        private void BtnSetCancelClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Saves without closing. After success Apply is disabled until the next edit.
        /// </summary>
        private void BtnSetApplyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.SaveAlarmSetting())
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Also runs after a logged exception, so Apply is disabled then too.
            this.BtnSetApply.IsEnabled = false;
        }

        /// <summary>
        /// Builds the alarm string from the five rows and checks it before sending it. The result
        /// is alarms joined by '&amp;', each one a '*'-separated record taken from the row. Returns
        /// false, after warning and focusing the field at fault, when a row is invalid or
        /// duplicated, windows overlap, or "set" was chosen with no alarm ticked.
        /// </summary>
        private bool SaveAlarmSetting()
        {
            int iSelect = this.CmbSetTactic.SelectedIndex;
            // An empty tone is passed to every row.
            String tone = "";
            List<String> lstAllAlarm = new List<String>();
            string strAlarm = string.Empty;
            for (int iIndex = 0; iIndex < 5; iIndex++)
            {
                // Tactic index 1 means cancel. No rows are read then, so strAlarm stays empty and
                // an empty alarm string is sent for the chosen target.
                if (iSelect != 0)
                {
                    break;
                }
                bool bSwitch = false;
                // GetAlarmString fills bSwitch and iFlag through ref. iFlag starts at 1, so an
                // unset flag points focus at the start time.
                int iFlag = 1;
                string strSingleAlarm = _mItems[iIndex].GetAlarmString(ref bSwitch, ref iFlag,tone);
                // A row that is switched off and returns no text is skipped.
                if (!bSwitch && strSingleAlarm == string.Empty)
                {
                    continue;
                }
                // A row that is switched off but returns text carries an error message. iFlag says
                // which field failed: 1 start time, 2 cycle, 3 times, 4 days, anything else goes
                // back to the start time.
                if (!bSwitch && strSingleAlarm.Length > 0)
                {
                    Utils.ShowWarnMessageBox(strSingleAlarm);
                    switch (iFlag)
                    {
                        case 1:
                            this._mItems[iIndex].TxbStartTimePicker.Focus();
                            break;
                        case 2:
                            this._mItems[iIndex].CmbClockCycle.Focus();
                            break;
                        case 3:
                            this._mItems[iIndex].TxbClockTimes.Focus();
                            break;
                        case 4:
                            this._mItems[iIndex].TxbClockDays.Focus();
                            break;
                        default:
                            this._mItems[iIndex].TxbStartTimePicker.Focus();
                            break;
                    }
                    return false;
                }
                // Every accepted alarm ends with '&', so the full string has a trailing '&'.
                // Readers of this format drop the empty last piece.
                strAlarm += strSingleAlarm + '&';
                string[] arrTime = strSingleAlarm.Split('*');
                // DateTime.Parse of a bare time like "06:30" gives today at 06:30. The invariant
                // ToString gives "MM/dd/yyyy HH:mm:ss", so both ends of a window carry the same
                // date.
                string strStartTime = DateTime.Parse(arrTime[0]).ToString(CultureInfo.InvariantCulture);
                DateTime startTime = Convert.ToDateTime(arrTime[0]);
                // The end of a call window is start + (times - 1) * cycle + 1 minutes. For
                // example, start 06:30, 3 calls every 5 minutes gives 06:30 + 11 min = 06:41.
                string endTime = (startTime.AddMinutes((Convert.ToInt32(this._mItems[iIndex].TxbClockTimes.Text) - 1)
                                                           * Convert.ToInt32(arrTime[2]) + 1)).ToString(CultureInfo.InvariantCulture);
                string strTimeRegion = strStartTime + "," + endTime;
                // Two alarms with the same start and end are treated as duplicates and the save is
                // refused.
                if (lstAllAlarm.Contains(strTimeRegion))//判断叫醒时间是否重复
                {
                    Utils.ShowWarnMessageBox(StrDuplicateAlarm);
                    return false;
                }
                lstAllAlarm.Add(strTimeRegion);
            }
            // Compares every window with every other one, and with itself. A start or end lying
            // strictly inside another window counts as an overlap and stops the save.
            foreach (String singleAlarm in lstAllAlarm)//判断叫醒周期是否有重复分钟
            {
                string[] singleAlarmValue = singleAlarm.Split(',');
                foreach (String secondAlarm in lstAllAlarm)
                {
                    string[] secondAlarmValue = secondAlarm.Split(',');
                    // Ordinal comparison works because both strings share the same fixed-width
                    // date and time layout.
                    if ((String.CompareOrdinal(singleAlarmValue[0], secondAlarmValue[0]) > 0
                        && String.CompareOrdinal(singleAlarmValue[0], secondAlarmValue[1]) < 0) 
                        || (String.CompareOrdinal(singleAlarmValue[1], secondAlarmValue[0]) > 0 
                        && String.CompareOrdinal(singleAlarmValue[1], secondAlarmValue[1]) < 0))
                    {
                        //如果当前叫醒的起始时间大于待对比叫醒的起始时间并且起始时间小于待对比叫醒的起始时间
                        //或者当前叫醒的起始时间大于待对比叫醒的末尾时间并且起始时间小于待对比叫醒的末尾时间
                        //弹出警告提示
                        Utils.ShowWarnMessageBox(StrInvalidAlarm);
                        return false;
                    }
                    continue;//不重复则继续判断
                }
            }
            // With tactic "set", at least one ticked alarm is needed.
            if (iSelect == 0 && strAlarm.Length == 0) 
            {
                Utils.ShowWarnMessageBox(StrAlarmEmpty);
                return false;
            }
            // When no target radio is checked, nothing is sent and false is returned.
            bool bRet = false;
            if (this.RbtnSetSimple.IsChecked == true)
            {
                // Only the single target passes the tactic on, because only SetSingle checks for
                // cancelling an extension that has no alarm.
                bRet = SetSingle(iSelect, strAlarm);
            }
            else if (this.RbtnSetBat.IsChecked == true)
            {
                bRet = SetBat(strAlarm);
            }
            else if (this.RbtnSetGroup.IsChecked == true)
            {
                bRet = SetGroup(strAlarm);
            }
            return bRet;
        }

        /// <summary>
        /// Sends the alarm string for the one extension picked in CmbSetSimple. Cancelling is
        /// refused when the extension has no alarm now. Sending is skipped, and Apply disabled,
        /// when nothing changed since the extension was loaded.
        /// </summary>
        private bool SetSingle(int iTactic, string alarms)
        {
            // A null selection throws here, and the caller's catch logs it.
            string strExtNum = this.CmbSetSimple.SelectedValue.ToString();
            string strAlarm = MgrHelp.GetInstance().GetExtAlarm(strExtNum);
            if (iTactic == 1 && strAlarm.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrExtenNoAlarm);
                return false;
            }
            // _strPhone and _strExtAlarm hold the extension and alarm string last loaded or
            // reported back. Matching both means the request would change nothing.
            if (alarms == _strExtAlarm && strExtNum == _strPhone)
            {
                this.BtnSetApply.IsEnabled = false;
                return false;
            }
            // True means the request was sent. The outcome arrives later through
            // HandleSetExtAlarm.
            WrapBridgeService.BsSetExtAlarmClock(strExtNum, alarms);
            return true;
        }

        /// <summary>
        /// The range is sent as "begin,end" in one extension argument, the same form the range
        /// queries use.
        /// </summary>
        private bool SetBat(string alarms)
        {
            // The range is sent as given, with no check that begin comes before end. For example,
            // "8001,8010".
            WrapBridgeService.BsSetExtAlarmClock(
                String.Format("{0},{1}", this.CmbSetBatBegin.SelectedValue.ToString(), this.CmbSetBatEnd.SelectedValue.ToString()), alarms);
            return true;
        }

        /// <summary>
        /// The group name goes to the group call. The group must pass Validator first, or nothing
        /// is sent.
        /// </summary>
        private bool SetGroup(string alarms)
        {
            if (!Validator.IsGroupValid(this.CmbSetGroup))
            {
                return false;
            }
            // A null selection sends nothing but still returns true.
            if (this.CmbSetGroup.SelectedValue != null)
            {
                WrapBridgeService.BsSetGroupAlarmClock(CmbSetGroup.SelectedValue.ToString(), alarms);
            }
            return true;
        }

        /// <summary>
        /// Attached again by CmbGroupDropDownOpened after a rebuild. Any later change of the set
        /// group enables Apply.
        /// </summary>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.BtnSetApply.IsEnabled = true;
        }
        #endregion

    }
}
