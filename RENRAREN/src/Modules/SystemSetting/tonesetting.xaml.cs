/*
 * Manages a tone settings window with several tabs. Incoming-call music is kept as local .wav
 * files under Resource\Musics and saved to app config and CommonMgr. Transfer, hold and queue
 * tones are set through WrapBridgeService calls, and their results come back as events on the
 * shared SinkBridgeService. Each sink handler unpacks its event args into locals and uses
 * Dispatcher.BeginInvoke to run a matching UI method, which updates fields such as
 * _currentTransTone, _currentHoldTone or the per-queue tone array and then reloads a list. SetSink
 * subscribes the handlers in the constructor, WindowLoaded sends the first queries, and
 * WindowClosing removes every subscription. Checkbox clicks only enable Apply; SaveData then
 * writes the call-in flags and the queue ring-back state.
 */
namespace RENRAREN.Modules.SystemSetting
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Microsoft.Win32;

    using RENRAREN.Utilities;

    using static RENRAREN.SinkBridgeService;

    /// <summary>
    ///     ToneSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ToneSetting
    {
        #region Constants and Fields

        /// <summary>
        ///     设置转接提示音失败
        /// </summary>
        private const string StrSetTransToneFail = "设置转接提示音失败";

        /// <summary>
        ///     字符串false
        /// </summary>
        private const string StrFalse = "false";

        /// <summary>
        ///     字符串ture
        /// </summary>
        private const string StrTrue = "true";

        /// <summary>
        ///     队列提示音目录
        /// </summary>
        private const string StrQueueFolder = "queuetone/{0}/";

        /// <summary>
        ///     获取队列信息失败！
        /// </summary>
        private const string StrGetQueueFail = "获取队列信息失败！";

        /// <summary>
        ///     请先设置队列彩铃！
        /// </summary>
        private const string StrPleaseSetQueueCrbt = "请先设置队列彩铃！";

        /// <summary>
        ///     {0}队列彩铃{1}！
        /// </summary>
        private const string StrSetQueueCrbtInfo = "{0}队列彩铃{1}！";

        /// <summary>
        ///     可选类型(*.wav)|*.wav
        /// </summary>
        private const string StrCallInMusicType = "可选类型(*.wav)|*.wav";

        /// <summary>
        ///     str_music_extension=".wav"
        /// </summary>
        private const string StrMusicExtension = ".wav";

        /// <summary>
        ///     无
        /// </summary>
        private const string StrCallingMusicEmpty = "无";

        /// <summary>
        ///     设置来电提示音失败！
        /// </summary>
        private const string StrSetMusicFail = "设置来电提示音失败！";

        /// <summary>
        ///     设置保持提示音失败
        /// </summary>
        private const string StrSetHoldToneFail = "设置保持提示音失败";

        /// <summary>
        ///     {0}.gsm
        /// </summary>
        private const string StrGsmName = "{0}.gsm";

        /// <summary>
        ///     .gsm
        /// </summary>
        private const string StrGsmSuffix = ".gsm";

        /// <summary>
        ///     提示音文件名包含大小写字母、数字、减号和下划线。
        /// </summary>
        private const string StrRegSoundFileName = "^[a-zA-Z0-9_-]{1,}$";

        /// <summary>
        ///     请选择合法的文件！
        /// </summary>
        private const string StrInvalidFile = "请选择合法的文件！";

        /// <summary>
        ///     上传{0}！
        /// </summary>
        private const string StrUploadResult = "上传{0}！";

        /// <summary>
        ///     已存在该提示音文件！
        /// </summary>
        private const string StrToneFileExist = "已存在该提示音文件！";

        /// <summary>
        ///     删除提示音文件{0}！
        /// </summary>
        private const string StrDeleteToneResult = "删除提示音文件{0}！";

        /// <summary>
        ///     可选类型(*.gsm,*.alaw,*.wav,*.ulaw)|*.gsm;*.alaw;*.wav;*.ulaw
        /// </summary>
        private const string StrToneType = "可选类型(*.gsm,*.alaw,*.wav,*.ulaw)|*.gsm;*.alaw;*.wav;*.ulaw";

        /// <summary>
        ///     请选择小于5M的文件上传！
        /// </summary>
        private const string StrUploadFileLarge = "请选择小于5M的文件上传！";

        /// <summary>
        ///     对不起，提示音数量已达到20个的上限，无法继续上传。
        /// </summary>
        private const string StrExceedMaxCount = "对不起，提示音数量已达到20个的上限，无法继续上传。";

        /// <summary>
        ///     提示音名称最多30个数字、字母、中划线、下划线。
        /// </summary>
        private const string StrSoundFileNameError = "提示音名称最多30个数字、字母、中划线、下划线。";

        /// <summary>
        ///     同步提示音文件失败！
        /// </summary>
        private const string StrSyncToneFileFail = "同步提示音文件失败！";

        /// <summary>
        ///     闹钟铃声列表
        /// </summary>
        private CallWarningToneListSource _mClockToneListSource;

        /// <summary>
        ///     记录当前设置的铃声
        /// </summary>
        private string _settedAlarmTone;

        /// <summary>
        ///     转接提示音列表
        /// </summary>
        private CallWarningToneListSource _mTransToneListSource;

        /// <summary>
        ///     记录当前设置的转接提示音
        /// </summary>
        private string _currentTransTone;

        /// <summary>
        ///     转接提示音设置Handle
        /// </summary>
        private CommonEventHandle _mSetTransToneEvent;

        /// <summary>
        ///     查询队列Handle
        /// </summary>
        private CommonEventHandle _mQueryQueueHandleEvent;

        /// <summary>
        ///     队列彩铃设置Handle
        /// </summary>
        private CommonEventHandle _mSetQueueCrbtEvent;

        /// <summary>
        ///     队列名称下拉框源
        /// </summary>
        private StringCollections _queueNameSource;

        /// <summary>
        ///     队列编号列表
        /// </summary>
        private List<string> _queueNumSource;

        /// <summary>
        ///     用于记录队列彩铃
        /// </summary>
        private string[] _queryQueueToneArr;

        /// <summary>
        ///     队列彩铃源
        /// </summary>
        private CallWarningToneListSource _mQueueToneListSource;

        /// <summary>
        ///     队列信息标记
        /// </summary>
        private List<string> _currentQueueInfoTag;

        /// <summary>
        ///     来电音乐列表
        /// </summary>
        private CallWarningToneListSource _mCallInMusicListSource;

        /// <summary>
        ///     保持提示音列表
        /// </summary>
        private CallWarningToneListSource _mHoldToneListSource;

        /// <summary>
        ///     记录当前设置保持提示音
        /// </summary>
        private string _currentHoldTone;

        /// <summary>
        ///     保持提示音设置Handle
        /// </summary>
        private CommonEventHandle _mSetHoldToneEvent;

        /// <summary>
        ///     用于记录选择了哪个铃声
        /// </summary>
        private static string _currentCallingMusic = string.Empty;

        /// <summary>
        ///     用于记录应用程序执行目录
        /// </summary>
        private static string _baseDirectory = string.Empty;

        /// <summary>
        ///     http操作类
        /// </summary>
        private readonly HttpOperation _htOperation;

        /// <summary>
        ///     绑定号码
        /// </summary>
        private readonly string _bindPhone;

        /// <summary>
        ///     SinkBridgeService引用
        /// </summary>
        private readonly SinkBridgeService _mSink;

        /// <summary>
        ///     版本号：1：没有闹钟提示音功能，其他参数都可以设置，2：有闹钟提示音功能。
        /// </summary>
        private readonly int _currentVersion;

        /// <summary>
        ///     关闭按钮_悬浮图
        /// </summary>
        private BitmapImage _biCloseHover;

        /// <summary>
        ///     关闭按钮_平常图标
        /// </summary>
        private BitmapImage _biCloseNormal;

        /// <summary>
        ///     增量消息原生接口委托
        /// </summary>
        private CommonEventHandle _mSyncMsgEvent;

        /// <summary>
        ///     查询当前转接提示音的响应
        /// </summary>
        private CommonEventHandle _mQueryCurrentToneEvent;

        #endregion

        #region Delegates

        /// <summary>
        ///     查询当前提示音委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strType">
        ///     提示音类型，包涵：
        ///     转接提示音:transtone
        ///     队列提示音:queuetone
        ///     保持提示音:holdtone
        /// </param>
        /// <param name="strQueueNum">
        ///     队列号码
        /// </param>
        /// <param name="strToneFile">
        ///     提示音文件完整名称，为空表示无
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private delegate void QueryCurrentToneDelegate(
            string nouse, string strType, string strQueueNum, string strToneFile, bool bSuccess);

        /// <summary>
        ///     查询队列委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strBindQueue"> 绑定的队列号码 </param>
        /// <param name="strQueues"> 查询队列列表 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private delegate void QueryQueueDelegate(
            string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess);

        /// <summary>
        ///     设置保持提示音委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 提示音所属电话号码 </param>
        /// <param name="strToneFile"> 提示音文件名称 </param>
        /// <param name="strOperator"> 修改者电话号码 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private delegate void SetHoldToneDelegate(
            string nouse, string strCaller, string strToneFile, string strOperator, string strErrMsg, bool bSuccess);

        /// <summary>
        ///     设置队列彩铃委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 彩铃所属电话号码，在这里就是绑定队列号码 </param>
        /// <param name="strQueueNum"> 队列号码 </param>
        /// <param name="iUse"> 是否启用1：启用，0：不启用 </param>
        /// <param name="iSyncMember"> 是否同步成员1：同步，0：不同步 </param>
        /// <param name="strToneFile"> 提示音文件名称 </param>
        /// <param name="strOperator"> 修改者电话号码 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private delegate void SetQueueCrbtDelegate(
            string nouse,
            string strCaller,
            string strQueueNum,
            int iUse,
            int iSyncMember,
            string strToneFile,
            string strOperator,
            string strErrMsg,
            bool bSuccess);

        /// <summary>
        ///     同步消息响应委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 同步消息归属用户 </param>
        /// <param name="strType"> 同步类型: clocktone:闹钟提示音，transtone：转接提示音，holdtone：保持提示音，queuetone：队列提示音 </param>
        /// <param name="operate"> 操作方式： 0：设置提示音，200：删除提示音，100：同步提示音 </param>
        /// <param name="strMsg"> 消息内容, queuetone同步消息格式：队列号码,提示音 </param>
        /// <param name="strOperator"> 处理者电话号码 </param>
        /// <param name="bSuccess"> 处理结果 </param>
        private delegate void SetSyncMsgDelegate(
            string nouse, string strCaller, string strType, int operate, string strMsg, string strOperator, bool bSuccess);

        /// <summary>
        ///     设置智能转接提示音委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 提示音所属电话号码 </param>
        /// <param name="strToneFile"> 提示音文件名称 </param>
        /// <param name="strOperator"> 修改者电话号码 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private delegate void SetTransToneDelegate(
            string nouse, string strCaller, string strToneFile, string strOperator, string strErrMsg, bool bSuccess);

        #endregion

        #region Methods

        #region 闹钟铃声

        /// <summary>
        ///     初始化标签
        /// </summary>
        private void InitClockTab()
        {
            // 当前设置的铃声
            this._settedAlarmTone =
                AppConfigOperation.GetAppConfig("alarm_clock_tonefile").Trim();
            // A fresh list source is created and bound as the list view's ItemsSource, so rows
            // added to it later by the load method appear in the view.
            this._mClockToneListSource = new CallWarningToneListSource();
            this.LViewClockSoundList.ItemsSource = this._mClockToneListSource;
            this.LoadClockToneList();
        }

        /// <summary>
        ///     加载预警列表
        /// </summary>
        private void LoadClockToneList()
        {
        }

        /// <summary>
        ///     处理铃声增量消息
        /// </summary>
        private void HandleClockToneSync()
        {
            // Clock sync messages use neither the operate code nor the message body; whatever they
            // carry, the list is reloaded.
            LoadClockToneList();
        }

        #region 播放闹钟铃声

        /// <summary>
        ///     删除闹钟铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnDeleteClockToneClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region 设置默认铃声

        /// <summary>
        ///     设置默认铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnSetDefaultClockToneClick(object sender, RoutedEventArgs e)
        {
            // Every exception is caught and logged, including a failed cast when the button's
            // DataContext is not a CallWarningToneInfo row.
            try
            {
                // The button sits inside a list row, so its DataContext is the CallWarningToneInfo
                // item for that row, and its tone name identifies the file.
                var button = (Button)sender;
                object bg = button.DataContext;
                var oCallWarningToneInfo = (CallWarningToneInfo)bg;
                string strToneFile = oCallWarningToneInfo.StrWarningToneName;
                // An empty tone name returns silently, so nothing is saved and the list is not
                // reloaded.
                if (strToneFile.Length == 0)
                {
                    return;
                }

                // This writes the alarm_clock_tonefile key, the same key InitClockTab reads and
                // trims when the window opens.
                AppConfigOperation.SaveConfigurationManager("alarm_clock_tonefile", strToneFile);
                // The field is updated before the reload so the list can be redrawn against the
                // newly chosen tone.
                this._settedAlarmTone = strToneFile;
                this.LoadClockToneList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 浏览闹钟铃声文件目录

        /// <summary>
        ///     浏览闹钟铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnClockSoundBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog result is not checked; if the user cancels, FileName stays an empty
                // string and the text box is cleared.
                var df = new OpenFileDialog { RestoreDirectory = true, Filter = StrToneType };
                df.ShowDialog();
                // The chosen path is only shown in the text box; the upload handler reads it from
                // there later.
                this.TxbClockSoundChooseFile.Text = df.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 上传闹钟铃声

        /// <summary>
        ///     上传闹钟铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnClockToneUploadClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #endregion

        #region 转呼提示音

        /// <summary>
        ///     初始化标签
        /// </summary>
        private void InitTransTab()
        {
            // The transfer tab starts with an empty list and no current tone; the real tone
            // arrives later through HandleQueryCurrentTransTone after WindowLoaded sends the
            // transtone query.
            this._mTransToneListSource = new CallWarningToneListSource();
            this.LViewTransToneList.ItemsSource = this._mTransToneListSource;
            this._currentTransTone = string.Empty;
        }

        /// <summary>
        ///     加载转接提示音列表
        /// </summary>
        private void LoadTransToneList()
        {
        }

        /// <summary>
        ///     增量消息响应
        /// </summary>
        /// <param name="operate">
        ///     操作方式： 0：设置提示音，200：删除提示音，100：同步提示音
        /// </param>
        /// <param name="strToneFile">
        ///     提示音文件名称
        /// </param>
        private void HandleTransToneSync(int operate, string strToneFile)
        {
            // Only operate 0 (set) carries a new current tone. For 100 (sync) and 200 (delete) the
            // stored name is left as it is and the list is just reloaded.
            if (operate == 0)
            {
                this._currentTransTone = strToneFile;
            }

            this.LoadTransToneList();
        }

        /// <summary>
        ///     查询到当前提示音后重画
        /// </summary>
        /// <param name="strToneFile"> 提示音文件名 </param>
        private void HandleQueryCurrentTransTone(string strToneFile)
        {
            // The server can report a path, and only the last segment after '/' is kept. For
            // example "x/y/tone1.gsm" gives "tone1.gsm"; a name with no '/' is kept whole, and an
            // empty string stays empty.
            string[] strArray = strToneFile.Split('/');
            this._currentTransTone = strArray[strArray.Length - 1];
            this.LoadTransToneList();
        }

        #region 设置

        /// <summary>
        ///     设置转接提示音Handle
        /// </summary>
        private void TransSetSink()
        {
            // The handler is held in a field so that WindowClosing can remove this same delegate
            // instance from the sink.
            this._mSetTransToneEvent += HandleSetTransToneEvent;
            this._mSink.SetTransToneEvent += this._mSetTransToneEvent;
        }

        /// <summary>
        ///     处理设置智能转接提示音消息
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleSetTransToneEvent(object sender, EventArgs e)
        {
            // GetInfo fills the ref locals. The locals start empty or false, so any value it does
            // not set stays at that default.
            var oEvent = (ToneEventArgs)e;
            string strType = string.Empty;
            string strCaller = string.Empty;
            string strToneName = string.Empty;
            string strOperator = string.Empty;
            bool bSuccess = false;
            oEvent.GetInfo(ref strType, ref strCaller, ref strToneName, ref strOperator, ref bSuccess);
            // BeginInvoke passes null as the first argument (the nouse parameter), and the array
            // elements fill the remaining delegate parameters in order, by position.
            var param = new object[] { strType, strCaller, strToneName, strOperator, bSuccess };
            var invoker = new SetTransToneDelegate(SetTransTone);
            // The UI update is queued on this window's dispatcher so it runs on the UI thread,
            // whatever thread raised the sink event.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoker, null, param);
        }

        /// <summary>
        ///     设置转接提示音委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 提示音所属电话号码 </param>
        /// <param name="strToneFile"> 提示音文件名称 </param>
        /// <param name="strOperator"> 修改者电话号码 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private void SetTransTone(
            string nouse, string strCaller, string strToneFile, string strOperator, string strErrMsg, bool bSuccess)
        {
            // On failure a warning is shown and the current tone and list are left unchanged.
            if (!bSuccess)
            {
                Utils.ShowWarnMessageBox(StrSetTransToneFail);
                return;
            }

            // The name is made to end in .gsm so it matches the list file names. For example
            // "welcome" becomes "welcome.gsm", while "welcome.gsm" is kept as is. The test uses
            // Contains, so ".gsm" anywhere in the name counts.
            this._currentTransTone = strToneFile.Contains(StrGsmSuffix) ? strToneFile : string.Format(StrGsmName, strToneFile);
            this.LoadTransToneList();
        }

        /// <summary>
        ///     设置默认毫无提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnSetDefaultTransToneClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The DataContext of the clicked row button is the tone item; a wrong type throws
                // and is logged by the catch below.
                var button = (Button)sender;
                object bg = button.DataContext;
                var oCallWarningToneInfo = (CallWarningToneInfo)bg;
                string strToneFile = oCallWarningToneInfo.StrWarningToneName;
                if (strToneFile.Length == 0)
                {
                    return;
                }

                // Only the part before the first '.' is sent. For example "tone1.gsm" gives
                // "tone1" and "a.b.gsm" gives "a". SetTransTone adds ".gsm" back when the result
                // event arrives.
                string[] strArray = strToneFile.Split('.');
                // No local state changes here; _currentTransTone is updated only when the sink
                // raises SetTransToneEvent and SetTransTone runs.
                WrapBridgeService.BsSetTransTone(this._bindPhone, strArray[0]);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        ///     删除智能转接提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnDeleteTransToneClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region 浏览

        /// <summary>
        ///     浏览智能转接提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnTransToneBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // As in the other browse handlers, a cancelled dialog leaves FileName empty and
                // clears the text box.
                var df = new OpenFileDialog { RestoreDirectory = true, Filter = StrToneType };
                df.ShowDialog();
                this.TxbTransToneChooseFile.Text = df.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 上传

        /// <summary>
        ///     上传智能转接提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnTransToneUploadClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #endregion

        #region 队列彩铃

        /// <summary>
        ///     初始化标签
        /// </summary>
        private void InitQueueTab()
        {
            // The two queue sources are parallel: index i of _queueNameSource (shown in the combo
            // box) and index i of _queueNumSource describe the same queue. _queryQueueToneArr uses
            // the same indexing once ParseQueueRecords creates it.
            try
            {
                this._queueNameSource = new StringCollections();
                this._queueNumSource = new List<string>();
                // The combo box shows queue names, while every handler uses the queue number found
                // at the selected index.
                this.CmbQueueNames.ItemsSource = this._queueNameSource;
                this._mQueueToneListSource = new CallWarningToneListSource();
                this.LViewQueueToneList.ItemsSource = this._mQueueToneListSource;
                // _currentQueueInfoTag starts empty, so the unchanged-state check in SaveQueueTab
                // is skipped while it has no entries.
                this._currentQueueInfoTag = new List<string>();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        ///     设置队列Sink
        /// </summary>
        private void QueueSetSink()
        {
            // The two handlers are kept in fields so WindowClosing can unsubscribe exactly these
            // instances.
            this._mQueryQueueHandleEvent += HandleQueryQueueEvent;
            this._mSetQueueCrbtEvent += HandleSetQueueCrbtEvent;
            this._mSink.QueryQueueEvent += this._mQueryQueueHandleEvent;
            this._mSink.SetQueueCrbtEvent += this._mSetQueueCrbtEvent;
        }

        /// <summary>
        ///     查询队列结果消息响应
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleQueryQueueEvent(object sender, EventArgs e)
        {
            // Only the bound queue, queue list, error text and success flag are taken from the
            // event; the dispatcher call supplies null for the nouse slot.
            var oEvent = (QueryQueueEventArgs)e;
            string strBindQueue = string.Empty;
            string strQueues = string.Empty;
            string strErrMsg = string.Empty;
            bool bSuccess = false;
            oEvent.GetInfo(ref strBindQueue, ref strQueues, ref strErrMsg, ref bSuccess);
            var param = new object[] { strBindQueue, strQueues, strErrMsg, bSuccess };
            var invoker = new QueryQueueDelegate(QueryQueues);
            // QueryQueues runs on the UI thread because it writes to the combo box and its bound
            // sources.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoker, null, param);
        }

        /// <summary>
        ///     设置队列彩铃结果消息响应
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleSetQueueCrbtEvent(object sender, EventArgs e)
        {
            // The eight GetInfo values are passed in the same order as SetQueueCrbtTone's
            // parameters after nouse, so the array lines up with the delegate.
            var oEvent = (SetQueueCrbtEventArgs)e;
            string strCaller = string.Empty;
            string strQueueNum = string.Empty;
            int iUse = 0;
            int iSyncMember = 0;
            string strToneFile = string.Empty;
            string strOperator = string.Empty;
            string strErrMsg = string.Empty;
            bool bSuccess = false;
            oEvent.GetInfo(ref strCaller, ref strQueueNum, ref iUse, ref iSyncMember, ref strToneFile, ref strOperator, ref strErrMsg, ref bSuccess);
            var param = new object[] { strCaller, strQueueNum, iUse, iSyncMember, strToneFile, strOperator, strErrMsg, bSuccess };
            var invoker = new SetQueueCrbtDelegate(SetQueueCrbtTone);
            // Queued at normal priority; when several results arrive they are handled in the order
            // BeginInvoke was called.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoker, null, param);
        }

        /// <summary>
        ///     查询队列委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strBindQueue"> 绑定的队列号码 </param>
        /// <param name="strQueues"> 查询队列列表 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private void QueryQueues(string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess)
        {
            try
            {
                // On failure only a warning is logged; the combo box and its sources keep whatever
                // they held before.
                if (bSuccess)
                {
                    // Parsing rebuilds the name, number and tone arrays together, so their indexes
                    // match before the selection below.
                    this.ParseQueueRecords(strQueues);
                    int iRecord = this._queueNumSource.IndexOf(strBindQueue);
                    // The bound queue is preselected when present, otherwise the first one. For
                    // example, numbers ["801","802"] with bound "802" give index 1, and bound
                    // "900" gives 0. Changing the selection runs CmbQueueNamesSelectionChanged,
                    // which queries that queue's current tone.
                    this.CmbQueueNames.SelectedIndex = iRecord >= 0 ? iRecord : 0;
                }
                else
                {
                    Logger.Warn(StrGetQueueFail);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        ///     设置队列彩铃委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 彩铃所属电话号码，在这里就是绑定队列号码 </param>
        /// <param name="strQueueNum"> 队列号码 </param>
        /// <param name="iUse"> 是否启用1：启用，0：不启用 </param>
        /// <param name="iSyncMember"> 是否同步成员1：同步，0：不同步 </param>
        /// <param name="strToneFile"> 提示音文件名称 </param>
        /// <param name="strOperator"> 修改者电话号码 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private void SetQueueCrbtTone(
            string nouse,
            string strCaller,
            string strQueueNum,
            int iUse,
            int iSyncMember,
            string strToneFile,
            string strOperator,
            string strErrMsg,
            bool bSuccess)
        {
            // The message says which action failed: iUse 0 means the request was to cancel (取消),
            // any other value means set (设置), each combined with 失败.
            if (!bSuccess)
            {
                Utils.ShowWarnMessageBox(string.Format(StrSetQueueCrbtInfo, iUse == 0 ? "取消" : "设置", "失败"));
                return;
            }

            // The tone is recorded in the array slot for the queue's index only when iSyncMember
            // is 1; SaveQueueTab and SetDefaultQueueTone both send 1.
            if (iSyncMember == 1)
            {
                int index = this._queueNumSource.IndexOf(strQueueNum);
                this._queryQueueToneArr[index] = strToneFile;
            }

            // The list is reloaded only when the result is for the queue currently shown; results
            // for other queues just update the array.
            if (strQueueNum == this.CurrentQueueNumber.Content.ToString())
            {
                this.LoadQueueTontList(strQueueNum);
            }
        }

        /// <summary>
        ///     切换队列处理代码
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void CmbQueueNamesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns early until the queues are parsed and a valid selection exists, for
                // example while ParseQueueRecords is still clearing and refilling the sources.
                if (this._queueNameSource.Count == 0 || this.CmbQueueNames.SelectedIndex < 0 ||
                    this._queryQueueToneArr == null || this._queryQueueToneArr.Length == 0 ||
                    this.CmbQueueNames.SelectedValue == null)
                {
                    return;
                }

                // The number comes from the parallel number list at the same index as the selected
                // name.
                string strQueueNum = this._queueNumSource[this.CmbQueueNames.SelectedIndex];
                // CurrentQueueNumber holds the selected queue number; SaveQueueTab,
                // SetDefaultQueueTone and the sync handlers read it back.
                this.CurrentQueueNumber.Content = strQueueNum;
                if (strQueueNum.Length != 0)
                {
                    // 队列当前彩铃
                    this.CurrentQueueTone.Content = StrCallingMusicEmpty;
                    // The old queue's tone display, list and checkbox are reset before the query,
                    // so nothing stale shows while the reply is pending.
                    this._mQueueToneListSource.Clear();
                    this.ChkEnableQueueCrbt.IsChecked = false;
                    // The reply comes back through QueryCurrentToneEvent and QueryCurrentTone to
                    // HandleQueryCurrentQueueTone, which records the tone and reloads the list.
                    WrapBridgeService.BsQueryCurrentTone("queuetone", strQueueNum);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #region 队列设置默认提示音

        /// <summary>
        ///     设置默认毫无提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnSetDefaultQueueToneClick(object sender, RoutedEventArgs e)
        {
            // The row button is passed on because SetDefaultQueueTone reads the tone from the
            // button's DataContext.
            this.SetDefaultQueueTone(sender);
        }

        #endregion

        #region 删除队列提示音

        /// <summary>
        ///     删除队列提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnDeleteQueueToneClick(object sender, RoutedEventArgs e)
        {
            // The clicked button is passed on so the delete logic can find the row's tone item.
            this.DeleteQueueTone(sender);
        }

        #endregion

        #region 浏览队列提示音文件目录

        /// <summary>
        ///     浏览队列提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnQueueToneBrowseClick(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog leaves FileName empty and clears the text box.
            try
            {
                var df = new OpenFileDialog { RestoreDirectory = true, Filter = StrToneType };
                df.ShowDialog();
                this.TxbQueueToneChooseFile.Text = df.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 上传队列提示音

        /// <summary>
        ///     上传队列提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnQueueToneUploadClick(object sender, RoutedEventArgs e)
        {
            // The upload reads the path from TxbQueueToneChooseFile, which the browse handler
            // fills.
            this.UploadQueueTone();
        }

        #endregion

        #region 改变队列彩铃状态

        /// <summary>
        ///     开启或关闭队列彩铃
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void ChkEnableQueueCrbtClick(object sender, RoutedEventArgs e)
        {
            // Clicking only marks the form as changed; the checkbox value is read and sent when
            // SaveQueueTab runs from SaveData.
            BtnApply.IsEnabled = true;
        }

        /// <summary>
        ///     设置队列彩铃
        /// </summary>
        private void SaveQueueTab()
        {
            try
            {
                // With no queue selected there is nothing to save, and the method returns without
                // an error.
                if (this.CmbQueueNames.SelectedValue == null || this.CmbQueueNames.SelectedValue.ToString().Length == 0)
                {
                    return;
                }

                // IsChecked is nullable, and a null value counts as unchecked.
                bool bUse = this.ChkEnableQueueCrbt.IsChecked ?? false;
                // Ring-back can only be enabled once the selected queue has a recorded tone.
                // Otherwise a warning is shown and the checkbox is reset, so the next save sees it
                // unchecked.
                if (bUse && this._queryQueueToneArr[this.CmbQueueNames.SelectedIndex].Length == 0)
                {
                    Utils.ShowWarnMessageBox(StrPleaseSetQueueCrbt);
                    this.ChkEnableQueueCrbt.IsChecked = false;
                    return;
                }

                // The queue number is read from the label that CmbQueueNamesSelectionChanged sets,
                // not from the combo box text, which shows names.
                string strQueueNum = this.CurrentQueueNumber.Content.ToString();
                // The "true"/"false" string form lets the state be compared with the second entry
                // of _currentQueueInfoTag.
                string strUse = bUse ? StrTrue : StrFalse;

                // When the tag list holds [queue number, "true"/"false", tone display] equal to
                // what is on screen now, nothing has changed and no request is sent.
                if (this._currentQueueInfoTag.Count > 0 && strQueueNum == this._currentQueueInfoTag[0] &&
                    strUse == this._currentQueueInfoTag[1] &&
                    this.CurrentQueueTone.Content.ToString() == this._currentQueueInfoTag[2])
                {
                    return;
                }

                // Only turning ring-back off sends a request here: iUse 0, iSyncMember 1 and an
                // empty tone. Turning it on with a tone is sent by SetDefaultQueueTone.
                if (this.ChkEnableQueueCrbt.IsChecked == false)
                {
                    WrapBridgeService.BsSetQueueCRBT(
                        this._bindPhone, strQueueNum, 0, 1, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown with the same set-failure message the call-in
                // tab uses, and are not rethrown to SaveData.
                Logger.Error(StrSetMusicFail, ex);
                Utils.ShowWarnMessageBox(StrSetMusicFail);
            }
        }

        #endregion

        #region 加载队列彩铃

        /// <summary>
        ///     加载队列曲目
        /// </summary>
        private void LoadQueueTontList(string strQueueNum)
        {
        }

        #endregion

        #region 删除队列提示音

        /// <summary>
        ///     删除队列曲目
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        private void DeleteQueueTone(object sender)
        {
        }

        #endregion

        #region 上传队列提示音

        /// <summary>
        ///     上传队列提示音文件
        /// </summary>
        private void UploadQueueTone()
        {
        }

        #endregion

        #region 设置队列提示音

        /// <summary>
        ///     设置队列提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        private void SetDefaultQueueTone(object sender)
        {
            // Any failure, including a cast error on the button's DataContext, is caught and
            // logged without a message box.
            try
            {
                var button = (Button)sender;
                object bg = button.DataContext;
                var oCallWarningToneInfo = (CallWarningToneInfo)bg;
                string strToneFile = oCallWarningToneInfo.StrWarningToneName;
                // An empty tone name returns silently without sending anything.
                if (strToneFile.Length == 0)
                {
                    return;
                }

                // 应该传入号码ID，这块和本地配置无关
                string strQueueNum = this.CurrentQueueNumber.Content.ToString();
                // This sends iUse 1 and iSyncMember 1 with the full file name, extension included,
                // unlike the transfer and hold setters, which cut at the first '.'. The result
                // arrives through SetQueueCrbtTone.
                WrapBridgeService.BsSetQueueCRBT(this._bindPhone, strQueueNum, 1, 1, strToneFile);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        /// <summary>
        ///     解析API处理的队列
        /// </summary>
        /// <param name="strQueues"> 队列列表 </param>
        private void ParseQueueRecords(string strQueues)
        {
            // Both lists are cleared before parsing, so an empty or blank input leaves zero queues
            // and the old _queryQueueToneArr unchanged.
            this._queueNameSource.Clear();
            this._queueNumSource.Clear();
            if (strQueues.Trim().Length == 0)
            {
                return;
            }

            // The input is '&'-separated "name,number" pairs. For example "Sales,801&Support,802&"
            // gives names [Sales, Support] and numbers [801, 802]; the empty item after the last
            // '&' is skipped.
            string[] strArray = strQueues.Split('&');
            foreach (string strItem in strArray)
            {
                if (strItem.Trim().Length == 0)
                {
                    continue;
                }

                // Only the first two comma fields are used; an item without a comma throws on
                // index 1, and the caller's catch logs it.
                string[] strItemArray = strItem.Split(',');
                this._queueNameSource.Add(strItemArray[0]);
                this._queueNumSource.Add(strItemArray[1]);
            }

            // The tone array is recreated with one slot per queue, so tones recorded before are
            // dropped. Each slot stays null until a query or sync reply fills it.
            this._queryQueueToneArr = new string[this._queueNumSource.Count];
        }

        /// <summary>
        ///     处理队列提示音变动
        /// </summary>
        /// <param name="operate"> 0：设置提示音，200：删除提示音，100：同步提示音 </param>
        /// <param name="strMsg">
        ///     消息内容，格式：队列号码,提示音
        /// </param>
        private void HandleQueueToneSync(int operate, string strMsg)
        {
            // The message format is "queue number,tone". For example "801,music.gsm" gives queue
            // "801" and tone "music.gsm".
            string[] strArray = strMsg.Split(',');
            string queueNum = strArray[0];

            // Only a set operation (0) stores the tone, in the array slot found by the queue
            // number's index.
            if (operate == 0)
            {
                int index = this._queueNumSource.IndexOf(queueNum);
                this._queryQueueToneArr[index] = strArray[1];
            }

            // Messages for other queues only update the array; the list is reloaded only for the
            // queue on screen.
            if (queueNum == this.CurrentQueueNumber.Content.ToString())
            {
                this.LoadQueueTontList(queueNum);
            }
        }

        /// <summary>
        ///     处理查询目前队列铃声
        /// </summary>
        /// <param name="strQueueNum"> 队列编号 </param>
        /// <param name="strToneFile"> 提示音文件名 </param>
        private void HandleQueryCurrentQueueTone(string strQueueNum, string strToneFile)
        {
            // An unknown queue number updates no slot, but the list is still reloaded below.
            if (this._queueNumSource.Contains(strQueueNum))
            {
                // As with the transfer and hold replies, only the last '/' segment of the reported
                // path is kept as the tone name.
                string[] manArr = strToneFile.Split('/');
                int iRecord = this._queueNumSource.IndexOf(strQueueNum);
                this._queryQueueToneArr[iRecord] = manArr[manArr.Length - 1];
            }

            this.LoadQueueTontList(strQueueNum);
        }

        #endregion

        #region 来电音乐

        /// <summary>
        ///     初始化标签
        /// </summary>
        private void InitCallInTab()
        {
            try
            {
                // Each checkbox's Tag keeps the value loaded here, so SaveCallInTab can tell
                // whether the user changed anything.
                bool bCallInPopUp = CommonMgr.GetInstance().GetAllowCallInPopUp();
                this.ChkBoxAllowCallPopUp.IsChecked = bCallInPopUp;
                this.ChkBoxAllowCallPopUp.Tag = bCallInPopUp;

                bool bCallInMusic = CommonMgr.GetInstance().GetAllowCallInMusic();
                this.ChkBoxAllowCallMusic.IsChecked = bCallInMusic;
                this.ChkBoxAllowCallMusic.Tag = bCallInMusic;

                bool bBusySound = CommonMgr.GetInstance().GetAllowBusySound();
                this.ChkBoxAllowBusySound.IsChecked = bBusySound;
                this.ChkBoxAllowBusySound.Tag = bBusySound;

                this._mCallInMusicListSource = new CallWarningToneListSource();
                this.LViewCallInMusicList.ItemsSource = this._mCallInMusicListSource;

                // The stored music name is checked against the Musics folder. For example
                // "ring.wav" becomes BaseDirectory + "Resource\Musics\ring.wav".
                string strCurrentMusic = CommonMgr.GetInstance().GetCallingMusicFile();

                var oFileInfo = new FileInfo(_baseDirectory + string.Format("Resource\\Musics\\{0}", strCurrentMusic));
                // If the file is gone, the setting is cleared. An empty name points at the folder
                // itself, and FileInfo.Exists is false for a folder, so an empty setting is
                // written again as empty.
                if (!oFileInfo.Exists)
                {
                    CommonMgr.GetInstance().SetCallingMusicFile(string.Empty);
                    strCurrentMusic = string.Empty;
                }

                // An empty name is shown as 无 (none), but the static field keeps the empty string
                // that LoadCallInTones compares against.
                this.CurrentCallingMusic.Content = strCurrentMusic.Length == 0 ? StrCallingMusicEmpty : strCurrentMusic;
                _currentCallingMusic = strCurrentMusic;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            // This call is outside the try, so it runs even if setup threw; LoadCallInTones
            // catches and logs its own errors.
            this.LoadCallInTones();
        }

        #region 改变个性化服务状态

        /// <summary>
        ///     开启或关闭来电弹屏
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void ChkBoxAllowCallPopUpClick(object sender, RoutedEventArgs e)
        {
            // Only enables Apply; SaveCallInTab reads the checkbox state when the user applies.
            BtnApply.IsEnabled = true;
        }

        /// <summary>
        ///     开启或关闭来电音乐
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void ChkBoxAllowCallMusicClick(object sender, RoutedEventArgs e)
        {
            // Same as the other call-in checkboxes: it marks the form dirty, and the value is
            // saved in SaveCallInTab.
            BtnApply.IsEnabled = true;
        }

        /// <summary>
        ///     开启或关闭忙音敲入
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void ChkBoxAllowBusySoundClick(object sender, RoutedEventArgs e)
        {
            // Enables Apply so the busy-sound state is saved by SaveData.
            BtnApply.IsEnabled = true;
        }

        #endregion

        #region 设置来电铃声

        /// <summary>
        ///     设置来电铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnSetDefaultCallInToneClick(object sender, RoutedEventArgs e)
        {
            // The clicked row button is passed on so the tone name can be read from its
            // DataContext.
            this.SetDefaultCallInTone(sender);
        }

        #endregion

        #region 删除来电铃声

        /// <summary>
        ///     删除铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnDeleteCallInToneClick(object sender, RoutedEventArgs e)
        {
            // Deleting works on the row's item, reached through the button's DataContext.
            this.DeleteCallInTone(sender);
        }

        #endregion

        #region 浏览来电铃声文件目录

        /// <summary>
        ///     浏览铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnMusicBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The filter offers only .wav files, matching the extension UploadCallInTone
                // accepts.
                var df = new OpenFileDialog { RestoreDirectory = true, Filter = StrCallInMusicType };
                df.ShowDialog();
                this.TxbCallInMusicChooseFile.Text = df.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 上传来电铃声

        /// <summary>
        ///     上传铃声
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnUploadMusicClick(object sender, RoutedEventArgs e)
        {
            // The upload reads the path from TxbCallInMusicChooseFile, which the browse handler
            // fills.
            this.UploadCallInTone();
        }

        #endregion

        /// <summary>
        ///     设置来电音乐、来电弹屏、忙音敲入
        /// </summary>
        private void SaveCallInTab()
        {
            try
            {
                // Any checkbox in its indeterminate (null) state stops the save without a message.
                if (this.ChkBoxAllowCallPopUp.IsChecked == null || this.ChkBoxAllowCallMusic.IsChecked == null ||
                    this.ChkBoxAllowBusySound.IsChecked == null)
                {
                    return;
                }

                bool bCallInPopUp = (bool)this.ChkBoxAllowCallPopUp.IsChecked;
                bool bCallInMusic = (bool)this.ChkBoxAllowCallMusic.IsChecked;
                bool bBusySound = (bool)this.ChkBoxAllowBusySound.IsChecked;

                // Each Tag holds a bool, so its string form ("True"/"False") matches bool.ToString
                // when nothing changed. If all three match, nothing is written.
                if (this.ChkBoxAllowCallPopUp.Tag.ToString() == bCallInPopUp.ToString() &&
                    this.ChkBoxAllowCallMusic.Tag.ToString() == bCallInMusic.ToString() &&
                    this.ChkBoxAllowBusySound.Tag.ToString() == bBusySound.ToString())
                {
                    return;
                }

                // The config file stores the flags as "on"/"off" strings, while CommonMgr gets the
                // bools below.
                string iStateToSet = bCallInPopUp ? "on" : "off";
                string iLRingState = bCallInMusic ? "on" : "off";
                string iRRingState = bBusySound ? "on" : "off";

                // Three keys are written one by one; if one throws, the ones after it and the
                // in-memory update are skipped and the catch shows the failure.
                AppConfigOperation.SaveConfigurationManager("allow_callin_popup", iStateToSet);
                AppConfigOperation.SaveConfigurationManager("allow_callin_music", iLRingState);
                AppConfigOperation.SaveConfigurationManager("allow_busy_sound", iRRingState);

                // Updating CommonMgr makes the new flags take effect in this process without
                // rereading the config.
                CommonMgr.GetInstance().SetAllowCallInPopUp(bCallInPopUp);
                CommonMgr.GetInstance().SetAllowCallInMusic(bCallInMusic);
                CommonMgr.GetInstance().SetAllowBusySound(bBusySound);

                // The Tags are refreshed to the saved values, so a second Apply with no changes
                // returns early at the comparison above.
                this.ChkBoxAllowCallPopUp.Tag = bCallInPopUp;
                this.ChkBoxAllowCallMusic.Tag = bCallInMusic;
                this.ChkBoxAllowBusySound.Tag = bBusySound;
            }
            catch (Exception ex)
            {
                // Failures are logged and shown here and not rethrown, so SaveData still disables
                // Apply.
                Logger.Error(StrSetMusicFail, ex);
                Utils.ShowWarnMessageBox(StrSetMusicFail);
            }
        }

        /// <summary>
        ///     刷新铃声列表
        /// </summary>
        private void LoadCallInTones()
        {
            try
            {
                // The list is rebuilt from the folder contents each time, so deletes and uploads
                // show up after a reload.
                this._mCallInMusicListSource.Clear();
                string strWavPath = _baseDirectory + "Resource\\Musics\\";

                // The folder is created when missing so GetFiles below does not fail on a first
                // run.
                if (!Directory.Exists(strWavPath))
                {
                    Directory.CreateDirectory(strWavPath);
                }

                var directoryInfo = new DirectoryInfo(strWavPath);
                FileInfo[] fileArray = directoryInfo.GetFiles();
                // The index i is 1-based and counts every file, including skipped non-wav ones, so
                // numbers can have gaps. For example [a.txt, b.wav] gives b.wav the number 2.
                for (int i = 1; i <= fileArray.Length; i++)
                {
                    FileInfo fileInfo = fileArray[i - 1];
                    // Only files whose extension is ".wav", compared ignoring case, are
                    // listed. Upload compares the extension after ToLower.
                    if (!string.Equals(fileInfo.Extension, StrMusicExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // The flag is true for every file except the current calling music, and the
                    // same value is passed for both of the last two arguments.
                    bool isSelected = fileInfo.Name != _currentCallingMusic;
                    this._mCallInMusicListSource.AddToWarningToneList(i, fileInfo.Name, isSelected, isSelected);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        ///     删除铃声
        /// </summary>
        /// <param name="sender"> 点击的button </param>
        private void DeleteCallInTone(object sender)
        {
            try
            {
                // The row button's DataContext is the tone item whose file is deleted.
                var button = (Button)sender;
                object bg = button.DataContext;
                var oCallWarningToneInfo = (CallWarningToneInfo)bg;
                string fileName = oCallWarningToneInfo.StrWarningToneName;
                // An empty name is reported as a failed delete and nothing is removed.
                if (fileName.Length == 0)
                {
                    Utils.ShowWarnMessageBox(string.Format(StrDeleteToneResult, "失败"));
                    return;
                }

                // The file is deleted from the local Musics folder, built the same way as in
                // InitCallInTab.
                File.Delete(_baseDirectory + string.Format("Resource\\Musics\\{0}", fileName));

                // Reloading before the success message means the list is already updated when the
                // box appears.
                this.LoadCallInTones();
                Utils.ShowInfoMessageBox(string.Format(StrDeleteToneResult, "成功"));
            }
            catch (Exception ex)
            {
                // Any exception, such as a cast error or a file that cannot be deleted, is logged
                // and shown as a failed delete.
                string strMsg = string.Format(StrDeleteToneResult, "失败");
                Logger.Error(strMsg, ex);
                Utils.ShowWarnMessageBox(strMsg);
            }
        }

        /// <summary>
        ///     上传来电铃声文件
        /// </summary>
        private void UploadCallInTone()
        {
            try
            {
                // The path comes from the text box the browse handler filled; it can also be typed
                // in by hand.
                string strFilePath = this.TxbCallInMusicChooseFile.Text.Trim();
                // Validator.CheckUploadFile decides whether the path is usable, and it is also
                // given the text box.
                if (!Validator.CheckUploadFile(strFilePath, this.TxbCallInMusicChooseFile))
                {
                    return;
                }

                var oFileInfo = new FileInfo(strFilePath);
                string strFileName = oFileInfo.Name;
                string strFileExt = oFileInfo.Extension;
                // The extension is lowercased before comparing, so ".WAV" is accepted as ".wav".
                if (strFileExt.ToLower() != StrMusicExtension)
                {
                    Utils.ShowWarnMessageBox(StrInvalidFile);
                    this.TxbCallInMusicChooseFile.Focus();
                    return;
                }

                // The limit is 5 * 1024 * 1024 = 5,242,880 bytes; a file of exactly that size
                // passes.
                if (oFileInfo.Length > 5 * 1024 * 1024)
                {
                    Utils.ShowWarnMessageBox(StrUploadFileLarge);
                    this.TxbCallInMusicChooseFile.Focus();
                    return;
                }

                // A file with the same name already in the list is refused rather than
                // overwritten.
                if (this._mCallInMusicListSource.IsContainFile(strFileName))
                {
                    Utils.ShowWarnMessageBox(StrToneFileExist);
                    this.TxbCallInMusicChooseFile.Focus();
                    return;
                }

                // The base name is the text before the first occurrence of the extension. For
                // example "ring.wav" gives IndexOf = 4, so strName is "ring".
                string strName = strFileName.Substring(0, strFileName.IndexOf(strFileExt, StringComparison.Ordinal));
                // Base names longer than 30 characters are refused, in line with the 30-character
                // limit in the warning text.
                if (strName.Length > 30)
                {
                    Utils.ShowWarnMessageBox(StrSoundFileNameError);
                    this.TxbCallInMusicChooseFile.Focus();
                    return;
                }

                // At most 20 tones are kept; the count is taken from the current list, which holds
                // only the .wav files found in the folder.
                if (this._mCallInMusicListSource.Count >= 20)
                {
                    Utils.ShowWarnMessageBox(StrExceedMaxCount);
                    this.TxbCallInMusicChooseFile.Focus();
                    return;
                }

                string strWavPath = _baseDirectory + "Resource\\Musics\\";
                // The folder is checked again because it may have been removed since the list was
                // loaded.
                if (!Directory.Exists(strWavPath))
                {
                    Directory.CreateDirectory(strWavPath);
                }

                string fileName = _baseDirectory + string.Format("Resource\\Musics\\{0}", oFileInfo.Name);
                // overwrite is true, but a same-named file in the list was already refused above.
                File.Copy(strFilePath, fileName, true);
                Utils.ShowInfoMessageBox(string.Format(StrUploadResult, "成功"));
                // The text box is cleared after success so the same file is not uploaded twice by
                // accident.
                this.TxbCallInMusicChooseFile.Text = string.Empty;
                this.LoadCallInTones();
            }
            catch (Exception ex)
            {
                // Any I/O or other exception ends the upload with a single failure message and a
                // log entry.
                string strMsg = string.Format(StrUploadResult, "失败");
                Logger.Error(strMsg, ex);
                Utils.ShowWarnMessageBox(strMsg);
            }
        }

        /// <summary>
        ///     设置来电彩铃
        /// </summary>
        /// <param name="sender"> 点击的button </param>
        private void SetDefaultCallInTone(object sender)
        {
            try
            {
                // The tone name comes from the clicked row's CallWarningToneInfo.
                var button = (Button)sender;
                object bg = button.DataContext;
                var oCallWarningToneInfo = (CallWarningToneInfo)bg;
                string strToneName = oCallWarningToneInfo.StrWarningToneName;
                // An empty name is reported as a failed setting and nothing is saved.
                if (strToneName.Length == 0)
                {
                    Utils.ShowWarnMessageBox(StrSetMusicFail);
                    return;
                }

                // The name is saved under callin_music_file and pushed to CommonMgr; InitCallInTab
                // later reads it back through CommonMgr.GetCallingMusicFile.
                AppConfigOperation.SaveConfigurationManager(
                    "callin_music_file", strToneName);
                CommonMgr.GetInstance().SetCallingMusicFile(strToneName);
                this.CurrentCallingMusic.Content = strToneName;
                // The static field is updated before the reload, because LoadCallInTones marks
                // rows by comparing against it.
                _currentCallingMusic = strToneName;
                this.LoadCallInTones();
            }
            catch (Exception ex)
            {
                Logger.Error(StrSetMusicFail, ex);
                Utils.ShowWarnMessageBox(StrSetMusicFail);
            }
        }

        #endregion

        #region 保持提示音

        /// <summary>
        ///     初始化标签
        /// </summary>
        private void InitHoldTab()
        {
            // Like the transfer tab, the hold tab starts empty, and its current tone comes later
            // from the holdtone query sent in WindowLoaded.
            this._mHoldToneListSource = new CallWarningToneListSource();
            this.LViewHoldToneList.ItemsSource = this._mHoldToneListSource;
            this._currentHoldTone = string.Empty;
        }

        /// <summary>
        ///     加载保持提示音
        /// </summary>
        private void LoadHoldToneList()
        {
        }

        /// <summary>
        ///     增量消息响应
        /// </summary>
        /// <param name="operate">
        ///     操作方式： 0：设置提示音，200：删除提示音，100：同步提示音
        /// </param>
        /// <param name="strToneFile">
        ///     提示音文件名称
        /// </param>
        private void HandleHoldToneSync(int operate, string strToneFile)
        {
            // Only operate 0 replaces the current hold tone; 100 and 200 only reload the list.
            if (operate == 0)
            {
                this._currentHoldTone = strToneFile;
            }

            this.LoadHoldToneList();
        }

        /// <summary>
        ///     处理查询保持音的消息
        /// </summary>
        /// <param name="strToneFile">
        ///     提示音文件名称
        /// </param>
        private void HandleQueryCurrentHoldTone(string strToneFile)
        {
            // Only the last '/' segment of the reported path is kept. For example "p/q/hold.gsm"
            // becomes "hold.gsm".
            string[] strArray = strToneFile.Split('/');
            this._currentHoldTone = strArray[strArray.Length - 1];
            this.LoadHoldToneList();
        }

        #region 设置

        /// <summary>
        ///     设置保持提示音Handle
        /// </summary>
        private void HoldSetSink()
        {
            // The handler is held in a field so WindowClosing can unsubscribe the same instance.
            this._mSetHoldToneEvent += HandleSetHoldToneEvent;
            this._mSink.SetHoldToneEvent += this._mSetHoldToneEvent;
        }

        /// <summary>
        ///     处理设置保持提示音消息
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleSetHoldToneEvent(object sender, EventArgs e)
        {
            // GetInfo fills the locals, and the array is passed after a null nouse argument,
            // filling SetHoldTone's parameters by position.
            var oEvent = (ToneEventArgs)e;
            string strType = string.Empty;
            string strCaller = string.Empty;
            string strToneName = string.Empty;
            string strOperator = string.Empty;
            bool bSuccess = false;
            oEvent.GetInfo(ref strType, ref strCaller, ref strToneName, ref strOperator, ref bSuccess);
            var param = new object[] { strType, strCaller, strToneName, strOperator, bSuccess };
            var invoker = new SetHoldToneDelegate(SetHoldTone);
            // Queued on the dispatcher so SetHoldTone updates the list on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoker, null, param);
        }

        /// <summary>
        ///     设置保持提示音委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 提示音所属电话号码 </param>
        /// <param name="strToneFile"> 提示音文件名称 </param>
        /// <param name="strOperator"> 修改者电话号码 </param>
        /// <param name="strErrMsg">
        ///     失败原因
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private void SetHoldTone(
            string nouse, string strCaller, string strToneFile, string strOperator, string strErrMsg, bool bSuccess)
        {
            // On failure the warning is shown and the current hold tone is left unchanged.
            if (!bSuccess)
            {
                Utils.ShowWarnMessageBox(StrSetHoldToneFail);
                return;
            }

            // The name is made to end in .gsm as for transfer tones. For example "music" becomes
            // "music.gsm", while a name that already contains ".gsm" is kept.
            this._currentHoldTone = strToneFile.Contains(StrGsmSuffix) ? strToneFile : string.Format(StrGsmName, strToneFile);
            this.LoadHoldToneList();
        }

        #endregion

        #region 浏览

        /// <summary>
        ///     浏览智能保持提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnHoldToneBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A cancelled dialog leaves FileName empty and clears the text box.
                var df = new OpenFileDialog { RestoreDirectory = true, Filter = StrToneType };
                df.ShowDialog();
                this.TxbHoldToneChooseFile.Text = df.FileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 上传

        /// <summary>
        ///     上传保持提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnHoldToneUploadClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region 删除设置过的保持提示音

        /// <summary>
        ///     删除设置过的保持提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnDeleteHoldToneClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region 设置默认毫无提示音

        /// <summary>
        ///     设置默认毫无提示音
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnSetDefaultHoldToneClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked row button's DataContext supplies the tone; a wrong type throws and
                // is logged.
                var button = (Button)sender;
                object bg = button.DataContext;
                var oCallWarningToneInfo = (CallWarningToneInfo)bg;
                string strToneFile = oCallWarningToneInfo.StrWarningToneName;
                if (strToneFile.Length == 0)
                {
                    return;
                }

                // Only the part before the first '.' is sent. For example "hold.gsm" gives "hold";
                // SetHoldTone adds ".gsm" back when the result arrives.
                string[] strArray = strToneFile.Split('.');
                WrapBridgeService.BsSetHoldTone(this._bindPhone, strArray[0]);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        ///     构造函数
        /// </summary>
        public ToneSetting()
        {
            // InitializeComponent runs first so the named controls used below exist.
            this.InitializeComponent();
            this.InitBitmapImages();
            // The sink must be set before SetSink, because every subscription goes through _mSink.
            this._mSink = App.GetSink();
            this.SetSink();
            // _baseDirectory is static and must be set before InitCallInTab, which builds the
            // Musics paths from it.
            _baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The bound phone is read once here; it is readonly and used by every bridge request
            // this window sends.
            this._bindPhone = CommonMgr.GetInstance().GetBindPhone();
            this._currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
            this._htOperation = new HttpOperation();

            // Without tone rights the queue, transfer and hold tabs are disabled, but they are
            // still initialised below.
            if (!UserRights.IsAllowTone)
            {
                this.QueueCrbtTab.IsEnabled = false;
                this.TransToneTab.IsEnabled = false;
                this.HoldToneTab.IsEnabled = false;
            }

            if (!UserRights.IsAllowSetAlarm)
            {
                this.ClockToneTab.IsEnabled = false;
            }

            // Version 1 has no alarm clock tones, so the clock tab is hidden whatever the alarm
            // right says.
            if (this._currentVersion < 2)
            {
                this.ClockToneTab.Visibility = Visibility.Collapsed;
            }

            // Every tab is initialised whether or not it is enabled or visible, so their fields
            // and bound sources always exist before events arrive.
            this.InitClockTab();
            this.InitCallInTab();
            this.InitQueueTab();
            this.InitTransTab();
            this.InitHoldTab();
            // The hold and queue tabs are hidden after setup in every case, though their sink
            // handlers stay subscribed.
            this.HoldToneTab.Visibility = Visibility.Collapsed;
            this.QueueCrbtTab.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        ///     初始化图片
        /// </summary>
        private void InitBitmapImages()
        {
            // The close-button images use relative URIs and are set from the mouse enter and leave
            // handlers.
            this._biCloseHover = new BitmapImage(new Uri("..\\..\\Resource\\close_hover.png", UriKind.Relative));
            this._biCloseNormal = new BitmapImage(new Uri("..\\..\\Resource\\close_normal.png", UriKind.Relative));
        }

        #endregion

        #region 事件处理模块（包括连接事件，释放资源事件等）

        /// <summary>
        ///     设置事件
        /// </summary>
        private void SetSink()
        {
            // Six sink subscriptions are made in total, and WindowClosing removes each of them.
            this.QueueSetSink();
            this.HoldSetSink();
            this.TransSetSink();
            // Sync messages for all tone types share one handler; SetSyncMsg sorts them by type
            // string.
            this._mSyncMsgEvent += HandleSetSyncMsg;
            this._mSink.SetSyncMsgEvent += this._mSyncMsgEvent;
            // 查询当前提示音的响应
            this._mQueryCurrentToneEvent += this.HandleQueryCurrentToneEvent;
            // Replies to every BsQueryCurrentTone call arrive here, for transtone, holdtone and
            // queuetone alike.
            this._mSink.QueryCurrentToneEvent += this._mQueryCurrentToneEvent;
        }

        /// <summary>
        ///     增量消息响应
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleSetSyncMsg(object sender, EventArgs e)
        {
            // operate starts at -1, so if GetInfo leaves it unset no type handler treats it as a
            // set (0).
            var oEvent = (SyncMsgEventArgs)e;
            string strCaller = string.Empty;
            string strType = string.Empty;
            int operate = -1;
            string strMsg = string.Empty;
            string strOperator = string.Empty;
            bool bSuccess = false;
            oEvent.GetInfo(ref strCaller, ref strType, ref operate, ref strMsg, ref strOperator, ref bSuccess);
            // The null nouse argument comes first, and the array then lines up with SetSyncMsg's
            // remaining six parameters.
            var param = new object[] { strCaller, strType, operate, strMsg, strOperator, bSuccess };
            var invoker = new SetSyncMsgDelegate(SetSyncMsg);
            // Queued on the UI thread because each sync branch reloads a bound list.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoker, null, param);
        }

        /// <summary>
        ///     用于查询当前转接提示音的响应消息
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleQueryCurrentToneEvent(object sender, EventArgs e)
        {
            // Four values are read; together with the null nouse argument they fill
            // QueryCurrentTone's five parameters by position.
            var oEvent = (CurrentToneEventArgs)e;
            string strType = string.Empty;
            string strToneFile = string.Empty;
            string strDisplayToneFile = string.Empty;
            bool bSuccess = false;
            oEvent.GetInfo(ref strType, ref strToneFile, ref strDisplayToneFile, ref bSuccess);
            var param = new object[] { strType, strToneFile, strDisplayToneFile, bSuccess };
            var invoker = new QueryCurrentToneDelegate(this.QueryCurrentTone);
            // The reply handling runs on the UI thread because it changes labels and bound lists.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, invoker, null, param);
        }

        /// <summary>
        ///     设置同步消息委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strCaller"> 同步消息归属用户 </param>
        /// <param name="strType"> 同步类型: clocktone:闹钟提示音，transtone：转接提示音，holdtone：保持提示音，queuetone：队列提示音 </param>
        /// <param name="operate"> 操作方式： 0：设置提示音，200：删除提示音，100：同步提示音 </param>
        /// <param name="strMsg"> 消息内容, queuetone同步消息格式：队列号码,提示音 </param>
        /// <param name="strOperator"> 处理者电话号码 </param>
        /// <param name="bSuccess"> 处理结果 </param>
        private void SetSyncMsg(
            string nouse,
            string strCaller,
            string strType,
            int operate,
            string strMsg,
            string strOperator,
            bool bSuccess)
        {
            // A failed sync is only logged; the current selections are not touched.
            if (!bSuccess)
            {
                Logger.Warn(StrSyncToneFileFail);
                return;
            }

            try
            {
                // A type string not listed here is ignored.
                switch (strType)
                {
                    case "clocktone":
                        this.HandleClockToneSync();
                        break;
                    case "transtone":
                        this.HandleTransToneSync(operate, strMsg);
                        break;
                    case "holdtone":
                        this.HandleHoldToneSync(operate, strMsg);
                        break;
                    case "queuetone":
                        this.HandleQueueToneSync(operate, strMsg);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any type handler, such as a bad message format, are logged here
                // and not rethrown.
                Logger.Error(ex);
            }
        }

        /// <summary>
        ///     查询当前提示音委托
        /// </summary>
        /// <param name="nouse"> 无用参数 </param>
        /// <param name="strType">
        ///     提示音类型，包涵：
        ///     转接提示音:transtone
        ///     队列提示音:queuetone
        ///     保持提示音:holdtone
        /// </param>
        /// <param name="strQueueNum">
        ///     队列号码
        /// </param>
        /// <param name="strToneFile">
        ///     提示音文件完整名称，为空表示无
        /// </param>
        /// <param name="bSuccess">
        ///     是否成功
        /// </param>
        private void QueryCurrentTone(
            string nouse, string strType, string strQueueNum, string strToneFile, bool bSuccess)
        {
            // A failed query returns silently, so the display keeps whatever it showed before.
            if (!bSuccess)
            {
                return;
            }

            try
            {
                // Only transtone, holdtone and queuetone replies are handled; any other type is
                // ignored.
                switch (strType)
                {
                    case "transtone":
                        this.HandleQueryCurrentTransTone(strToneFile);
                        break;
                    case "holdtone":
                        this.HandleQueryCurrentHoldTone(strToneFile);
                        break;
                    case "queuetone":
                        // The queue branch needs the queue number to find the array slot; the
                        // other branches use only the tone file.
                        this.HandleQueryCurrentQueueTone(strQueueNum, strToneFile);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        /// <summary>
        ///     保存设计
        /// </summary>
        /// <returns> true/false </returns>
        private bool SaveData()
        {
            // Both save methods catch and report their own exceptions, so in practice the method
            // reaches the lines after the try.
            try
            {
                this.SaveCallInTab();
                this.SaveQueueTab();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }

            // Apply is disabled after saving, and BtnOKClick uses that state to tell whether
            // unsaved changes remain.
            this.BtnApply.IsEnabled = false;
            return true;
        }

        #region 事件处理代码

        /// <summary>
        ///     响应ESC事件
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            // Escape closes without saving, the same as Cancel.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        ///     用户指针拖过边框区域
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only called while the left button is down; calling it otherwise raises
            // an exception in WPF.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        ///     关闭电话时间事件
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            // Closing runs WindowClosing, which removes the sink subscriptions.
            this.Close();
        }

        /// <summary>
        ///     用户鼠标经过关闭是鼠标图表
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            // The hover image was loaded once in InitBitmapImages and is reused on every enter.
            this.image_close.Source = this._biCloseHover;
        }

        /// <summary>
        ///     用户鼠标离开关闭时鼠标图表
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the normal close image that was loaded in InitBitmapImages.
            this.image_close.Source = this._biCloseNormal;
        }

        /// <summary>
        ///     用户指针拖过中间区域功能区域
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void CenterTitleBarClick(object sender, MouseButtonEventArgs e)
        {
            // The same left-button check as TitleBarMouseMove, for the middle title area.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        ///     点击“确定”按钮事件处理
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnOKClick(object sender, RoutedEventArgs e)
        {
            // An enabled Apply button means there are unsaved changes: OK saves first and closes
            // only if SaveData returns true. Otherwise it just closes.
            if (this.BtnApply.IsEnabled)
            {
                if (this.SaveData())
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        ///     取出按钮点击事件
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            // Cancel closes without saving, so pending checkbox changes are dropped.
            this.Close();
        }

        /// <summary>
        ///     应用按钮时间
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            // Apply saves and stays open; SaveData disables the button again.
            this.SaveData();
        }

        /// <summary>
        ///     窗口初始化事件处理
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Apply starts disabled here because init code may have changed control state before
            // the window appeared.
            this.BtnApply.IsEnabled = false;

            // The queue query reply runs QueryQueues, whose selection change then sends a
            // queuetone query for the selected queue.
            WrapBridgeService.BsQueryQueue(this._bindPhone);
            // An empty queue number is passed for the per-user transfer and hold tone queries; the
            // replies reach HandleQueryCurrentTransTone and HandleQueryCurrentHoldTone.
            WrapBridgeService.BsQueryCurrentTone("transtone", string.Empty);
            WrapBridgeService.BsQueryCurrentTone("holdtone", string.Empty);
        }

        /// <summary>
        ///     窗口关闭事件处理
        /// </summary>
        /// <param name="sender"> 消息发送者 </param>
        /// <param name="e"> 事件参数 </param>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Each handler is removed by the same delegate instance that SetSink added. Without
            // this the shared sink would keep a reference to the closed window and keep
            // dispatching to it.
            this._mSink.SetSyncMsgEvent -= this._mSyncMsgEvent;
            this._mSink.QueryCurrentToneEvent -= this._mQueryCurrentToneEvent;
            this._mSink.SetTransToneEvent -= this._mSetTransToneEvent;
            this._mSink.QueryQueueEvent -= this._mQueryQueueHandleEvent;
            this._mSink.SetQueueCrbtEvent -= this._mSetQueueCrbtEvent;
            this._mSink.SetHoldToneEvent -= this._mSetHoldToneEvent;
        }

        #endregion

        #endregion
    }
}
