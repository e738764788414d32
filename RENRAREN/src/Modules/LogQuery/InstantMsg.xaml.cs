/*
 * Runs an instant-message window: it shows one day's message log as list items, sends broadcast,
 * queue or person-to-person messages through the bridge, and appends messages reported back by the
 * sink. Each sink handler unpacks its event arguments and queues a delegate on the window's
 * Dispatcher, and that delegate changes the list, the operator collection or the queue name. On
 * load the window asks the bridge for operators and queues, reads today's log file and then
 * gathers the log file names so the date picker gets its earliest day. Closing removes the three
 * sink subscriptions made by the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RENRAREN.UserControls;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.LogQuery
{
    public partial class InstantMsg
    {
        #region 变量

        private const string StrGetOperatorErr = "获取话务台用户列表超时或者失败！";
        private const string StrGetQueueFail = "获取队列信息失败！";

        /// <summary>
        /// Event source for the three subscriptions; it stays referenced so WindowClosing can
        /// detach from the same object it attached to.
        /// </summary>
        private readonly SinkBridgeService _mSink;
        /// <summary>
        /// The two handler delegates are kept in fields so the -= in WindowClosing removes exactly
        /// the instances added in SetSink.
        /// </summary>
        private SinkBridgeService.CommonEventHandle _mSyncMsgEvent;
        private SinkBridgeService.CommonEventHandle _mGetOperatorHandleEvent;
        /// <summary>
        /// Items of the operator combo box once scope 2 is chosen; refilled by GetOperators without
        /// the current user's own name.
        /// </summary>
        private readonly StringCollections _operatorSource;
        /// <summary>
        /// First queue reported by QueryQueues; stays empty until a non-empty successful reply
        /// arrives.
        /// </summary>
        private string _queueName;
        private readonly ObjectCollections _mImstantMsg;
        private readonly string _bindPhone;
        private readonly string _userName;
        private readonly string _baseDirectory;
        private readonly DateControl _startTimeTextBox;
        /// <summary>
        /// Log file names without extension, in yyyyMMdd form, compared against the date typed in
        /// the date control.
        /// </summary>
        private readonly List<string> _allRecordFiles;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        #endregion

        #region 构造函数
        public InstantMsg()
        {
            InitializeComponent();
            InitBitmapImages();

            _mSink = App.GetSink();
            SetSink();

            _operatorSource = new StringCollections();
            _queueName = string.Empty;

            _mImstantMsg = new ObjectCollections();
            LViewLog.ItemsSource = _mImstantMsg;
            _bindPhone = CommonMgr.GetInstance().GetBindPhone();
            _userName = CommonMgr.GetInstance().GetUserName();
            _baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            _startTimeTextBox = new DateControl();
            SPanelTime.Children.Add(_startTimeTextBox);

            _allRecordFiles = new List<string>();

            // Paired with SetInstantMsgWinShow(false) in WindowClosing.
            SubWinController.GetInstance().SetInstantMsgWinShow(true);
        }
        #endregion

        #region 初始化图片
        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }
        #endregion

        #region 绑定事件
        private void SetSink()
        {
            _mSyncMsgEvent = HandleSetSyncMsg;
            _mGetOperatorHandleEvent = HandleGetOperatorEvent;
            _mSink.SetSyncMsgEvent += _mSyncMsgEvent;
            _mSink.QueryOperatorEvent += _mGetOperatorHandleEvent;
            _mSink.QueryQueueEvent += HandleQueryQueueEvent;
        }
        #endregion

        #region 事件处理函数
        /// <summary>
        /// The Dispatcher.BeginInvoke overload used here passes the null argument as the first
        /// delegate parameter (nouse) and then binds the array values to the remaining parameters
        /// by position, in array order.
        /// </summary>
        private void HandleSetSyncMsg(object sender, EventArgs e)
        {
            var simEvent = (SyncMsgEventArgs)e;

            var strCaller = string.Empty;
            var strOperator = string.Empty;
            var operate = -1;
            var strType = string.Empty;
            var strMsg = string.Empty;
            var bSuccess = false;
            simEvent.GetInfo(ref  strCaller,
                             ref  strOperator,
                             ref  operate,
                             ref  strType,
                             ref  strMsg,
                             ref  bSuccess);

            object[] stParams = { strCaller,
                                   strOperator,
                                   operate,
                                   strType,
                                   strMsg,
                                   bSuccess };
            SetSyncMsgDelegate dhSetSyncMsg = SetSyncMsg;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dhSetSyncMsg, null, stParams);
        }

        private void HandleGetOperatorEvent(object sender, EventArgs e)
        {
            var qreEvent = (QueryRecordEventArgs)e;

            var bindPhone = string.Empty;
            var strOperators = string.Empty;
            var bSuccess = false;
            qreEvent.GetInfo(ref bindPhone, ref strOperators, ref bSuccess);

            object[] stParams = { bindPhone, strOperators, bSuccess };
            GetOperatorDelegate dhGetOperator = GetOperators;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dhGetOperator, null, stParams);
        }

        private void HandleQueryQueueEvent(object sender, EventArgs e)
        {
            var qreEvent = (QueryQueueEventArgs)e;

            var strCaller = string.Empty;
            var strBindQueue = string.Empty;
            var strQueues = string.Empty;
            var bSuccess = false;
            qreEvent.GetInfo(ref strCaller, ref strBindQueue, ref strQueues, ref bSuccess);

            object[] stParams = { strCaller, strBindQueue, strQueues, bSuccess };
            QueryQueueDelegate dhQueryQueue = QueryQueues;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, dhQueryQueue, null, stParams);
        }

        /// <summary>
        /// Escape anywhere in the window closes it, which also runs WindowClosing.
        /// </summary>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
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

        private void BtnSendClick(object sender, RoutedEventArgs e)
        {
            SendInstantMsg();
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void ClearAlllogMenuClick(object sender, RoutedEventArgs e)
        {
            _mImstantMsg.Clear();
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// LoadRecord runs before LoadAllRecordFile on purpose: through CheckFile it creates the
        /// user's log directory and today's file, so the directory listing that follows exists and
        /// is not empty.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            WrapBridgeService.BsQueryOperators();
            WrapBridgeService.BsQueryQueue(_bindPhone);
            LoadRecord(string.Format("{0:yyyyMMdd}", DateTime.Now));
            LoadAllRecordFile();
        }

        /// <summary>
        /// Detaching matters because an attached sink still holds the handlers of a closed window
        /// and would keep posting UI work to it. The method-group removal of HandleQueryQueueEvent
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SubWinController.GetInstance().SetInstantMsgWinShow(false);
            _mSink.SetSyncMsgEvent -= _mSyncMsgEvent;
            _mSink.QueryOperatorEvent -= _mGetOperatorHandleEvent;
            _mSink.QueryQueueEvent -= HandleQueryQueueEvent;
        }

        private void CmbSendScopeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before both combo boxes
            // are assigned.
            if (CmbSendScope == null || CmbSendObject == null)
            {
                return;
            }
            switch (CmbSendScope.SelectedIndex)
            {
                case 1:
                    {
                        // A Label treats a single underscore as an access-key marker; doubling
                        // each underscore makes it show literally.
                        LblQueueName.Content = _queueName.Replace("_", "__");
                        CmbSendObject.Visibility = Visibility.Hidden;
                        LblQueueName.Visibility = Visibility.Visible;
                        LblQueueNameTitle.Visibility = Visibility.Visible;
                    }
                    break;
                case 2:
                    {
                        CmbSendObject.ItemsSource = _operatorSource;
                        CmbSendObject.Visibility = Visibility.Visible;
                        // Selects the first operator by default;
                        // InstantItemAddChatNameToSelectEvent overrides this right after switching
                        // to scope 2.
                        CmbSendObject.SelectedIndex = 0;
                        LblQueueName.Visibility = Visibility.Hidden;
                        LblQueueNameTitle.Visibility = Visibility.Hidden;
                    }
                    break;
                default:
                    {
                        CmbSendObject.Visibility = Visibility.Hidden;
                        LblQueueName.Visibility = Visibility.Hidden;
                        LblQueueNameTitle.Visibility = Visibility.Hidden;
                    }
                    break;
            }
        }

        /// <summary>
        /// Limits the message to 200 characters after trimming. On overflow it deletes one
        /// character before the caret; while DeleteTextInRun removes nothing, the caret is moved
        /// further back and the delete is tried again. The loop stops at the first character
        /// removed, so, for example, pasting into a box that already holds 200 characters removes
        /// one character for this change.
        /// </summary>
        private void TxbContentTextChanged(object sender, TextChangedEventArgs e)
        {
            var textRange = new TextRange(TxbContent.Document.ContentStart, TxbContent.Document.ContentEnd);
            var value = textRange.Text.Trim();
            if (value.Length > 200)
            {
                var position = 0;
                while (TxbContent.CaretPosition != null && TxbContent.CaretPosition.DeleteTextInRun(-1) == 0)
                {
                    TxbContent.CaretPosition = TxbContent.CaretPosition.GetPositionAtOffset(--position);
                }
            }
        }

        private void TxbContentPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Returns at once when the key is Ctrl itself; Return still sends, whatever the
            // modifiers.
            if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                return;
            }

            if (e.Key == Key.Return)
            {
                SendInstantMsg();
            }
        }

        private void BtnMsgSearchClick(object sender, RoutedEventArgs e)
        {
            // The date control's text minus its dashes gives the yyyyMMdd name used for the log
            // files; a day with no file just empties the list.
            var date = _startTimeTextBox.Text.Trim().Replace("-", string.Empty);
            if (_allRecordFiles.Contains(date))
            {
                LoadRecord(date);
            }
            else
            {
                _mImstantMsg.Clear();
            }
        }
        #endregion

        #region 委托处理方法

        private delegate void GetOperatorDelegate(string nouse, string strOperators, string strErrMsg, bool bSuccess);
        private void GetOperators(string nouse, string strOperators, string strErrMsg, bool bSuccess)
        {
            try
            {
                // A failed query keeps the previous operator list unchanged.
                if (!bSuccess)
                {
                    Logger.Warn(StrGetOperatorErr);
                    return;
                }
                _operatorSource.Clear();
                var arrOperators = strOperators.Split(new[] { ',' });
                foreach (var strOperator in arrOperators)
                {
                    // Blank entries from leading, trailing or doubled commas, and the current
                    // user, are left out so the user cannot pick themselves.
                    if ((strOperator.Length == 0) || (strOperator == _userName))
                    {
                        continue;
                    }
                    _operatorSource.Add(strOperator);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private delegate void SetSyncMsgDelegate(string nouse, string strCaller, string strType, int operate, string strMsg,
                                                 string strOperator, bool bSuccess);
        private void SetSyncMsg(string nouse, string strCaller, string strType, int operate, string strMsg, string strOperator,
            bool bSuccess)
        {
            // Events of any other type on the same sink are ignored.
            if (strType != "InstantMsg")
            {
                return;
            }
            var arrMsgInfo = strMsg.Split(new[] { '|' });
            // A failed send shows a blank error row and returns without touching the input box.
            if (!bSuccess)
            {
                var imsgItems = new InstantMsgItem(string.Empty, string.Empty, string.Empty,
                                                       CsInstantContentType.Error);
                _mImstantMsg.Add(imsgItems);
                ScrollToBottom();
                return;
            }
            try
            {
                // A successful InstantMsg event clears and refocuses the input box before the
                // message is checked, so even a short or off-day message clears what was typed.
                TxbContent.Document.Blocks.Clear();
                TxbContent.Focus();

                // Needs at least the five fields time|name|type|receiver|content written by
                // SendInstantMsg.
                if (arrMsgInfo.Length < 5)
                {
                    return;
                }
                var strName = string.Empty;
                var csIsContent = CsInstantContentType.Error;
                var currDate = _startTimeTextBox.Text.Trim().Replace("-", string.Empty);
                var curSysDate = string.Format("{0:yyyyMMdd}", DateTime.Now);
                // When another day is shown, the live message is not appended; if it came from
                // this window's bound phone, the view jumps back to today's log instead.
                if (currDate != curSysDate)
                {
                    if (strCaller == _bindPhone)
                    {
                        LoadRecord(string.Format("{0:yyyyMMdd}", DateTime.Now));
                    }
                    return;
                }
                var strTime = arrMsgInfo[0];
                // Takes everything after the fourth separator, on the assumption that field 3 is
                // empty, so any '|' inside the text survives. Example: "10:00:00|bob|1||hi|there"
                // gives 8 + 3 + 1 + 4 = 16, so the content is "hi|there".
                var strContent = strMsg.Substring(arrMsgInfo[0].Length + arrMsgInfo[1].Length + arrMsgInfo[2].Length + 4);
                if (arrMsgInfo[2] == "1")
                {
                    strName = arrMsgInfo[1];
                    csIsContent = CsInstantContentType.BroadCast;
                }
                else if (arrMsgInfo[2] == "2")
                {
                    strName = arrMsgInfo[1];
                    csIsContent = CsInstantContentType.Queue;
                }
                else if (arrMsgInfo[2] == "3")
                {
                    // Person-to-person messages use only field 4, so the text ends at its first
                    // '|'. The row is labelled with the receiver when this bound phone sent it and
                    // with the sender otherwise.
                    strContent = arrMsgInfo[4];
                    if (strCaller == _bindPhone)
                    {
                        strName = arrMsgInfo[3];
                        csIsContent = CsInstantContentType.PersonalOut;
                    }
                    else
                    {
                        strName = arrMsgInfo[1];
                        csIsContent = CsInstantContentType.PersonalIn;
                    }
                }

                // An unrecognised type code leaves an empty name and the Error type.
                var imsgItems = new InstantMsgItem(strTime, strName, strContent, csIsContent);
                imsgItems.AddChatNameToSelectEvent += InstantItemAddChatNameToSelectEvent;
                _mImstantMsg.Add(imsgItems);
                ScrollToBottom();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private delegate void QueryQueueDelegate(string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess);
        private void QueryQueues(string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (!bSuccess)
                {
                    Logger.Warn(StrGetQueueFail);
                    return;
                }
                // An empty or blank queue list leaves _queueName as it was.
                if (strQueues.Trim().Length == 0)
                {
                    return;
                }
                var qs = strQueues.Split(new[] { ',' });
                _queueName = qs[0];
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion

        #region 滚动条滚到相应的位置
        /// <summary>
        /// Selecting the last item lets ScrollIntoView find it; clearing the selection afterwards
        /// leaves no row highlighted.
        /// </summary>
        private void ScrollToBottom()
        {
            LViewLog.SelectedIndex = LViewLog.Items.Count - 1;
            LViewLog.ScrollIntoView(LViewLog.SelectedItem);
            LViewLog.SelectedIndex = -1;
        }
        #endregion

        #region 消息项添加至选择名称
        /// <summary>
        /// Clicking a name in a message item prepares a personal reply. Setting scope 2 first runs
        /// CmbSendScopeSelectionChanged, which binds and shows the operator combo; the Text
        /// assignment after it replaces the default first selection. The user's own name is
        /// ignored.
        /// </summary>
        private void InstantItemAddChatNameToSelectEvent(string name)
        {
            if (name == _userName)
            {
                return;
            }
            CmbSendScope.SelectedIndex = 2;
            CmbSendObject.Text = name;
            TxbContent.Focus();
        }
        #endregion

        #region 加载对应的消息记录
        private void LoadRecord(string date)
        {
            try
            {
                // The log path is <base>\InstantMsg\<user>\<yyyyMMdd>.log.
                var fileRecord = string.Format(@"{0}InstantMsg\{1}\{2}.log", _baseDirectory, _userName, date);
                CheckFile(fileRecord, date);
                // The list is cleared before the file is opened, so a date with no file, whose
                // StreamReader throws, leaves an empty list and a logged error.
                _mImstantMsg.Clear();
                var sr = new StreamReader(fileRecord);
                var temp = string.Empty;
                while (temp != null)
                {
                    temp = sr.ReadLine();
                    if (temp == null)
                    {
                        continue;
                    }
                    var arrInfo = temp.Split(new[] { '|' });
                    // Saved lines have the form time|type|name|content; lines with fewer than four
                    // fields are skipped.
                    if (arrInfo.Length < 4)
                    {
                        continue;
                    }
                    var strTime = arrInfo[0];
                    // Skips the first three fields and their three separators, so a '|' in the
                    // content is kept. Example: "10:00:00|1|bob|a|b" gives 8 + 1 + 3 + 3 = 15, so
                    // the content is "a|b".
                    var strContent = temp.Substring(arrInfo[0].Length + arrInfo[1].Length + arrInfo[2].Length + 3);
                    CsInstantContentType type = GetImType(arrInfo[1]);
                    var imsgItem = new InstantMsgItem(strTime, arrInfo[2], strContent, type);
                    imsgItem.AddChatNameToSelectEvent += InstantItemAddChatNameToSelectEvent;
                    _mImstantMsg.Add(imsgItem);
                }
                sr.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Maps the saved type code to a display type; stored logs have their own "4" code for
        /// incoming personal messages, and any other code maps to Error.
        /// </summary>
        private CsInstantContentType GetImType(string strType)
        {
            var msgType = CsInstantContentType.Error;
            switch (strType)
            {
                case "1":
                    msgType = CsInstantContentType.BroadCast;
                    break;
                case "2":
                    msgType = CsInstantContentType.Queue;
                    break;
                case "3":
                    msgType = CsInstantContentType.PersonalOut;
                    break;
                case "4":
                    msgType = CsInstantContentType.PersonalIn;
                    break;
            }
            return msgType;
        }
        #endregion

        #region 加载所有的消息记录文件名
        private void LoadAllRecordFile()
        {
            _allRecordFiles.Clear();
            var directory = new DirectoryInfo(string.Format(@"{0}InstantMsg\{1}", _baseDirectory, _userName));
            foreach (var file in directory.GetFiles())
            {
                // Drops everything from the first dot, so "yyyyMMdd.log" becomes "yyyyMMdd".
                var arr = file.Name.Split(new[] { '.' });
                _allRecordFiles.Add(arr[0]);
            }
            // yyyyMMdd strings sort chronologically as plain strings, so index 0 is the earliest
            // logged day and becomes the lower bound of the date control.
            _allRecordFiles.Sort();
            _startTimeTextBox.SetDateScope(_allRecordFiles[0]);
        }
        #endregion

        #region 检查文件
        private void CheckFile(string filePath, string date)
        {
            var dir = string.Format(@"{0}InstantMsg\{1}", _baseDirectory, _userName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Only today's missing file is created; past days without a file stay absent.
            if (!File.Exists(filePath) && date == string.Format("{0:yyyyMMdd}", DateTime.Now))
            {
                File.Create(filePath).Close();
            }
        }
        #endregion

        #region 发送消息
        private void SendInstantMsg()
        {
            var strContent = Utils.GetRichTextBoxContent(TxbContent);
            // Ignores an empty box and one holding just a line break, which is what pressing
            // Return in an empty box leaves.
            if ((strContent.Length == 0) || (strContent == "\r\n"))
            {
                return;
            }
            try
            {
                var scope = CsSyncScope.SameClient;
                var receiver = string.Empty;
                if (CmbSendScope.SelectedIndex == 1)
                {
                    // When the queue name equals this value, queue sending is refused with a
                    // warning.
                    if (_queueName == "无")
                    {
                        Utils.ShowWarnMessageBox("当前绑定分机不在队列中，无法发送消息！");
                        return;
                    }
                    scope = CsSyncScope.QueueClient;
                }
                else if (CmbSendScope.SelectedIndex == 2)
                {
                    scope = CsSyncScope.SimpleClient;
                    // With no operator selected, SelectedValue is null and the ToString call
                    // throws; the catch below logs it and nothing is sent.
                    receiver = CmbSendObject.SelectedValue.ToString();
                }
                // The payload layout time|user|scope|receiver|content is the one SetSyncMsg
                // splits. The receiver is empty except for scope index 2, which is what lets
                // SetSyncMsg skip only three fields to reach the content.
                var strMsg = string.Format("{0}|{1}|{2}|{3}|{4}", DateTime.Now.ToString("HH:mm:ss"), _userName, (int)scope,
                    receiver, strContent);
                WrapBridgeService.BsSyncMsg(_bindPhone, (int)scope, receiver, 1, "InstantMsg", strMsg);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
    }
}
