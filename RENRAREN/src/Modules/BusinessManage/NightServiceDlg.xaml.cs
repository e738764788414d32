/*
 * Lets the user choose where night-service calls for the bound phone are transferred: to an
 * extension or to a queue. The constructor subscribes to two SinkBridgeService events, fills the
 * extension list and marks the window as shown. WindowLoaded then asks the bridge for the queue
 * list. Each bridge reply is unpacked in its event handler and handed to the UI thread through
 * Dispatcher.BeginInvoke. The queue reply fills parallel name and number lists and preselects the
 * setting held by NightService. OK sends BsSetNightTransfer, and the later transfer reply either
 * shows success and closes or warns. WindowClosing removes both handlers and clears the shown
 * flag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.BusinessManage
{
    /// <summary>
    /// Interaction logic for NightServiceDlg.xaml
    /// </summary>
    public partial class NightServiceDlg : Window
    {

        private const string SetNightTransferSuccess = "设置夜服转移号码成功！";
        private const string SetNightTransferFail = "设置夜服转移号码失败，请检查绑定分机是否在队列中或者是否存在该队列。";
        private const string AlreadySettingInfo = "该号码已经是夜服转移号码！";
        private const string StrMustQueueName = "请选择队列！";
        private const string StrGetQueueFail = "获取队列信息失败！";

        /// <summary>
        /// Stored so WindowClosing removes the same handlers SetSink added; otherwise the sink's
        /// events keep referencing this window.
        /// </summary>
        private readonly SinkBridgeService _mSink;
        private SinkBridgeService.CommonEventHandle _mSetNightTransferHandleEvent;
        private SinkBridgeService.CommonEventHandle _mQueryQueueHandleEvent;

        /// <summary>
        /// Parallel lists filled by ParseQueueRecords: entry i of the names, shown in CmbQueue,
        /// belongs to entry i of the numbers, so the selected index maps a queue name to its
        /// number.
        /// </summary>
        private readonly StringCollections _queueNameSource;
        private readonly StringCollections _queueNumSource;
        /// <summary>
        /// Phone bound to this client. It is the subject of both bridge requests and the filter
        /// applied to transfer replies.
        /// </summary>
        private readonly string _bindPhone;

        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;


        public NightServiceDlg()
        {
            InitializeComponent();
            _mSink = App.GetSink();
            // Subscribing here, before WindowLoaded sends the queue query, ensures the reply
            // cannot arrive unhandled.
            SetSink();

            InitBitmapImages();

            _queueNameSource = new StringCollections();
            _queueNumSource = new StringCollections();
            CmbQueue.ItemsSource = _queueNameSource;
            CmbPhone.ItemsSource = MgrHelp.GetInstance().GetAllExts();
            // Preselects the first extension so that OK with the extension option has a value to
            // send.
            CmbPhone.SelectedIndex = 0;

            _bindPhone = CommonMgr.GetInstance().GetBindPhone();
            // Reset to false in WindowClosing.
            SubWinController.GetInstance().SetNightServiceWinShow(true);
        }

        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new Uri("..\\..\\Resource\\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri("..\\..\\Resource\\close_normal.png", UriKind.Relative));
        }

        private void SetSink()
        {
            _mSetNightTransferHandleEvent = HandleSetNightTransferEvent;
            _mQueryQueueHandleEvent = HandleQueryQueueEvent;
            _mSink.SetNightTransferEvent += _mSetNightTransferHandleEvent;
            _mSink.QueryQueueEvent += _mQueryQueueHandleEvent;
        }

        private void HandleSetNightTransferEvent(object sender, EventArgs e)
        {
            var eArgs = (SetNightTransferEventArgs) e;
            var strExtNum = string.Empty;
            var eType = CsExtNightTransferType.ExtNightTransferExt;
            var strTransferTo = string.Empty;
            var strOther = string.Empty;
            var strErrMsg = string.Empty;
            var bSuccess = false;
            eArgs.GetNightTransferInfo(ref strExtNum, ref eType, ref strTransferTo, ref strOther, ref strErrMsg, ref bSuccess);

            // Array order must match SetNightTransferDelegate after its first parameter.
            var parasArr = new object[5];
            parasArr[0] = strExtNum;
            parasArr[1] = eType;
            parasArr[2] = strTransferTo;
            parasArr[3] = strErrMsg;
            parasArr[4] = bSuccess;

            SetNightTransferDelegate setNightTransferDelegate = SetNightTransfer;
            // With this BeginInvoke overload, the separate argument (null here) becomes the
            // delegate's first parameter and the array elements follow, which is why the target
            // methods start with nouse.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, setNightTransferDelegate, null, parasArr);
        }

        private void HandleQueryQueueEvent(object sender, EventArgs e)
        {
            var eArgs = (QueryQueueEventArgs) e;
            var strBindQueue = string.Empty;
            var strQueues = string.Empty;
            var strErrMsg = string.Empty;
            var bSuccess = false;
            // The reply carries the bound queue, the whole queue list as one string, an error
            // message and a success flag.
            eArgs.GetInfo(ref strBindQueue, ref strQueues, ref strErrMsg, ref bSuccess);

            var parasArr = new object[4];
            parasArr[0] = strBindQueue;
            parasArr[1] = strQueues;
            parasArr[2] = strErrMsg;
            parasArr[3] = bSuccess;

            QueryQueueDelegate queryQueueDelegate = QueryQueues;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, queryQueueDelegate, null, parasArr);
        }


        /// <summary>
        /// Runs on the UI thread. On success it fills the queue lists, then shows the current
        /// NightService setting. An extension or unknown type checks the extension option and
        /// disables the queue combo; a queue type checks the queue option.
        /// </summary>
        private void QueryQueues(string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess)
        {
            try
            {
                if (bSuccess)
                {
                    ParseQueueRecords(strQueues);

                    CsExtNightTransferType eType = NightService.GetInstance().GetNightServiceType();
                    string strNightServiceNum = NightService.GetInstance().GetNightServiceNum();
                    if (eType == CsExtNightTransferType.ExtNightTransferExt || 
                        eType == CsExtNightTransferType.ExtNightTransferUnknown)
                    {
                        RbtQueue.IsChecked = false;
                        CmbQueue.IsEnabled = false;
                        RbtExten.IsChecked = true;
                    }
                    else if (eType == CsExtNightTransferType.ExtNightTransferQueue)
                    {
                        // If the stored number is not among the parsed queues, IndexOf yields -1
                        // and no queue is selected.
                        RbtExten.IsChecked = false;
                        RbtQueue.IsChecked = true;
                        // The queue whose number is stored is selected, which also fills the
                        // queue-number label.
                        CmbQueue.SelectedIndex = _queueNumSource.IndexOf(strNightServiceNum);
                    }
                }
                else
                {
                    // On failure the lists stay empty, so choosing the queue option and pressing
                    // OK stops at StrMustQueueName.
                    Logger.Warn(StrGetQueueFail);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// A success reply closes the dialog only when it concerns the bound phone; a success for
        /// another extension is ignored and the window stays open. A failure warns and returns
        /// focus to the extension combo regardless of which extension it concerns.
        /// </summary>
        private void SetNightTransfer(string nouse, 
                                      string strExtNum, 
                                      CsExtNightTransferType eType, 
                                      string strTransferTo, 
                                      string strErrMsg, 
                                      bool bSuccess)
        {
            if (bSuccess)
            {
                if (strExtNum == _bindPhone)
                {
                    Utils.ShowInfoMessageBox(SetNightTransferSuccess);
                    Close();
                }
            }
            else
            {
                Utils.ShowWarnMessageBox(SetNightTransferFail);
                CmbPhone.Focus();
            }            
        }


        /// <summary>
        /// Only sends the request; the dialog closes later, when SetNightTransfer receives a
        /// successful reply for the bound phone.
        /// </summary>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                CsExtNightTransferType eType = CsExtNightTransferType.ExtNightTransferUnknown;
                string nightTransferNum = string.Empty;

                // The radio state decides the type and number. With neither option checked, the
                // type stays Unknown and the number stays empty.
                if (RbtExten.IsChecked == true)
                {
                    eType = CsExtNightTransferType.ExtNightTransferExt;
                    nightTransferNum = CmbPhone.SelectedValue.ToString();
                }
                else if (RbtQueue.IsChecked == true)
                {
                    // SelectedIndex is -1 when no queue is chosen, which could not index the
                    // number list.
                    if (CmbQueue.SelectedIndex < 0)
                    {
                        Utils.ShowWarnMessageBox(StrMustQueueName);
                        return;
                    }

                    eType = CsExtNightTransferType.ExtNightTransferQueue;
                    nightTransferNum = _queueNumSource[CmbQueue.SelectedIndex];
                }

                // Choosing the number already in effect, such as the queue whose number
                // NightService already holds, is refused without contacting the bridge.
                if (nightTransferNum == NightService.GetInstance().GetNightServiceNum())
                {
                    Utils.ShowWarnMessageBox(AlreadySettingInfo);
                    CmbPhone.Focus();
                    return;
                }

                WrapBridgeService.BsSetNightTransfer(_bindPhone, (int) eType, nightTransferNum);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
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

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }


        /// <summary>
        /// Undoes the subscriptions from SetSink and the shown flag from the constructor, however
        /// the window was closed: by success reply, Cancel, close icon or Escape.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _mSink.SetNightTransferEvent -= _mSetNightTransferHandleEvent;
            _mSink.QueryQueueEvent -= _mQueryQueueHandleEvent;
            SubWinController.GetInstance().SetNightServiceWinShow(false);
        }



        /// <summary>
        /// The two options are kept exclusive by hand: checking one unchecks the other, whose
        /// Unchecked handler then disables its combo. The queue-number labels are visible only for
        /// the queue option.
        /// </summary>
        private void RbtExtenChecked(object sender, RoutedEventArgs e)
        {
            RbtQueue.IsChecked = false;
            CmbPhone.IsEnabled = true;
            LblQueueNum.Visibility = Visibility.Hidden;
            LblQueueNumTitle.Visibility = Visibility.Hidden;
        }

        private void RbtExtenUnchecked(object sender, RoutedEventArgs e)
        {
            CmbPhone.IsEnabled = false;
        }

        private void RbtQueueChecked(object sender, RoutedEventArgs e)
        {
            RbtExten.IsChecked = false;
            CmbQueue.IsEnabled = true;
            LblQueueNum.Visibility = Visibility.Visible;
            LblQueueNumTitle.Visibility = Visibility.Visible;
        }

        private void RbtQueueUnchecked(object sender, RoutedEventArgs e)
        {
            CmbQueue.IsEnabled = false;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The reply returns through QueryQueueEvent to HandleQueryQueueEvent, which passes
                // it on to QueryQueues.
                WrapBridgeService.BsQueryQueue(_bindPhone);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CmbQueueSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Returns when the combo is not yet assigned, the number list is empty, or nothing is
            // selected (-1).
            if (CmbQueue == null || _queueNumSource.Count == 0 || CmbQueue.SelectedIndex < 0)
            {
                return;
            }

            LblQueueNum.Content = _queueNumSource[CmbQueue.SelectedIndex];
        }

        /// <summary>
        /// Expects records separated by '&amp;', each of the form "name,number". For example,
        /// "q1,801&amp;q2,802&amp;" adds q1/801 and q2/802 and skips the empty piece after the last
        /// '&amp;'. Fields after the second are ignored, and entries are appended to any already
        /// present.
        /// </summary>
        private void ParseQueueRecords(string strQueues)
        {
            if (strQueues.Trim().Length == 0)
            {
                return;
            }

            var results = strQueues.Split('&');
            foreach (var result in results)
            {
                if (result.Trim().Length == 0)
                {
                    continue;
                }

                var fields = result.Split(',');
                _queueNameSource.Add(fields[0]);
                _queueNumSource.Add(fields[1]);
            }
        }

        /// <summary>
        /// Both signatures equal the packed array order plus a leading nouse parameter, which
        /// receives BeginInvoke's null argument.
        /// </summary>
        private delegate void QueryQueueDelegate(string nouse, string strBindQueue, string strQueues, string strErrMsg, bool bSuccess);

        private delegate void SetNightTransferDelegate(string nouse,
                                                       string strExtNum,
                                                       CsExtNightTransferType eType,
                                                       string strTransferTo,
                                                       string strErrMsg,
                                                       bool bSuccess);
    }
}
