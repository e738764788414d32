/*
 * Runs the main window's periodic work and connection lifecycle on DispatcherTimers. A one-second
 * system tick refreshes the clock and each extension's ring time and checks the network. A
 * heartbeat tick sends keep-alives and counts unanswered ones, and a talk tick updates the
 * current-call label and writes to the local switch.mdb. When the heartbeat count reaches its
 * limit or the network is down, HeartBeatTimeout disables the UI, stops the periodic timers and
 * hands off to ExecuteConnectSocket, whose reconnect timer retries up to a limit and then asks the
 * user. The rest loads images and App.config settings, clears short one-second operation flags,
 * handles window sizing and title-bar buttons, and runs the logout and night-service exit path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using RENRAREN.Modules.BusinessManage.AddressBook;
using RENRAREN.Modules.Common;
using RENRAREN.Modules.Main;
using RENRAREN.Utilities;
using DockingLibrary;

//引用记录日志、配置文件的类库
using log4net;
using log4net.Config;

using System.Data.OleDb;

namespace RENRAREN
{
    /// <summary>
    /// 主窗口。
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 初始化位图信息。
        /// </summary>
        private void InitBitMapImage()
        {
            // Queue and alarm-clock images use relative URIs, while the extension background
            // images are built as absolute URIs from _baseDirectory; each image is created once
            // here and reused from fields.
            BitmapImage mQueueImage1 = new BitmapImage(new Uri(@"Resource\voice_msg_q1.png", UriKind.Relative));
            BitmapImage mQueueImage2 = new BitmapImage(new Uri(@"Resource\voice_msg_q2.png", UriKind.Relative));
            BitmapImage mAlarmClockImage1 = new BitmapImage(new Uri(@"Resource\alarm_clock_w1.png", UriKind.Relative));
            BitmapImage mAlarmClockImage2 = new BitmapImage(new Uri(@"Resource\alarm_clock_w2.png", UriKind.Relative));
            BitmapImage mDndImage = new BitmapImage(new Uri(@"Resource\dnd.png", UriKind.Relative));
            BitmapImage mExtenBkOnlineD = new BitmapImage(new Uri(_baseDirectory + @"Resource\ext_bk_d.png", UriKind.Absolute));
            BitmapImage mExtenBkOnlineC = new BitmapImage(new Uri(_baseDirectory + @"Resource\ext_bk_c.png", UriKind.Absolute));
            BitmapImage mExtenBkOnlineE = new BitmapImage(new Uri(_baseDirectory + @"Resource\ext_bk_e.png", UriKind.Absolute));
            BitmapImage mExtenBkOnlineA = new BitmapImage(new Uri(_baseDirectory + @"Resource\ext_bk_a.png", UriKind.Absolute));
            BitmapImage mQueueImage3 = new BitmapImage(new Uri(@"Resource\voice_msg_q3.png", UriKind.Relative));
            BitmapImage mAlarmClockRing1 = new BitmapImage(new Uri(@"Resource\alarm_clock_ring1.png", UriKind.Relative));
            BitmapImage mAlarmClockRing2 = new BitmapImage(new Uri(@"Resource\alarm_clock_ring2.png", UriKind.Relative));
            BitmapImage mAlarmClockRing3 = new BitmapImage(new Uri(@"Resource\alarm_clock_ring3.png", UriKind.Relative));
            BitmapImage mExtenBkOnlineB = new BitmapImage(new Uri(_baseDirectory + @"Resource\ext_bk_b.png", UriKind.Absolute));
            BitmapImage mDndOverdueImage = new BitmapImage(new Uri(@"Resource\overdue_dnd.png", UriKind.Relative));

            // The slots are fixed by these assignments (fifteen images, indexes 0 to 14), so
            // changing the order changes which image any index lookup into _mImageSource returns.
            _mImageSource[0] = mQueueImage1;
            _mImageSource[1] = mQueueImage2;
            _mImageSource[2] = mAlarmClockImage1;
            _mImageSource[3] = mAlarmClockImage2;
            _mImageSource[4] = mDndImage;
            _mImageSource[5] = mExtenBkOnlineD;
            _mImageSource[6] = mExtenBkOnlineC;
            _mImageSource[7] = mExtenBkOnlineE;
            _mImageSource[8] = mExtenBkOnlineA;
            _mImageSource[9] = mQueueImage3;
            _mImageSource[10] = mAlarmClockRing1;
            _mImageSource[11] = mAlarmClockRing2;
            _mImageSource[12] = mAlarmClockRing3;
            _mImageSource[13] = mExtenBkOnlineB;
            _mImageSource[14] = mDndOverdueImage;

            // Caches the status-ball colours and the normal and hover images for the custom
            // minimize, maximize/restore and close buttons so they can be swapped without
            // reloading.
            _biBlue = new BitmapImage(new Uri(@"Resource\blue.png", UriKind.Relative));
            _biRed = new BitmapImage(new Uri(@"Resource\red.png", UriKind.Relative));
            _biMaxNormal = new BitmapImage(new Uri(@"Resource\max_normal.png", UriKind.Relative));
            _biMinHover = new BitmapImage(new Uri(@"Resource\min_hover.png", UriKind.Relative));
            _biMinNormal = new BitmapImage(new Uri(@"Resource\min_normal.png", UriKind.Relative));
            _biRestoreHover = new BitmapImage(new Uri(@"Resource\restore_hover.png", UriKind.Relative));
            _biMaxHover = new BitmapImage(new Uri(@"Resource\max_hover.png", UriKind.Relative));
            _biRestoreNormal = new BitmapImage(new Uri(@"Resource\restore_normal.png", UriKind.Relative));
            _biCloseHover = new BitmapImage(new Uri(@"Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"Resource\close_normal.png", UriKind.Relative));
        }

        /// <summary>
        /// 初始化计时器。
        /// </summary>
        private void InitDispatcherTimer()
        {
            // Handlers are only registered here; the reconnect timer is started by
            // ExecuteConnectSocket. Its interval gets 10 seconds added to its current value rather
            // than assigned.
            _reConnectTimer.Tick += HandleReconnectTimer;
            _reConnectTimer.Interval += TimeSpan.FromSeconds(10);
            /* 系统计时器。 */
            _systemTimer.Tick += HandleSystemTimer;
            // The system and do-not-disturb timers start immediately; the heartbeat, talk and
            // protect timers are only configured here.
            _systemTimer.Interval = TimeSpan.FromSeconds(1);
            _systemTimer.Start();

            /* 心跳包计时器。 */
            _heartTimer.Tick += HandleHeartTimer;
            // The interval is read from _mHeartBeatTimeSpan as it stands now, so GetInfoFromApp
            // must run first for a configured heart_beat_span, or its default of 20 seconds, to
            // apply.
            _heartTimer.Interval = TimeSpan.FromSeconds(_mHeartBeatTimeSpan);

            /* 通话计时器。 */
            _talkTimer.Tick += HandleTalkTimer;
            _talkTimer.Interval = TimeSpan.FromSeconds(1);

            // Each protect timer ticks at one second and its handler stops it on that first tick,
            // giving a one-shot delay of about a second before its flag is cleared.
            _protectTransferTimer.Tick += HandleProtectTransferOperate;
            _protectTransferTimer.Interval = TimeSpan.FromSeconds(1);

            _protectTransSwitchTimer.Tick += HandleProtectTransSwitchOperate;
            _protectTransSwitchTimer.Interval = TimeSpan.FromSeconds(1);

            _protectForceInsertTimer.Tick += HandleProtectForceInsertOperate;
            _protectForceInsertTimer.Interval = TimeSpan.FromSeconds(1);

            _protectForceBreakTimer.Tick += HandleProtectForceBreakOperate;
            _protectForceBreakTimer.Interval = TimeSpan.FromSeconds(1);

            _protectCallTimer.Tick += HandleProtectCallOperate;
            _protectCallTimer.Interval = TimeSpan.FromSeconds(1);

            _protectExtenSpyTimer.Tick += HandleProtectExtenSpyOperate;
            _protectExtenSpyTimer.Interval = TimeSpan.FromSeconds(1);

            _dndTimer.Tick += HandleDndTimer;
            // Runs once a minute, so an expired do-not-disturb end time may be noticed up to about
            // a minute late.
            _dndTimer.Interval = TimeSpan.FromMinutes(1);
            _dndTimer.Start();
        }

        /// <summary>
        /// 加载主窗口。
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // A version of -1 hides the force-insert, force-break, message and spy buttons and
            // switches to the mini layout; since -1 is not 2, the else branch's margin changes
            // also apply to it.
            _currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
            if (_currentVersion == -1)
            {
                BtnForceinsert.Visibility = Visibility.Collapsed;
                BtnForcebreak.Visibility = Visibility.Collapsed;
                BtnMessage.Visibility = Visibility.Collapsed;
                BtnExtenSpy.Visibility = Visibility.Collapsed;
                BackToMini();
            }
            if (_currentVersion == 2)
            {
                try
                {
                    // Version 2 opens the alarm report window docked in dockManager; ParentWindow
                    // is set before the manager is passed on, and a failure is only logged so
                    // loading continues.
                    AlarmReportDlg noticeReportDlg = new AlarmReportDlg();
                    dockManager.ParentWindow=this;
                    noticeReportDlg.DockManager = dockManager; // pass docking manager to the content so the document could be docked inside it.
                    
                    noticeReportDlg.Show();
                }
                catch (Exception ex)
                {
                    Logger.Error(StrLoadAlarmReportFail, ex);
                }
            }
            else
            {
                // Any version other than 2 gets these margins for the extension tabs, locate
                // panel, display range panel and message tabs.
                TabControlExtens.Margin = new Thickness(10, 52, 10, 12);
                WPanelLocate.Margin = new Thickness(0, 14, 10, 0);
                WPanelDisplayRange.Margin = new Thickness(0, 44, 10, 5);
                MessageTabControl.Margin = new Thickness(12, 280, 0, 12);
            }
            // LuJing holds a Jet OLE DB connection string for switch.mdb in the application base
            // directory; HandleTalkTimer builds the same string itself on each tick.
            string currentPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            LuJing = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + currentPath + "switch.mdb"; 
        }

        /// <summary>
        /// 系统计时器事件处理函数。
        /// </summary>
        private void HandleSystemTimer(object sender, EventArgs e)
        {
            // Runs every second: refreshes the clock label, rewrites each ringing extension's
            // elapsed ring time and checks the network state.
            DateTime time = DateTime.Now;
            LblTime.Content = string.Format("{0:yyyy年MM月dd日 HH:mm:ss}", time);
            try
            {
                DateTime timeTmp;
                // Only the keys are enumerated, and TryGetValue looks up the key being enumerated,
                // so every entry in _mExtRingTimeDictionary gets a fresh value each second.
                foreach (string key in _mExtRingTimeDictionary.Keys)
                {
                    _mExtRingTimeDictionary.TryGetValue(key, out timeTmp);
                    // Only the Minutes and Seconds components are shown, each padded to two
                    // digits: 75 seconds gives 01:15, and 1 hour 2 minutes 5 seconds gives 02:05
                    // because the hours are dropped.
                    TimeSpan timeSpan = time - timeTmp;
                    string min = timeSpan.Minutes.ToString(CultureInfo.InvariantCulture);
                    string sec = timeSpan.Seconds.ToString(CultureInfo.InvariantCulture);
                    min = min.Length == 1 ? "0" + min : min;
                    sec = sec.Length == 1 ? "0" + sec : sec;
                    _mExtMgr.SetExtRingTime(key, min + ":" + sec);
                }
                // When the client is not already marked disconnected and the network check fails,
                // the missed-heartbeat path runs; HeartBeatTimeout sets _mBDisconnect and stops
                // this timer, so it is not entered again on the next tick.
                if (!_mBDisconnect && !IsConnected())
                {
                    HeartBeatTimeout();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Socket重连计时器事件处理函数。
        /// </summary>
        private void HandleReconnectTimer(object sender, EventArgs e)
        {
            try
            {
                // Each tick counts one attempt. On reaching ReconnectPbxMaxTimes the timer stops,
                // the counter resets and the user is asked whether to retry; otherwise another
                // connect request goes to the address from RegMgr.
                _mSendSocketTimes++;
                if (_mSendSocketTimes == ReconnectPbxMaxTimes)
                {
                    InitWinMgr.GetInstance().CloseInitWin();
                    _reConnectTimer.Stop();
                    _mSendSocketTimes = 0;
                    ConfirmDlg dlg = new ConfirmDlg();
                    dlg.SetContent(StrConfirmReConnect, false);
                    dlg.ShowDialog();
                    // Confirming calls ExecuteConnectSocket, which restarts this timer and shows
                    // the initialization window again; declining leaves the client disconnected
                    // with the timer stopped.
                    if (dlg.GetResult())
                    {
                        ExecuteConnectSocket();
                    }
                    return;
                }
                WrapBridgeService.BsConnectSocket(RegMgr.GetInstance().GetIp(1));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Once a minute, marks each extension whose do-not-disturb end time has passed as overdue
        /// through UpdateExtOverDueDnd.
        /// </summary>
        private void HandleDndTimer(object sender, EventArgs e)
        {
            if (_mExtMgr == null)
            {
                return;
            }
            try
            {
                // Ordinal comparison of zero-padded yyyy-MM-dd HH:mm:ss strings matches
                // chronological order, so no parsing is needed; a DndEnd on the same day with a
                // lower hour field compares less and counts as expired.
                string sTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ExtInfo extInfo;
                foreach (string strExt in _mExtMgr.GetAllExts())
                {
                    extInfo = _mExtMgr.GetExtInfo(strExt);
                    // Only extensions with DND set and a usable end time qualify: empty values,
                    // the fixed literal compared here and any value containing 0000 are skipped,
                    // so those entries never become overdue.
                    if ((extInfo.ExtDnd == CsExtDndStatus.ExtDndSet) && !string.IsNullOrEmpty(extInfo.DndEnd) &&
                        (extInfo.DndEnd != "1970-01-01 00:00:00") && !extInfo.DndEnd.Contains("0000") &&
                        string.CompareOrdinal(extInfo.DndEnd, sTime) < 0)
                    {
                        _mExtMgr.UpdateExtOverDueDnd(strExt);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 通话计时器事件处理函数。
        /// </summary>
        private void HandleTalkTimer(object sender, EventArgs e)
        {
            // Ticks every second while a call is shown and stops itself when the talk type is
            // unknown or empty; in the empty case it also resets the label to 无.
            if (_mExtMgr == null)
            {
                return;
            }
            OleDbConnection m_DBKey = null;
            try
            {
                if ((ExpandInfo.GetInstance().GetStrTalkType() == StrUnknownInfo))
                {
                    _talkTimer.Stop();
                    return;
                }
                if (ExpandInfo.GetInstance().GetStrTalkType().Length == 0)
                {
                    LblCurrentCallInfo.Content = "无";
                    _talkTimer.Stop();
                    return;
                }
                // A new OLE DB connection to switch.mdb is opened on every tick and disposed in
                // the finally block.
                string currentPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;               
                string m_LJ = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + currentPath + "switch.mdb";

                m_DBKey = new OleDbConnection(m_LJ);
                m_DBKey.Open();
                // The IsTalking flag marks a newly started call. The start time is reset to now
                // and the flag is cleared so later ticks count from that moment, and the xianyong
                // row is updated once if the label already shows a call.
                if (ExpandInfo.GetInstance().GetIsTalking())
                {
                    ExpandInfo.GetInstance().SetDtTalkStart(DateTime.Now);
                    ExpandInfo.GetInstance().SetIsTalking(false);
                    if (LblCurrentCallInfo.Content.ToString() != "无")
                    {
                        string sSql1 = "update xianyong set xianbohaoma='true' where bz = '6001'";
                        OleDbCommand m_DBCommad1 = new OleDbCommand(sSql1, m_DBKey);
                        m_DBCommad1.ExecuteNonQuery();
                        m_DBKey.Close();
                    }
                }
                DateTime dt2 = DateTime.Now;
                TimeSpan ts1 = new TimeSpan(0, 0, 1);
                
                // The status of the bound phone chooses the display; for any other status the
                // label is left unchanged on this tick.
                CsExtStatus status = _mExtMgr.GetExtStatus(_bindPhone);
                if ((status == CsExtStatus.ExtRing) || (status == CsExtStatus.ExtRingback) ||
                    (ExpandInfo.GetInstance().GetStrTalkType() == StrDailing))
                {
                    // Ringing, ringback or dialing: the label alternates between blue and green on
                    // each tick so it blinks, and it shows the time elapsed since the start time.
                    LblCurrentCallInfo.Foreground = (LblCurrentCallInfo.Foreground == Brushes.Blue) ? Brushes.Green : Brushes.Blue;
                    // TimeSpan.ToString gives hh:mm:ss followed by a fraction after a dot, and
                    // Split keeps the part before it: 65.3 seconds becomes 00:01:05.
                    string[] time = (dt2 - ExpandInfo.GetInstance().GetDtTalkStart()).ToString().Split('.');
                    LblCurrentCallInfo.Content = ExpandInfo.GetInstance().GetStrTalkInfo(time[0]);
                    string sSql2 = "update xianyong set xianbohaoma='25' where bz = '6001'";
                    OleDbCommand m_DBCommad2 = new OleDbCommand(sSql2, m_DBKey);
                    m_DBCommad2.ExecuteNonQuery();
                    m_DBKey.Close();
                }
                else if ((status == CsExtStatus.ExtTalking) || (status == CsExtStatus.ExtBusy))
                {
                    LblCurrentCallInfo.Foreground = Brushes.Blue;
                    // For talking or busy, one second is added before formatting, so 65.3 seconds
                    // elapsed shows 00:01:06; the label is held blue.
                    string[] time = ((dt2 - ExpandInfo.GetInstance().GetDtTalkStart() + ts1).ToString()).Split('.');

                    LblCurrentCallInfo.Content = ExpandInfo.GetInstance().GetStrTalkInfo(time[0]);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                // Runs after returns and exceptions alike, so the connection opened above is
                // released on every tick.
                if (m_DBKey != null)
                {
                    m_DBKey.Dispose();
                }
            }
        }

        /// <summary>
        /// 退出计时器事件处理函数。
        /// </summary>
        private void HandleExitTimer(object sender, EventArgs e)
        {
            // Fires 200 ms after CallLogout starts it, once the logout request has been sent; both
            // timers are stopped so neither fires again while the application shuts down.
            _nightServiceTimer.Stop();
            _exitTimer.Stop();
            Close();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 夜间服务计时器事件处理函数。
        /// </summary>
        private void HandleNightServiceTimer(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped before the modal confirmation in RestartNightService, so
                // later ticks cannot show the dialog again while it is open.
                _nightServiceTimer.Stop();
                RestartNightService();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void HandleProtectTransferOperate(object sender, EventArgs e)
        {
            // One-shot: stops itself and clears the transfer flag about one second after the timer
            // was started.
            _protectTransferTimer.Stop();
            _isTransferFrequently = false;
        }

        private void HandleProtectForceInsertOperate(object sender, EventArgs e)
        {
            // Clears the force-insert flag the same one-shot way; the force-break,
            // transfer-switch, call and spy handlers below follow the same pattern, each with its
            // own timer and flag.
            _protectForceInsertTimer.Stop();
            _isForceInsertFrequently = false;
        }

        private void HandleProtectForceBreakOperate(object sender, EventArgs e)
        {
            _protectForceBreakTimer.Stop();
            _isForceBreakFrequently = false;
        }

        private void HandleProtectTransSwitchOperate(object sender, EventArgs e)
        {
            _protectTransSwitchTimer.Stop();
            _isTransSwitchFrequently = false;
        }

        private void HandleProtectCallOperate(object sender, EventArgs e)
        {
            _protectCallTimer.Stop();
            _isCallFrequently = false;
        }

        private void HandleProtectExtenSpyOperate(object sender, EventArgs e)
        {
            _protectExtenSpyTimer.Stop();
            _isExtenSpyFrequently = false;
        }

        /// <summary>
        /// 初始化计时器事件处理函数。
        /// </summary>
        private void HandleInitTimer(object sender, EventArgs e)
        {
            try
            {
                // Retries only when more than 90% of extensions have been queried and fewer than
                // two resends have happened. With 100 extensions, a query count of 95 resends the
                // missing ones; a count of 90 or fewer, or a third timeout, falls through to
                // failure.
                if ((_mExtMgr != null) && (_mQueryExtCount > _extenTotalCount * 0.9) && (_reSendTimes < 2))
                {
                    // Extensions from the manager that are not in _fetchExtens are queried again;
                    // the extLost check keeps a repeated number from being sent twice.
                    List<string> extLost = new List<string>();
                    List<string> extNums = _mExtMgr.GetAllExts();
                    foreach (string ext in extNums)
                    {
                        if (!_fetchExtens.Contains(ext) && !extLost.Contains(ext))
                        {
                            extLost.Add(ext);
                        }
                    }
                    foreach (string ext in extLost)
                    {
                        WrapBridgeService.BsQueryExtenInfo(ext);
                    }
                    _reSendTimes++;
                    return;
                }
                // Initialization failed: the timer stops, a warning is shown and the UI enters the
                // same disconnected state as a heartbeat timeout, except that no reconnect is
                // started.
                _initTimer.Stop();
                Utils.ShowWarnMessageBox(StrInitOverTime);
                InitWinMgr.GetInstance().CloseInitWin();
                ImgStatusBall.Source = _biRed;
                LblHeartBeat.Content = StrConnectionCorrupt;
                MenuReconnect.Header = StrMenuReconnect;
                _mBDisconnect = true;
                SetAllButtonAvailable(false);
                SetAllMenusAvailable(false);
                SetPalletAvailable(false);
                if (_mExtMgr != null)
                {
                    _mExtMgr.SetExtenIconAvailable(false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 心跳计时器事件处理函数。
        /// </summary>
        private void HandleHeartTimer(object sender, EventArgs e)
        {
            try
            {
                // If the wait flag set by the previous send is still set, one timeout is counted.
                // When the count reaches the limit, HeartBeatTimeout is queued on the window's
                // dispatcher with BeginInvoke and this tick sends no heartbeat.
                if (IsWaitHeart())
                {
                    IncreaseTimeout();
                    if (ReachMaxTimeout())
                    {
                        InvokeDelegate heartDelegate = HeartBeatTimeout;
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, heartDelegate);
                        return;
                    }
                }

                /* 用户没有登录或没有绑定话机时直接返回。 */
                if ((_loginUser.Length == 0) || string.IsNullOrEmpty(_bindPhone))
                {
                    return;
                }

                /* 设置等待标志。 */
                SetWaitHeart(true);

                /* 发送心跳请求。 */
                WrapBridgeService.BsHeartBeat(_loginUser, _bindPhone);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 清空客户端日志。
        /// </summary>
        private void ClearClientLog()
        {
            try
            {
                // Deletes client_*.log files in the logs folder whose last write time is at least
                // one month old; a missing folder returns early and errors are only logged.
                string path = _baseDirectory + StrLogsFolder;
                DirectoryInfo dirInfo = new DirectoryInfo(path);
                if (!dirInfo.Exists)
                {
                    return;
                }

                /* 获取日志文件。 */
                DateTime dtNow = DateTime.Now;
                // A file last written on the 10th of one month is deleted once now reaches the
                // same time on the 10th of the next month.
                FileInfo[] files = dirInfo.GetFiles("client_*.log");
                foreach (FileInfo file in files)
                {
                    /* 清空一个月前的日志。 */
                    if ((DateTime.Compare(dtNow, file.LastWriteTime.AddMonths(1)) >= 0) && file.Exists)
                    {
                        file.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 判断网络是否连接。
        /// </summary>
        private static bool IsConnected()
        {
            // Wraps InternetGetConnectedState; the connection description flags are discarded and
            // only the boolean result is used.
            int desc;
            bool connectState = InternetGetConnectedState(out desc, 0);
            return connectState;
        }

        /// <summary>
        /// 心跳超时执行相应的操作。
        /// </summary>
        private void HeartBeatTimeout()
        {
            // Marks the client disconnected, disables buttons, menus and the pallet, hides the
            // newsletter list for versions above 0, and stops the talk, system, DND and heartbeat
            // timers before reconnecting.
            ImgStatusBall.Source = _biRed;
            LblHeartBeat.Content = StrConnectionCorrupt;
            Logger.Warn(StrConnectionCorrupt);
            _mBDisconnect = true;
            SetAllButtonAvailable(false);
            SetAllMenusAvailable(false);
            SetPalletAvailable(false);
            if (_currentVersion > 0)
            {
                NewsLetterListDlg.GetInstance().Visibility = Visibility.Collapsed;
            }
            _mExtMgr.SetExtenIconAvailable(false);
            _talkTimer.Stop();
            _systemTimer.Stop();
            _dndTimer.Stop();
            _heartTimer.Stop();

            // The failure is recorded through UpdateFailLog before the old socket is torn down.
            UpdateFailLog(StrDisconnect);
            // The old socket is closed before ExecuteConnectSocket opens a new one.
            WrapBridgeService.BsDisConnectSocket();
            // The menu shows the reconnect text while ExecuteConnectSocket starts the retry cycle.
            MenuReconnect.Header = StrMenuReconnect;
            ExecuteConnectSocket();
        }

        /// <summary>
        /// 重新连接Socket。
        /// </summary>
        private void ExecuteConnectSocket()
        {
            // The query counters and group indexes are reset so extension and group loading starts
            // from zero on the new connection; then one connect request is sent and the reconnect
            // timer starts retrying.
            _mQueryExtCount = 0;
            _mQueryGroupInfoIndex = 0;
            _mGroupQueryIndex = 0;
            WrapBridgeService.BsConnectSocket(RegMgr.GetInstance().GetIp(1));
            _reConnectTimer.Start();
            InitWinMgr.GetInstance().ShowInitWin(StrIntitialize, StrReConnectInfo);
        }

        /// <summary>
        /// 改变窗口大小。
        /// </summary>
        private void WindowSizeChange()
        {
            // 保存窗口初始大小   
            double iWindowWidth = this.Width;
            double iWindowHeight = this.Height;
            double iWindow_Left = this.Left;
            double iWindow_Top = this.Top;
            
            if (this.WindowState == WindowState.Normal)
            {
                // From Normal, the window grows in 150-unit steps and stays centred by moving left
                // and top by half of each step. With a work area 1920 wide and a window 1000 wide,
                // dw is 920 and i runs 0, 150, up to 900.
                double dw = System.Windows.SystemParameters.WorkArea.Width - this.Width;
                // 增大窗口大小至最大
                for (double i = 0; i < dw; i = i + 150)
                {
                    double newWidth = this.Width + i;
                    double newHeight = this.Height + i;
                    double newLeft = this.Left - i / 2;
                    double newTop = this.Top - i / 2;

                    // Width and height are capped at the work area, and left and top are kept at 0
                    // or more; the loop ends as soon as any of these limits is crossed.
                    this.Width = Math.Min(newWidth, System.Windows.SystemParameters.WorkArea.Width);
                    this.Height = Math.Min(newHeight, System.Windows.SystemParameters.WorkArea.Height);
                    this.Left = Math.Max(0, newLeft);
                    this.Top = Math.Max(0, newTop);

                    if (newWidth > System.Windows.SystemParameters.WorkArea.Width)
                    {
                        break;
                    }
                    if (newHeight > System.Windows.SystemParameters.WorkArea.Height || newLeft < 0 || newTop < 0)
                    {
                        break;
                    }
                }

                // After the steps the window is maximized, and the saved bounds are written back
                // so that the normal-state size and position are those from before the growth.
                this.WindowState = WindowState.Maximized;

                // 恢复窗口大小为初始大小
                this.Width = iWindowWidth;
                this.Height = iWindowHeight;
                this.Left = iWindow_Left;
                this.Top = iWindow_Top;

                // Element sizes are recalculated only when _currentMode is above 0.
                if (this._currentMode > 0)
                {
                    AdjustElementSize();
                }
                // The instant-message list height is the available height minus a fixed 470 in
                // every branch: the work area height when maximized, the window height otherwise.
                LViewInstantMsg.Height = System.Windows.SystemParameters.WorkArea.Height - 70 - 400;
            }
            else if (this.WindowState == WindowState.Maximized)
            {
                // Going back to Normal swaps the restore button image back to the maximize image.
                image_restore.Source = _biMaxNormal;
                this.WindowState = WindowState.Normal;
                if (_currentMode > 0)
                {
                    AdjustElementSize();
                }
                LViewInstantMsg.Height = this.Height - 70 - 400;
            }
            else if (this.WindowState == WindowState.Minimized)    //如果是最小化 则恢复
            {
                
                // A minimized window is restored to Normal without touching the button image or
                // element sizes.
                this.WindowState = WindowState.Normal;
                LViewInstantMsg.Height = this.Height - 70 - 400;
            }
        }

        /// <summary>
        /// 窗口状态改变时调整任务栏显示和边框光标。
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // Keeps the window in the taskbar in every state. Maximized turns off the resize
            // cursors on the bottom, right and corner panels; on leaving it they are restored only
            // if the bottom panel still has the arrow cursor.
            this.ShowInTaskbar = true;
            if (this.WindowState == WindowState.Maximized)
            {
                WPanelBottom.Cursor = Cursors.Arrow;
                WPanelRight.Cursor = Cursors.Arrow;
                WPanelBottomRight.Cursor = Cursors.Arrow;
            }            
            else if (WPanelBottom.Cursor == Cursors.Arrow)
            {
                WPanelBottom.Cursor = Cursors.SizeNS;
                WPanelRight.Cursor = Cursors.SizeWE;
                WPanelBottomRight.Cursor = Cursors.SizeNWSE;
            }
        }

        /// <summary>
        /// 重启夜间服务。
        /// </summary>
        private void RestartNightService()
        {
            // When already disconnected, the window just closes without asking. Otherwise,
            // confirming re-enables night service for the bound phone and restarts the night
            // timer, and declining logs out.
            if (_mBDisconnect)
            {
                Close();
                return;
            }
            ConfirmDlg dlg = new ConfirmDlg(StrExit);
            dlg.SetContent(StrConfirmRestartNightService, false);
            dlg.ShowDialog();
            if (dlg.GetResult())
            {
                WrapBridgeService.BsSetNightService(_bindPhone, 1);
                _nightServiceTimer.Start();
            }
            else
            {
                CallLogout();
            }
        }

        /// <summary>
        /// 执行退出。
        /// </summary>
        private void CallLogout()
        {
            // The 200 ms exit timer is armed only after a logout was sent; the window is closed
            // right away in both cases.
            bool bok = DoExit();
            if (bok)
            {
                _exitTimer.Tick += HandleExitTimer;
                _exitTimer.Interval = TimeSpan.FromMilliseconds(200);
                _exitTimer.Start();
            }
            Close();
        }

        /// <summary>
        /// 设置菜单是否可用。
        /// </summary>
        private void SetAllMenusAvailable(bool b)
        {
            // Called with false by HeartBeatTimeout and the init timeout so that menus stay
            // unusable while disconnected.
            MenuPhonelock.IsEnabled = b;
            MenuPwdchange.IsEnabled = b;
            MenuOptionsSettings.IsEnabled = b;
            MenuToneSetting.IsEnabled = b;
            MenuNightService.IsEnabled = b;
            MenuAlarmclock.IsEnabled = b;
            MenuDnd.IsEnabled = b;
            MenuManageExt.IsEnabled = b;
            MenuManageGroup.IsEnabled = b;
            MenuCallrecords.IsEnabled = b;
            MenuInstantMsg.IsEnabled = b;
        }

        /// <summary>
        /// 设置按钮是否可用。
        /// </summary>
        private void SetAllButtonAvailable(bool b)
        {
            // Called with false together with the menu switch, so the call-control buttons follow
            // the connection state.
            BtnDial.IsEnabled = b;
            BtnTrans.IsEnabled = b;
            BtnHold.IsEnabled = b;
            BtnMessage.IsEnabled = b;
            BtnService.IsEnabled = b;
            BtnForceinsert.IsEnabled = b;
            BtnForcebreak.IsEnabled = b;
            BtnPickup.IsEnabled = b;
            BtnExtenSpy.IsEnabled = b;
        }

        /// <summary>
        /// 退出前的一些处理工作。
        /// </summary>
        private bool DoExit()
        {
            // Stops the heartbeat, system, talk and DND timers. When disconnected, no logout is
            // sent: the application shuts down and false is returned.
            _heartTimer.Stop();
            _systemTimer.Stop();
            _talkTimer.Stop();
            _dndTimer.Stop();
            if (_mBDisconnect)
            {
                Application.Current.Shutdown();
                return false;
            }
            WrapBridgeService.BsLogout(_loginUser);
            return true;
        }

        /// <summary>
        /// 设置是否等待心跳回复。
        /// </summary>
        private void SetWaitHeart(bool bWait)
        {
            // Every read and write of the wait flag and the timeout count goes through
            // _mHeartLock, so updates from any thread stay consistent with the heartbeat tick.
            lock (_mHeartLock)
            {
                _mBWaitHeart = bWait;
            }
        }

        /// <summary>
        /// 判断是否等待心跳回复。
        /// </summary>
        private bool IsWaitHeart()
        {
            bool bWait;
            lock (_mHeartLock)
            {
                bWait = _mBWaitHeart;
            }
            return bWait;
        }

        /// <summary>
        /// 增加超时次数。
        /// </summary>
        private void IncreaseTimeout()
        {
            lock (_mHeartLock)
            {
                _mTimeouts++;
            }
        }

        /// <summary>
        /// 是否已达最大超时次数。
        /// </summary>
        private bool ReachMaxTimeout()
        {
            bool bMax;
            lock (_mHeartLock)
            {
                // True exactly when the count equals HeartBeatMaxTimes; with a limit of 3, the
                // third unanswered heartbeat triggers the timeout.
                bMax = (_mTimeouts == HeartBeatMaxTimes);
            }
            return bMax;
        }

        /// <summary>
        /// 监控范围改变。
        /// </summary>
        private void DisplayRangeChanged(string strGroup)
        {
            // Deselects the current icon, then rebuilds the panel from the chosen group, or from
            // all extensions for 全部分组, leaving out numbers on the locked list.
            if (_mCurrentExtIcon != null)
            {
                _mCurrentExtIcon.SetUnselect();
            }
            WPanelPanelDisplay.Children.Clear();
            List<string> extNums = (strGroup == "全部分组") ? MgrHelp.GetInstance().GetAllExts() : MgrHelp.GetInstance().GetExtsInGroup(strGroup);
            List<string> lockNums = CommonMgr.GetInstance().GetLockedList();
            List<string> extNumList = new List<string>();
            foreach (string ext in extNums)
            {
                if (!lockNums.Contains(ext))
                {
                    extNumList.Add(ext);
                }
            }
            // The manager's index is refreshed from the filtered list before icons are fetched by
            // position, from 0 to count minus 1, so the panel shows them in list order.
            _mExtMgr.RefreshExtIndex(extNumList);
            int extCount = extNumList.Count;
            for (int i = 0; i < extCount; i++)
            {
                WPanelPanelDisplay.Children.Add(_mExtMgr.GetExtIcon(i));
            }
            // On the list tab the label shows the overall total for the first range option and
            // otherwise the group size including locked numbers; on other tabs it shows the number
            // of icons actually added.
            if (TabItemList.IsSelected)
            {
                LblDisplayExtCount.Content = (CmbDisplayRange.SelectedIndex == 0) ? _extenTotalCount : extNums.Count;
            }
            else
            {
                LblDisplayExtCount.Content = WPanelPanelDisplay.Children.Count;
            }
        }

        /// <summary>
        /// 从App.config配置文件中读取应用程序启动信息。
        /// </summary>
        private void GetInfoFromApp()
        {
            try
            {
                // An empty title falls back to the default text; a longer one is cut to 40
                // characters, and underscores are doubled because a single underscore in Label
                // content marks an access key.
                _mainFormTitle = AppConfigOperation.GetAppConfig("title").Trim();
                if (_mainFormTitle.Length == 0)
                {
                    LblTitleInfo.Content = "IPPBX (话务台客户端)";
                }
                else
                {
                    if (_mainFormTitle.Length > 40)
                    {
                        LblTitleInfo.Content = _mainFormTitle.Substring(0, 40).Replace("_", "__");
                    }
                    else
                    {
                        LblTitleInfo.Content = _mainFormTitle.Replace("_", "__");
                    }
                }
                // Each switch is on only when its value is on, in any letter case; any other
                // value, including an empty one, turns it off.
                bool allowCallInPopUp = AppConfigOperation.GetAppConfig("allow_callin_popup").ToLower() == "on";
                CommonMgr.GetInstance().SetAllowCallInPopUp(allowCallInPopUp);

                bool allowCallInMusic = AppConfigOperation.GetAppConfig("allow_callin_music").ToLower() == "on";
                CommonMgr.GetInstance().SetAllowCallInMusic(allowCallInMusic);

                bool allowBusySound = AppConfigOperation.GetAppConfig("allow_busy_sound").ToLower() == "on";
                CommonMgr.GetInstance().SetAllowBusySound(allowBusySound);

                bool showAlarmReport = AppConfigOperation.GetAppConfig("show_alarm_report").ToLower() == "on";
                CommonMgr.GetInstance().SetIsShowAlarmReport(showAlarmReport);
                DockPanelAlarmReport.Visibility = showAlarmReport ? Visibility.Visible : Visibility.Collapsed;

                string callMusic = AppConfigOperation.GetAppConfig("callin_music_file");
                // The music file must exist under Resource\Musics; if it does not, the setting is
                // cleared both in CommonMgr and in App.config.
                FileInfo fileInfo = new FileInfo(_baseDirectory + string.Format(@"Resource\Musics\{0}", callMusic));
                if (fileInfo.Exists)
                {
                    CommonMgr.GetInstance().SetCallingMusicFile(callMusic);
                }
                else
                {
                    CommonMgr.GetInstance().SetCallingMusicFile(string.Empty);
                    AppConfigOperation.SaveConfigurationManager("callin_music_file", string.Empty);
                }

                // Defaults to 20 seconds and is replaced only when heart_beat_span passes
                // Validator.IsInt; InitDispatcherTimer uses this value as the heartbeat interval.
                _mHeartBeatTimeSpan = 20;
                string strSpan = AppConfigOperation.GetAppConfig("heart_beat_span");
                if (Validator.IsInt(strSpan))
                {
                    _mHeartBeatTimeSpan = Convert.ToInt32(strSpan);
                }

                string forceBreakMode = AppConfigOperation.GetAppConfig("forcebreak_mode");
                // An empty forcebreak_mode is stored as 1.
                if (forceBreakMode.Length == 0)
                {
                    forceBreakMode = "1";
                }
                CommonMgr.GetInstance().SetForceBreakMode(forceBreakMode);
            }
            catch (Exception ex)
            {
                Logger.Error(StrLoadAppInfoFail, ex);
            }
        }

        #region 系统最大化、最小化、关闭event

        /// <summary>
        /// 系统标题鼠标移动事件。
        /// </summary>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove requires the left mouse button to be down, so dragging starts only while it
            // is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 系统关闭按钮按钮事件
        /// </summary>
        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            Close();
            if (p!=null&&!p.HasExited)
            {
                p.Kill();
            }
        }

        /// <summary>
        /// 系统最小化按钮事件
        /// </summary>
        private void CloseMinIconClick(object sender, MouseEventArgs e)
        {
            // Topmost is cleared before minimizing; a window that is already minimized is left as
            // it is.
            if ((WindowState == WindowState.Normal) || (WindowState == WindowState.Maximized))
            {
                Topmost = false;
                WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// 系统最大最小按钮事件
        /// </summary>
        private void ChangeMaxMinIconClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Exceptions from resizing are logged instead of escaping the click handler.
                WindowSizeChange();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion
    }
}
