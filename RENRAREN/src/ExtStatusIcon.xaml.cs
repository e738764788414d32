/*
 * Draws one extension as a tile with status icons, a background and a tooltip, and hosts the
 * tile's right-click menu. Callers push state through the public Update methods, and each one
 * stores its values in private fields and then redraws through UpdateUi. UpdateUi picks images
 * from those fields plus MgrHelp lookups and then raises UpdateListViewDataEvent. OnOpened
 * rebuilds the context menu each time it opens from the same fields and from the state of the
 * bound phone. Menu clicks send requests through WrapBridgeService or open modal dialogs, and a
 * DispatcherTimer animates the ringing alarm icon.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Threading;
using RENRAREN.Modules.Main;
using RENRAREN.Modules.BusinessManage;
using RENRAREN.Utilities;
using Brushes = System.Windows.Media.Brushes;

namespace RENRAREN
{
    public partial class ExtStatusIcon : UserControl
    {
        /// <summary>
        /// Parameterless signature for UpdateListViewDataEvent, which is raised at the end of each
        /// UpdateUi pass that completes without an exception.
        /// </summary>
        public delegate void UpdateListViewDataHandle();

        /// <summary>
        /// 分机空闲状态下限制名称显示长度
        /// 一个汉字等于两个英文字母长度，即在此为3个汉字
        /// </summary>
        private const int LimitNameLength = 6;

        #region 图片资源

        /// <summary>
        /// The image fields are filled once in the constructor from fixed positions of the array it
        /// receives. Later they are only assigned to Source or Background, and
        /// HandleAlarmClockTimer compares the current source against them by reference.
        /// </summary>
        private readonly ImageSource _voiceMsgQ1;
        private readonly ImageSource _voiceMsgQ2;
        private readonly ImageSource _alarmClockW1;
        private readonly ImageSource _alarmClockW2;
        private readonly ImageSource _dnd;
        private readonly ImageSource _overdueDnd;
        private readonly ImageSource _extBkD;
        private readonly ImageSource _extBkC;
        private readonly ImageSource _extBkE;
        private readonly ImageSource _extBkB;
        private readonly ImageSource _voiceMsgQ3;
        private readonly ImageSource _alarmClockRing1;
        private readonly ImageSource _alarmClockRing2;
        private readonly ImageSource _alarmClockRing3;
        /// <summary>
        /// Ring time text, shown only by UpdateUiExtRingTime and never read by UpdateUi or the
        /// tooltip.
        /// </summary>
        private string _mRingTime;
        #endregion

        /// <summary>
        /// Runs the alarm ringing animation. UpdateUi starts it when the status is ExtAlarmClock
        /// and stops it when the alarm slot falls back to the no-alarm icon.
        /// </summary>
        private readonly DispatcherTimer _alarmClockTimer = new DispatcherTimer();
        /// <summary>
        /// These fields hold the latest values pushed by the Update methods. UpdateUi, GetToolTip
        /// and OnOpened read only these fields plus MgrHelp and CommonMgr lookups, so a redraw
        /// never needs the original arguments.
        /// </summary>
        private CsExtStatus _mEStatus;
        private CsExtDndStatus _mEDnd;
        private CsExtLimit _mELimit;
        private string _mStrExtNum;
        private string _mStrName;
        /// <summary>
        /// Unread and read voice message counts. UpdateUi picks the message icon from them, and
        /// GetToolTip prints them in invariant culture.
        /// </summary>
        private int _mINewVoiceMessage;
        private int _mIOldVoiceMessage;
        /// <summary>
        /// Raw alarm text. Null or empty means no alarm is set; otherwise Parser.ParseAlarms splits
        /// it into tooltip lines.
        /// </summary>
        private string _mStrAlarmClock;
        private string _mExtGroupName;
        /// <summary>
        /// Other party's number, printed in the tooltip only for the ringing, ringback and talking
        /// states.
        /// </summary>
        private string _mStrPeer;

        #region constant, 右键菜单的常量
        /// <summary>
        /// OnOpened stores one of these two flags in menuItemSetExtDnd.Tag and DndConfigClick
        /// compares against it, so the item's action is fixed when the menu opens, not when it is
        /// clicked.
        /// </summary>
        private const string CancelDndFlag = "cancelDnd";
        private const string SetDndFlag = "setDnd";
        /// <summary>
        /// {0} takes the action word that OnOpened chooses from the DND state.
        /// </summary>
        private const string StrDndInfo = "{0}免打扰";

        private const string StrTalking = "通话中";
        private const string StrAvailable = "空闲";
        private const string StrRinging = "振铃";
        private const string StrRingBack = "回铃";
        private const string StrBusy = "忙碌";

        /// <summary>
        /// Five placeholders: number, name, group, limit text and status text. GetToolTip appends
        /// the peer, message and alarm lines after this block.
        /// </summary>
        private const string StrToolTipBase = "分机号码: {0}\r\n姓名        : {1}\r\n组名        : {2}\r\n分机权限: {3}\r\n状态        : {4}\r\n";
        private const string StrToolTipMainCall = "主叫方    : {0}\r\n";
        private const string StrToolTipCalling = "呼叫方    : {0}\r\n";
        private const string StrToolTipTalking = "通话方    : {0}\r\n";
        /// <summary>
        /// Appended only when _currentVersion is above 1.
        /// </summary>
        private const string StrToolTipMore = "未读留言: {0}\r\n已读留言: {1}\r\n";
        private const string StrAlarmNoSet = "叫醒        : 未设置";
        #endregion
        public event UpdateListViewDataHandle UpdateListViewDataEvent;
        /// <summary>
        /// Read once from CommonMgr. Below 2 the alarm menu and the voice and alarm icons are
        /// skipped; at 0 the talking menu is not built.
        /// </summary>
        private readonly int _currentVersion;
        /// <summary>
        /// True once the DND end time has passed. UpdateUi or UpdateUiExtOverDueDnd set it; the
        /// Update overloads and UpdateDndStatus clear it just before a redraw recomputes it.
        /// </summary>
        private bool _isDndOverdue;
        /// <summary>
        /// Number of the phone this client is bound to. It is the acting party in pickup, force
        /// insert, force break and spy requests, and its status decides which call items OnOpened
        /// offers.
        /// </summary>
        private readonly string _bindPhone;
        /// <summary>
        /// imageSourceArr must hold at least 15 images. Indices 0 to 12 fill the icon fields, 13
        /// becomes the starting background and 14 the overdue DND icon; a shorter array throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public ExtStatusIcon(ImageSource[] imageSourceArr)
        {
            InitializeComponent();
            _voiceMsgQ1 = imageSourceArr[0];    
            _voiceMsgQ2 = imageSourceArr[1];    
            _alarmClockW1 = imageSourceArr[2];  
            _alarmClockW2 = imageSourceArr[3];  
            _dnd = imageSourceArr[4];           
            _extBkD = imageSourceArr[5];        
            _extBkC = imageSourceArr[6];        
            _extBkE = imageSourceArr[7];        
            _extBkB = imageSourceArr[8];        
            _voiceMsgQ3 = imageSourceArr[9];          //VoiceMsgQ3.PNG 9
            _alarmClockRing1 = imageSourceArr[10];    //AlarmClock.AlarmClockRing1 10
            _alarmClockRing2 = imageSourceArr[11];    //AlarmClock.AlarmClockRing2 11
            _alarmClockRing3 = imageSourceArr[12];    //AlarmClock.AlarmClockRing3 12
            _overdueDnd = imageSourceArr[14];
            // Starting background, kept until the first UpdateUi picks one by status.
            Background = new ImageBrush {ImageSource = imageSourceArr[13]};
            Margin = new Thickness(5);
            // Both icons start empty; only UpdateUi sets them, and only when the version is above
            // 1.
            ImgAlarmClock.Source = null;
            ImgVoiceMessage.Source = null;

            // Defaults that hold until the first Update call replaces them.
            _mEStatus = CsExtStatus.ExtAvailable;
            _mEDnd = CsExtDndStatus.ExtDndCancel;
            _mELimit = CsExtLimit.ExtLimitPbx;
            _mStrPeer = string.Empty;

            // At 200 ms per frame, the three ring images give a 600 ms loop.
            _alarmClockTimer.Tick += HandleAlarmClockTimer;
            _alarmClockTimer.Interval = TimeSpan.FromMilliseconds(200);
            _currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
            _bindPhone = CommonMgr.GetInstance().GetBindPhone();
            // Below version 2 the alarm menu is hidden and both labels get a smaller font and new
            // margins; UpdateUi also leaves the voice and alarm icons empty for these versions.
            if (_currentVersion < 2)
            {
                menuIteSetAlarmClock.Visibility = Visibility.Collapsed;
                LblExtenNum.FontSize = 13;
                LblExtenName.FontSize = 13;
                LblExtenNum.Margin = new Thickness(-2, 5,-2,0);
                LblExtenName.Margin = new Thickness(-2, 24, -2, 0);
            }
            // The DND item starts collapsed. OnOpened still sets its header, Tag and enabled state
            // but never changes its visibility.
            menuItemSetExtDnd.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 叫醒闪烁
        /// </summary>
        private void HandleAlarmClockTimer(object sender, EventArgs e)
        {
            // Each tick moves ring1 to ring2, ring2 to ring3 and ring3 back to ring1. If the image
            // holds any other source, such as a no-alarm icon set by UpdateUi, the tick leaves it
            // as it is.
            try
            {
                if (ImgAlarmClock.Source == _alarmClockRing1)
                {
                    ImgAlarmClock.Source = _alarmClockRing2;
                }
                else if (ImgAlarmClock.Source == _alarmClockRing2)
                {
                    ImgAlarmClock.Source = _alarmClockRing3;
                }
                else if (ImgAlarmClock.Source == _alarmClockRing3)
                {
                    ImgAlarmClock.Source = _alarmClockRing1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #region actions
        /// <summary>
        /// Full refresh: replaces every cached field except the peer and ring time. It maps a null
        /// name or group to empty and clears the overdue flag, so UpdateUi recomputes expiry from
        /// the current DND end time.
        /// </summary>
        public void Update(string strExtNum, string strName, string strGroupName, int iNewVoiceMessage, int iOldVoiceMessage, string strAlarmClock, CsExtStatus eStatus, CsExtDndStatus eDnd, CsExtLimit eLimit)
        {
            _isDndOverdue = false;
            _mStrExtNum = strExtNum;
            _mStrName = strName ?? string.Empty;
            _mExtGroupName = strGroupName ?? string.Empty;
            _mINewVoiceMessage = iNewVoiceMessage;
            _mIOldVoiceMessage = iOldVoiceMessage;
            _mStrAlarmClock = strAlarmClock;
            _mEStatus = eStatus;
            _mEDnd = eDnd;
            _mELimit = eLimit;
            UpdateUi();
        }

        /// <summary>
        /// Partial refresh that leaves name, group, call status and peer untouched. Unlike the full
        /// overload, it stores no null fallbacks.
        /// </summary>
        public void Update(string strExtNum, int iNewVoiceMessage, int iOldVoiceMessage, string strAlarmClock, CsExtDndStatus eDnd, CsExtLimit eLimit)
        {
            _isDndOverdue = false;
            _mStrExtNum = strExtNum;
            _mINewVoiceMessage = iNewVoiceMessage;
            _mIOldVoiceMessage = iOldVoiceMessage;
            _mStrAlarmClock = strAlarmClock;
            _mEDnd = eDnd;
            _mELimit = eLimit;
            UpdateUi();
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        public void UpdateCallStatusAndPeer(CsExtStatus eStatus, string strPeer)
        {
            // Status and peer are stored together so the tooltip's peer line matches the new
            // status.
            _mEStatus = eStatus;
            _mStrPeer = strPeer;
            UpdateUi();
        }

        public void UpdateCallPeer(string strPeer)
        {
            // Status is kept, so the new peer appears in the tooltip only if the status is already
            // ringing, ringback or talking.
            _mStrPeer = strPeer;
            UpdateUi();
        }

        public void UpdateRingTime(string ringTime)
        {
            // Updates only the ring time label. Icons, background and tooltip are left alone, and
            // no list update event is raised.
            _mRingTime = ringTime;
            UpdateUiExtRingTime();
        }

        public void UpdateDndStatus(CsExtDndStatus eDnd)
        {
            // Clearing the overdue flag first lets UpdateUi judge expiry afresh for the new DND
            // state.
            _isDndOverdue = false;
            _mEDnd = eDnd;
            UpdateUi();
        }

        public void UpdateOverdueDnd()
        {
            // Does not reread the end time; it marks the icon overdue directly through
            // UpdateUiExtOverDueDnd.
            UpdateUiExtOverDueDnd();
        }

        /// <summary>
        /// 更新分机限制和组
        /// </summary>
        public void UpdateLimit(CsExtLimit eLimit)
        {
            _mELimit = eLimit;
            UpdateUi();
        }

        public void UpdateExtLimitAndGroup(string strGroupName, CsExtLimit eLimit)
        {
            // A null or empty group makes GetToolTip fall back to the MgrHelp group lookup for
            // this number.
            _mExtGroupName = strGroupName;
            _mELimit = eLimit;
            UpdateUi();
        }

        public void UpdateExtGroup(string strGroupName)
        {
            _mExtGroupName = strGroupName;
            UpdateUi();
        }

        public void UpdateAlarmClcok(string strAlarm)
        {
            // Null or empty clears the alarm. The tooltip then reports it unset, and UpdateUi
            // shows the no-alarm icon unless the status is ExtAlarmClock.
            _mStrAlarmClock = strAlarm;
            UpdateUi();
        }

        /// <summary>
        /// 分机名
        /// </summary>
        public void UpdateExtenName(string strExtName)
        {
            _mStrName = strExtName;
            UpdateUi();
        }

        public void UpdateExtenNameAndLimit(string strExtName, CsExtLimit eLimit)
        {
            _mStrName = strExtName;
            _mELimit = eLimit;
            UpdateUi();
        }

        public void UpdateVoiceMessage(int iNewVoiceMessage, int iOldVoiceMessage)
        {
            _mINewVoiceMessage = iNewVoiceMessage;
            _mIOldVoiceMessage = iOldVoiceMessage;
            UpdateUi();
        }

        public void SetSelect()
        {
            // Opaque red border marks the selected tile; SetUnselect removes it by clearing the
            // brush.
            var brush = new SolidColorBrush
            {
                Color = System.Windows.Media.Color.FromArgb(255, 255, 0, 0)
            };

            BorderBrush = brush;
        }

        public void SetUnselect()
        {
            BorderBrush = null;
        }

        #endregion

        #region UI处理
        private void UpdateUi()
        {
            // Redraws in a fixed order: version-gated icons, labels, DND icon, background,
            // tooltip, then the list update event. Any exception is logged and swallowed, so a
            // failure part way through leaves the later parts unchanged and skips the event.
            try
            {
                if (_currentVersion > 1)
                {
                    // Unread messages win over read ones. With 2 unread the unread icon shows
                    // whatever the read count; 0 unread and 3 read shows the read icon; 0 and 0
                    // shows the empty icon.
                    if (_mINewVoiceMessage > 0)
                    {
                        ImgVoiceMessage.Source = _voiceMsgQ1;
                    }
                    else if (_mINewVoiceMessage < 1 && _mIOldVoiceMessage > 0)
                    {
                        ImgVoiceMessage.Source = _voiceMsgQ3;
                    }
                    else
                    {
                        ImgVoiceMessage.Source = _voiceMsgQ2;
                    }

                    // A stored alarm shows the waiting icon unless the extension is ringing for
                    // its alarm, which starts the animation at ring1. With no alarm and no alarm
                    // ringing, the timer stops and the other waiting icon shows.
                    if (!string.IsNullOrEmpty(_mStrAlarmClock) && _mEStatus != CsExtStatus.ExtAlarmClock)
                    {
                        ImgAlarmClock.Source = _alarmClockW1;
                    }
                    else if (_mEStatus == CsExtStatus.ExtAlarmClock)
                    {
                        _alarmClockTimer.Start();
                        ImgAlarmClock.Source = _alarmClockRing1;
                    }
                    else
                    {
                        _alarmClockTimer.Stop();
                        ImgAlarmClock.Source = _alarmClockW2;
                    }
                }

                // Both labels show text limited by LimitNameLength. When the shown text differs
                // from the full value it is drawn in DarkMagenta, so a shortened value stands out;
                // the full value remains in the tooltip.
                LblExtenNum.Content = Utils.GetStrLimit(_mStrExtNum, LimitNameLength);
                LblExtenName.Content = Utils.GetStrLimit(_mStrName, LimitNameLength);
                LblExtenNum.Foreground = LblExtenNum.Content.ToString() != _mStrExtNum ? Brushes.DarkMagenta : Brushes.Black;
                LblExtenName.Foreground = LblExtenName.Content.ToString() != _mStrName ? Brushes.DarkMagenta : Brushes.Black;

                //Set DND
                image_dnd.Source = null;
                // DND counts as overdue only when the end time is not the epoch value, contains no
                // "0000" and sorts before the current time. Both strings use the fixed-width
                // yyyy-MM-dd HH:mm:ss form, with fields running from year down to second, so an
                // ordinal comparison follows time order.
                if (_mEDnd == CsExtDndStatus.ExtDndSet)
                {
                    string currentDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    string endDate = MgrHelp.GetInstance().GetExtDndEnd(_mStrExtNum);
                    if (endDate != "1970-01-01 00:00:00" && !endDate.Contains("0000") && string.CompareOrdinal(currentDateTime, endDate) > 0)
                    {
                        image_dnd.Source = _overdueDnd;
                        // Setting this flag changes the status text in GetStatusString and turns
                        // the menu action in OnOpened back to setting DND.
                        _isDndOverdue = true;
                    }
                    else
                    {
                        image_dnd.Source = _dnd;
                    }
                }
                // Background by status: talking and any status not listed use image D; available,
                // not existed and alarm use C; ringing and ringback use E.
                var imgBrush = new ImageBrush();
                if (_mEStatus == CsExtStatus.ExtTalking)
                {
                    imgBrush.ImageSource = _extBkD;
                    Background = imgBrush;
                }
                else if (_mEStatus == CsExtStatus.ExtAvailable||_mEStatus == CsExtStatus.ExtNotExisted || _mEStatus == CsExtStatus.ExtAlarmClock)
                {
                    imgBrush.ImageSource = _extBkC;
                    Background = imgBrush;
                }
                else if (_mEStatus == CsExtStatus.ExtRing || _mEStatus == CsExtStatus.ExtRingback)
                {
                    imgBrush.ImageSource = _extBkE;
                    Background = imgBrush;
                }
                else
                {
                    imgBrush.ImageSource = _extBkD;
                    Background = imgBrush;
                }
                // The tooltip is built after the DND check so it reads the overdue flag set just
                // above.
                ToolTip = GetToolTip();
                if (UpdateListViewDataEvent != null)
                {
                    UpdateListViewDataEvent();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void UpdateUiExtRingTime()
        {
            LblRingTime.Content = _mRingTime;
        }

        private void UpdateUiExtOverDueDnd()
        {
            // Acts only on the first call after the flag was cleared; later calls do nothing until
            // an Update overload or UpdateDndStatus resets it. It refreshes the icon and tooltip
            // but not the rest of the tile, and raises no list event.
            if (!_isDndOverdue)
            {
                image_dnd.Source = _overdueDnd;
                _isDndOverdue = true;
                ToolTip = GetToolTip();
            }
        }

        private string GetToolTip()
        {
            // An empty cached group falls back to MgrHelp's lookup for this number, without
            // storing the result.
            string groupName = string.IsNullOrEmpty(_mExtGroupName) ? MgrHelp.GetInstance().GetExtGroup(_mStrExtNum) : _mExtGroupName;
            string strToolTip = string.Format(StrToolTipBase, _mStrExtNum, _mStrName,
                groupName,
                Utils.GetLimitationStr(_mELimit), GetStatusString());

            // Peer line chosen by status; other statuses add no peer line.
            if (_mEStatus == CsExtStatus.ExtRing)
            {
                strToolTip += string.Format(StrToolTipMainCall, _mStrPeer);
            }
            else if (_mEStatus == CsExtStatus.ExtRingback)
            {
                strToolTip += string.Format(StrToolTipCalling, _mStrPeer);
            }
            else if (_mEStatus == CsExtStatus.ExtTalking)
            {
                strToolTip += string.Format(StrToolTipTalking, _mStrPeer);
            }

            // add in version2 add more
            if (_currentVersion > 1)
            {
                // Voice counts and alarm lines are appended only above version 1, matching the
                // icons UpdateUi draws.
                strToolTip += string.Format(StrToolTipMore, _mINewVoiceMessage.ToString(CultureInfo.InvariantCulture), _mIOldVoiceMessage.ToString(CultureInfo.InvariantCulture));
                if (string.IsNullOrEmpty(_mStrAlarmClock))
                {
                    strToolTip += StrAlarmNoSet;
                }
                else
                {
                    // Parsed alarms are joined with CRLF between them and none after the last one.
                    // For example, three alarms get two separators.
                    List<string> lParseAlarmList;
                    Parser.ParseAlarms(_mStrAlarmClock, out lParseAlarmList);
                    int iLoop = 1;
                    foreach (var strAlarm in lParseAlarmList)
                    {
                        strToolTip += strAlarm;
                        if(iLoop != lParseAlarmList.Count)
                        {
                             strToolTip += "\r\n";
                        }
                        iLoop++;
                    }
                }
            }
            return strToolTip;
        }

        /// <summary>
        /// 不要在OTSC中保存状态
        /// </summary>
        private string GetStatusString()
        {
            // Checked in priority order: talking beats DND, and DND beats every other status.
            // After that come available or not existed, ringing and ringback, and anything else,
            // including ExtAlarmClock, reads as busy.
            string statusStr;
            if (_mEStatus == CsExtStatus.ExtTalking)
            {
                statusStr = StrTalking;
            }
            else if (_mEDnd == CsExtDndStatus.ExtDndSet)
            {
                // An unlimited DND keeps this text. Otherwise the start and end from MgrHelp are
                // shown, or the expired text once _isDndOverdue is set.
                string strEndTime = "永久";
                string endDate = MgrHelp.GetInstance().GetExtDndEnd(_mStrExtNum);
                string startDate = MgrHelp.GetInstance().GetExtDndStart(_mStrExtNum);
                // Uses the same end-time tests as the expiry check in UpdateUi, so both agree on
                // which DND has no end.
                if (string.CompareOrdinal(endDate, "1970-01-01 00:00:00") != 0 && !endDate.Contains("0000"))
                {
                    strEndTime = string.Format("{0} 至 {1}",startDate,endDate);
                }

                statusStr = _isDndOverdue ? "免打扰(已过期)" : string.Format("免打扰({0})", strEndTime);
            }
            else if (_mEStatus == CsExtStatus.ExtAvailable||_mEStatus == CsExtStatus.ExtNotExisted)
            {
                statusStr = StrAvailable;
            }
            else if (_mEStatus == CsExtStatus.ExtRing)
            {
                statusStr = StrRinging;
            }
            else if (_mEStatus == CsExtStatus.ExtRingback)
            {
                statusStr = StrRingBack;
            }
            else
            {
                statusStr = StrBusy;
            }
            return statusStr;
        }
        #endregion

        #region click actions
        private void SetExtNameClick(object sender, RoutedEventArgs e)
        {
            // Needs an extension number. The modal edit dialog gets the current number and name,
            // and this handler does not refresh the tile afterwards.
            if (string.IsNullOrEmpty(_mStrExtNum))
            {
                return;
            }

            // popup the ui
            try
            {
                var frmEditExten = new EditExten(_mStrExtNum, _mStrName);
                frmEditExten.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void DndConfigClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_mStrExtNum))
            {
                return;
            }

            // popup the ui or post a event (请求免打扰状态)
            try
            {
                // The Tag from OnOpened picks the action. For setting, the DND dialog opens
                // prefilled with the current start and end only when MgrHelp reports DND set,
                // otherwise with empty times. Any other tag sends a request with 0 and empty times
                // through WrapBridgeService.
                var flag = (string)menuItemSetExtDnd.Tag;
                if (flag == SetDndFlag)
                {
                    var frmDnd = new DndDlg();
                    CsExtDndStatus extDndStatus = MgrHelp.GetInstance().GetExtDndStatus(_mStrExtNum);
                    
                    string pStrStartTime = string.Empty;
                    string pStrEndTime = string.Empty;
                    if (extDndStatus == CsExtDndStatus.ExtDndSet)
                    {
                        pStrStartTime = MgrHelp.GetInstance().GetExtDndStart(_mStrExtNum);
                        pStrEndTime = MgrHelp.GetInstance().GetExtDndEnd(_mStrExtNum);
                    }
                    frmDnd.SetOneExtDnd(_mStrExtNum, pStrStartTime, pStrEndTime);
                    frmDnd.ShowDialog();
                    return;
                }
                WrapBridgeService.BsSetExtDndStatus(_mStrExtNum, 0, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void SetLimitPbxInterClick(object sender, RoutedEventArgs e)
        {
            // Each limit handler passes its own code to SetExtenLimit: PbxInterItem 1, InterItem
            // 2, CityItem 3, NationalItem 4, InterNationalItem 5.
            SetExtenLimit(1);
        }

        private void SetLimitInterClick(object sender, RoutedEventArgs e)
        {
            SetExtenLimit(2);
        }

        private void SetLimitCityClick(object sender, RoutedEventArgs e)
        {
            SetExtenLimit(3);
        }

        private void SetLimitNationalClick(object sender, RoutedEventArgs e)
        {
            SetExtenLimit(4);
        }

        private void SetLimitInterNationalClick(object sender, RoutedEventArgs e)
        {
            SetExtenLimit(5);
        }

        private void SetExtenLimit(int type)
        {
            // Ignored without an extension number. The tile is not changed here, so the checked
            // limit item follows only when UpdateLimit or another setter stores a new value.
            if (string.IsNullOrEmpty(_mStrExtNum))
            {
                return;
            }
            try
            {
                WrapBridgeService.BsSetExtLimit(_mStrExtNum, type);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ClockConfigClick(object sender, RoutedEventArgs e)
        {
            // Ignored without an extension number; otherwise the alarm dialog is loaded for this
            // extension before it is shown modally.
            if (string.IsNullOrEmpty(_mStrExtNum))
            {
                return;
            }

            // popup the ui or post a event
            try
            {
                var frmAlarmClock = new AlarmClockDlg();
                frmAlarmClock.PopAlarmSettingForm(_mStrExtNum);
                frmAlarmClock.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ForceInsertClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The OperationDefect flag is set before the request, and OnOpened disables the
                // insert and break items while it is set. The handler toggles: if the client's
                // talk status is already force insert it cancels, otherwise it requests an insert
                // from the bound phone on this extension with mode "w".
                OperationDefect.GetInstance().SetForceInsertStatus(true);
                CsExtTalkStatus curStatus = CommonMgr.GetInstance().GetTalkStatus();
                if (curStatus == CsExtTalkStatus.ExtForceInsert)
                {
                    WrapBridgeService.BsCancelForceInsert(_bindPhone, 
                        ExpandInfo.GetInstance().GetId());
                }
                else
                {
                    WrapBridgeService.BsForceInsert(_bindPhone, ExpandInfo.GetInstance().GetId(), 
                        _mStrExtNum, "w");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ExtenSpyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same toggle as force insert, keyed on the spy talk status. OnOpened disables the
                // spy item only for missing rights, not for this flag.
                OperationDefect.GetInstance().SetExtenSpyStatus(true);
                CsExtTalkStatus curStatus = CommonMgr.GetInstance().GetTalkStatus();
                if (curStatus == CsExtTalkStatus.ExtSpy)
                {
                    WrapBridgeService.BsCancelExtenSpy(_bindPhone,
                        ExpandInfo.GetInstance().GetId());
                }
                else
                {
                    WrapBridgeService.BsExtenSpy(_bindPhone, ExpandInfo.GetInstance().GetId(), _mStrExtNum);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ForceBreakClick(object sender, EventArgs e)
        {
            try
            {
                // Same toggle as force insert, keyed on the force break status; the break mode
                // comes from CommonMgr.
                OperationDefect.GetInstance().SetForceBreakStatus(true);
                CsExtTalkStatus curStatus = CommonMgr.GetInstance().GetTalkStatus();
                if (curStatus == CsExtTalkStatus.ExtForceBreak)
                {
                    WrapBridgeService.BsCancelForceBreak(_bindPhone,
                        ExpandInfo.GetInstance().GetId());
                }
                else
                {
                    WrapBridgeService.BsForceBreak(_bindPhone, ExpandInfo.GetInstance().GetId(), _mStrExtNum,
                        CommonMgr.GetInstance().GetForceBreakMode());
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// //代接
        /// </summary>
        private void PickUpClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets the OperationDefect pickup flag, which OnOpened reads to grey out the
                // pickup item on later openings.
                OperationDefect.GetInstance().SetPickUpStatus(true);
                WrapBridgeService.BsPickup(_bindPhone, _mStrExtNum);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        /// <summary>
        /// 打开菜单前设置状态
        /// </summary>
        private void OnOpened(object sender, RoutedEventArgs e)
        {
            // Runs each time the context menu opens. It sets the DND header and Tag, checks one
            // limit item, applies rights, then strips and re-adds the call items. This method only
            // ever sets IsEnabled to false, never back to true.
            try
            {
                #region 分机名:
                // modify for the perms.
                if (!UserRights.IsAllowEditExtenName)
                {
                    menuItemSetExtName.IsEnabled = false;
                }
                #endregion

                #region 免打扰
                // An overdue DND is offered as a new setting, the same as having none.
                if (_mEDnd == CsExtDndStatus.ExtDndSet && !_isDndOverdue)
                {
                    menuItemSetExtDnd.Header = string.Format(StrDndInfo, "取消");
                    menuItemSetExtDnd.Tag = CancelDndFlag; // 标记为Cancel的动作

                }
                else
                {
                    menuItemSetExtDnd.Header = string.Format(StrDndInfo, "设置");
                    menuItemSetExtDnd.Tag = SetDndFlag; // 标记为Set的动作

                }
                // modify for the perms./
                if (!UserRights.IsAllowSetDnd)
                {
                    menuItemSetExtDnd.IsEnabled = false;
                }
                #endregion

                #region 拨打权限
                // All five items are cleared first so only the current limit is checked; a limit
                // value matching no case leaves none checked.
                PbxInterItem.IsChecked = false;
                InterItem.IsChecked = false;
                CityItem.IsChecked = false;
                NationalItem.IsChecked = false;
                InterNationalItem.IsChecked = false;
                switch (_mELimit)
                {
                    case CsExtLimit.ExtLimitPbx:
                        PbxInterItem.IsChecked = true;
                        break;
                    case CsExtLimit.ExtLimitInteral:
                        InterItem.IsChecked = true;
                        break;
                    case CsExtLimit.ExtLimitCity:
                        CityItem.IsChecked = true;
                        break;
                    case CsExtLimit.ExtLimitNational:
                        NationalItem.IsChecked = true;
                        break;
                    case CsExtLimit.ExtLimitInterNational:
                        InterNationalItem.IsChecked = true;
                        break;
                }

                // modify for the perms./
                if (!UserRights.IsAllowSetRights)
                {
                    menuItemSetCallRight.IsEnabled = false;
                }
                #endregion

                #region 定时叫醒
                if (_currentVersion < 2)
                {
                    menuIteSetAlarmClock.Visibility = Visibility.Collapsed;
                }
                // modify for the perms./
                if (!UserRights.IsAllowSetAlarm)
                {
                    menuIteSetAlarmClock.IsEnabled = false;
                }
                #endregion

                #region Clear ContextMenu
                // remove dynamically added menu items
                for (var j = cm.Items.Count - 1; j >= 4; j--)
                {
                    cm.Items.RemoveAt(j);
                }
                #endregion

                #region 通话菜单
                // Needs a version above 0. All three actions are offered only when the bound phone
                // is available or not existed and the client is not already inserting, breaking or
                // spying. Otherwise only the matching cancel item appears, and only while the
                // bound phone is talking and this extension is the insert target or talk number.
                if (_mEStatus == CsExtStatus.ExtTalking && _currentVersion > 0)
                {

                    var menuItemForceInsert = new MenuItem();
                    var menuItemForceBreak = new MenuItem();
                    var menuItemExtenSpy = new MenuItem();
                    CsExtStatus curBindExtStatus = MgrHelp.GetInstance().GetExtStatus(_bindPhone);
                    CsExtTalkStatus curStatus = CommonMgr.GetInstance().GetTalkStatus();
                    if ((curBindExtStatus == CsExtStatus.ExtAvailable || curBindExtStatus == CsExtStatus.ExtNotExisted) &&
                        (curStatus != CsExtTalkStatus.ExtForceInsert && curStatus != CsExtTalkStatus.ExtForceBreak && curStatus != CsExtTalkStatus.ExtSpy))
                    {
                        menuItemForceInsert.Click += ForceInsertClick;
                        menuItemForceInsert.Header = "强插";
                        cm.Items.Add(menuItemForceInsert);
                        menuItemForceBreak.Click += ForceBreakClick;
                        menuItemForceBreak.Header = "强拆";
                        cm.Items.Add(menuItemForceBreak);
                        menuItemExtenSpy.Click += ExtenSpyClick;
                        menuItemExtenSpy.Header = "监听";
                        cm.Items.Add(menuItemExtenSpy);
                    }
                    else if (curStatus == CsExtTalkStatus.ExtForceInsert &&
                        (curBindExtStatus == CsExtStatus.ExtTalking
                        && CommonMgr.GetInstance().GetForceInsertNum() == _mStrExtNum))
                    {
                        menuItemForceInsert.Click += ForceInsertClick;
                        menuItemForceInsert.Header = "取消强插";
                        cm.Items.Add(menuItemForceInsert);
                    }
                    else if (curStatus == CsExtTalkStatus.ExtForceBreak &&
                        (curBindExtStatus == CsExtStatus.ExtTalking
                        && _mStrExtNum == ExpandInfo.GetInstance().GetStrTalkNumber()))
                    {
                        menuItemForceBreak.Click += ForceBreakClick;
                        menuItemForceBreak.Header = "取消强拆";
                        cm.Items.Add(menuItemForceBreak);
                    }
                    else if (curStatus == CsExtTalkStatus.ExtSpy &&
                        (curBindExtStatus == CsExtStatus.ExtTalking
                        && _mStrExtNum == ExpandInfo.GetInstance().GetStrTalkNumber()))
                    {
                        menuItemExtenSpy.Click += ExtenSpyClick;
                        menuItemExtenSpy.Header = "取消监听";
                        cm.Items.Add(menuItemExtenSpy);
                    }

                    // Items are disabled whether or not they were added; disabling one that is not
                    // in the menu has no visible effect.
                    if (OperationDefect.GetInstance().GetForceInsertStatus() || OperationDefect.GetInstance().GetForceBreakStatus())
                    {
                        menuItemForceInsert.IsEnabled = false;
                        menuItemForceBreak.IsEnabled = false;
                    }
                    if (!UserRights.IsAllowForceInsert)
                    {
                        menuItemForceInsert.IsEnabled = false;
                    }
                    if (!UserRights.IsAllowForceBreak)
                    {
                        menuItemForceBreak.IsEnabled = false;
                    }
                    if (!UserRights.IsAllowExtenSpy)
                    {
                        menuItemExtenSpy.IsEnabled = false;
                    }
                }
                #endregion

                #region 振铃菜单
                // A ringing extension offers pickup when the bound phone is available or not
                // existed. If this tile is the bound phone itself, it instead offers to cancel a
                // running force break, or else a force insert, each gated by rights and a
                // non-empty target number.
                if (_mEStatus == CsExtStatus.ExtRing)
                {
                    CsExtStatus curStatus = MgrHelp.GetInstance().GetExtStatus(_bindPhone);
                    if (curStatus == CsExtStatus.ExtAvailable || curStatus == CsExtStatus.ExtNotExisted)
                    {
                        var menuItemPickUp = new MenuItem { Header = "代答" };
                        menuItemPickUp.Click += PickUpClick;
                        cm.Items.Add(menuItemPickUp);
                        if(OperationDefect.GetInstance().GetPickUpStatus())
                        {
                            menuItemPickUp.IsEnabled = false;
                        }
                        
                    }
                    else if (_mStrExtNum == _bindPhone)
                    {
                        var menuItemForceInsert = new MenuItem();
                        var menuItemForceBreak = new MenuItem();
                        CsExtTalkStatus curTalkStatus = CommonMgr.GetInstance().GetTalkStatus();
                        if (curTalkStatus == CsExtTalkStatus.ExtForceBreak && CommonMgr.GetInstance().GetForceBreakNum().Length != 0 && UserRights.IsAllowForceBreak)
                        {
                            menuItemForceBreak.Click += ForceBreakClick;
                            menuItemForceBreak.Header = "取消强拆";
                            cm.Items.Add(menuItemForceBreak);
                        }
                        else if (curTalkStatus == CsExtTalkStatus.ExtForceInsert && CommonMgr.GetInstance().GetForceInsertNum().Length != 0 && UserRights.IsAllowForceInsert)
                        {
                            menuItemForceInsert.Click += ForceInsertClick;
                            menuItemForceInsert.Header = "取消强插";
                            cm.Items.Add(menuItemForceInsert);
                        }
                        if(OperationDefect.GetInstance().GetForceInsertStatus() || OperationDefect.GetInstance().GetForceBreakStatus())
                        {
                            menuItemForceInsert.IsEnabled = false;
                            menuItemForceBreak.IsEnabled = false;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
