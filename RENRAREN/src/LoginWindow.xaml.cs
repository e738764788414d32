/*
 * Runs the login dialog. The constructor restores the saved account, password and extension from
 * RegMgr, initialises the bridge service and subscribes to its bind event. BtnLoginClick checks
 * the input, builds the server IP list and starts a BackgroundWorker that sends the bind request
 * with an MD5 of the password. The reply comes back through HandleBindEvent, which forwards it to
 * BindPhoneNum on the dispatcher. On success BindPhoneNum saves the settings, unsubscribes and
 * closes the window with _isMainWinClose cleared. On failure it shows a message and counts down
 * CommonMgr.MaxLoginFailTimes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow
    {
        /// <summary>
        /// The registry stores the save-password choice as these literal strings, and the stored
        /// value is compared against MStrTrue exactly.
        /// </summary>
        private const string MStrTrue = "True";
        private const string MStrFalse = "False";
        /// <summary>
        /// BindPhoneNum searches the server's error message for these substrings, in this order, to
        /// pick one of the localized messages below.
        /// </summary>
        private const string InvalidUserPassIdentity = "User Login failed, Password Wrong";
        private const string InvalidExtenIdentity = "Extension is not find in db";
        private const string BindFailIdentity = "bind fail";

        /// <summary>
        /// Each of these is a prefix that ShowLoginFailInfo completes with the remaining-attempts
        /// text or the restart text, so each ends with a comma.
        /// </summary>
        private const string InvalidUserPass = "账号或密码错误，";
        private const string InvalidExten = "分机不存在，";
        private const string BindFailInfo = "该账号已绑定其他分机，";

        private const string StrAccountEmpty = "请输入账号！";
        private const string StrAccountLength = "账号最少4位长度！";
        private const string StrAccountInvalid = "账号只能是数字0-9，字母a-z和A-Z的组合！";
        private const string StrPassWordEmpty = "请输入密码！";
        private const string StrPassWordLength = "密码最少4位长度！";
        private const string StrExtenEmpty = "请输入分机！";
        private const string StrServerIpEmpty = "IP地址不能为空！";

        /// <summary>
        /// This must match the whole string: one or more ASCII letters or digits. Spaces,
        /// underscores and non-ASCII characters are rejected.
        /// </summary>
        private const string RegUserName = @"^[A-Za-z0-9]+$";

        private SinkBridgeService _mSink;
        private SinkBridgeService.BindEventHandle _mBindHandleEvent;

        /// <summary>
        /// These hold the input checked by BtnLoginClick before the worker starts. The worker
        /// thread and the bind reply read these fields rather than the controls.
        /// </summary>
        private string _mUserName = string.Empty;
        private string _mUserPass = string.Empty;
        private string _mPhoneNum = string.Empty;
        private string _mIsSaveCheck = string.Empty;
        private string _mIp = string.Empty;
        private List<string> _ips;
        /// <summary>
        /// This is the number of non-empty server IPs in the last attempt, handed to
        /// CommonMgr.SetPbxNum on success.
        /// </summary>
        private int _mCount;
        /// <summary>
        /// This starts true and is cleared only on a successful bind. Every other way of closing
        /// therefore also calls App.CloseMainWin in OnClosing.
        /// </summary>
        private bool _isMainWinClose;     // 主窗口是否关闭
        /// <summary>
        /// The worker is created once and reused for each attempt. RunWorkerAsync throws if it is
        /// still busy, which PhoneNumKeyDown checks for.
        /// </summary>
        private readonly BackgroundWorker _bgWorker;

        private readonly BitmapImage _bi1;
        private readonly BitmapImage _bi2;

        //委托：用于在后台线程异步等待VS程序后，添加手机号码绑定响应
        public delegate void BindDelegate(string nouse, string strUser, string strExtension, string strUserRights, string serverType, string serverVersion, string strErrMsg, bool bSuccess);

        public LoginWindow()
        {
            InitializeComponent();
            try
            {
                _bi1 = new BitmapImage(new Uri(@"Resource\close_hover.png", UriKind.Relative));
                _bi2 = new BitmapImage(new Uri(@"Resource\close_normal.png", UriKind.Relative));

                // This sets CommonMgr's current version from the license value stored in the
                // registry.
                GetVersion();
                string strTitle = AppConfigOperation.GetAppConfig("title");
                // An empty config title falls back to the default text. Underscores are doubled
                // because a WPF Label treats a single underscore as an access-key marker.
                LblTitleInfo.Content = strTitle.Length == 0 ? "IPPBX (话务台客户端)" : strTitle.Replace("_", "__");

                // 默认焦点聚焦于配置的用户名，密码和手机号码信息
                string strUser = RegMgr.GetInstance().GetUser();
                // Each empty field takes focus in turn, so the last empty one among account,
                // password and extension ends up focused.
                if (string.IsNullOrEmpty(strUser))
                {
                    TxbUserId.Focus();
                }
                else
                {
                    TxbUserId.Text = strUser;
                }

                string strPassWord = RegMgr.GetInstance().GetPassword();
                if (string.IsNullOrEmpty(strPassWord))
                {
                    PwdBox.Focus();
                }
                else
                {
                    PwdBox.Password = strPassWord;
                }

                string strPhone = RegMgr.GetInstance().GetPhone();
                if (string.IsNullOrEmpty(strPhone))
                {
                    TxbPhone.Focus();
                }
                else
                {
                    TxbPhone.Text = strPhone;
                }

                // 如果三个都配置了登陆的信息，则聚焦于登陆按钮
                if (!string.IsNullOrEmpty(strUser) && !string.IsNullOrEmpty(strPassWord) && !string.IsNullOrEmpty(strPhone))
                {
                    // Focus moves to the login button only when all three saved values are
                    // present.
                    BtnLogin.Focus();
                }

                // 保存用户，密码控制
                string strSave = RegMgr.GetInstance().GetCheck();
                // Any stored value other than exactly "True", including empty, leaves the box
                // unchecked.
                ChkSave.IsChecked = strSave == MStrTrue;
                // The bridge service is initialised before SetSink attaches to App's sink for bind
                // replies.
                WrapBridgeService.BsInitService();

                _ips = new List<string>();

                SetSink();

                _isMainWinClose = true;
                _bgWorker = new BackgroundWorker();
                _bgWorker.DoWork += BgWorkerDoWork;
                _bgWorker.ProgressChanged += BgWorkerProgressChanged;
                _bgWorker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the window still opens.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The handler delegate is kept in a field so that UnSink removes the same instance it
        /// added.
        /// </summary>
        private void SetSink()
        {
            _mSink = App.GetSink();
            _mBindHandleEvent = HandleBindEvent;
            _mSink.BindEvent += _mBindHandleEvent;
        }

        private void UnSink()
        {
            _mSink.BindEvent -= _mBindHandleEvent;
        }

        /// <summary>
        /// This maps the trimmed license value from the registry to a CommonMgr version code. Any
        /// unrecognised value, including empty, is overwritten in the registry with a fixed value,
        /// and version 0 is selected.
        /// </summary>
        private void GetVersion()
        {
            string strVersion = RegMgr.GetInstance().GetVersionLicense().Trim();
            switch (strVersion)
            {
                case "9B0324BE9C0721BDE570E44787E5807B":
                    CommonMgr.GetInstance().SetCurrentVersion(2);
                    break;
                case "30EB8E87B81150B237831CE8376CD6C6":
                    CommonMgr.GetInstance().SetCurrentVersion(1);
                    break;
                case "B7FFC969C6E3606D01A14673B970ABF2":
                    CommonMgr.GetInstance().SetCurrentVersion(-1);
                    break;
                default:
                    RegMgr.GetInstance().SetVersionLicense("C2192C1F40A37F318BF0988C14898F2B");
                    CommonMgr.GetInstance().SetCurrentVersion(0);
                    break;
            }
        }

        #region 异步线程相关

        /// <summary>
        /// This runs on a thread-pool thread and reads the fields set by BtnLoginClick. The reply
        /// arrives through HandleBindEvent, not through RunWorkerCompleted, which is empty.
        /// </summary>
        void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // 在后台线程处理耗时的操作
            try
            {
                // 向VS发送指令，并在此等待VS的通知:绑定手机号码，密码，可靠传送的包数
                WrapBridgeService.BsBindPhoneNum(_mUserName, Utils.GetMd5Value(_mUserPass), _mPhoneNum, _mIp);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        //进度条变化时的消息处理，可以在这里控制后台线程的状态
        void BgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        #endregion

        #region 处理程序通知信息

        /// <summary>
        /// The cast throws InvalidCastException if the sink raises BindEvent with any other
        /// EventArgs type.
        /// </summary>
        private void HandleBindEvent(object sender, EventArgs e)
        {
            //处理vs发送登录信息响应
            BindPhoneEventArgs realArgs = (BindPhoneEventArgs)e;
            string nouse = string.Empty;
            string strUser = string.Empty;
            string strPhoneNum = string.Empty;
            string strUserRights = string.Empty;
            string serverType = string.Empty;
            string serverVersion = string.Empty;
            bool bSuccess = false;

            // GetBindInfo fills the local values through ref parameters.
            realArgs.GetBindInfo(ref nouse, ref strUser, ref strPhoneNum, ref strUserRights, ref serverType, ref serverVersion, ref bSuccess);

            // 在线程中添加委托
            object[] param =
                                {
                                    nouse,
                                    strUser,
                                    strPhoneNum,
                                    strUserRights,
                                    serverType,
                                    serverVersion,
                                    bSuccess
                                };

            BindDelegate diaplay = BindPhoneNum;
            // BeginInvoke queues BindPhoneNum on the window's dispatcher, so it can touch controls
            // whatever thread raised the event. The null argument and the array together supply
            // the delegate's eight parameters.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, diaplay, null, param);
        }

        // 处理登录成功或者失败事件
        private void BindPhoneNum(string nouse, string strUser, string strPhoneNum, string strUserRights, string serverType, string serverVersion, string strErrMsg, bool bSuccess)
        {
            try
            {
                // 日志使用
                log4net.GlobalContext.Properties["id"] = strUser;

                // Marking that a reply has arrived lets WindowActivated re-enable the login
                // button.
                CommonMgr.GetInstance().SetLoginReturn(true);
                if (bSuccess)  // 成功响应
                {
                    CommonMgr.GetInstance().SetPbxNum(_mCount);
                    // CommonMgr keeps only the MD5 of the password, the same value that was sent
                    // in the bind request.
                    CommonMgr.GetInstance().SetPassword(Utils.GetMd5Value(_mUserPass));

                    // 登陆成功，保存用户信息
                    SetRegisterInfo();

                    // 关闭监听
                    UnSink();

                    // This is cleared before Close so that OnClosing leaves the main window open.
                    _isMainWinClose = false;
                    Close();
                }
                else   // 失败响应
                {
                    // After a failure the password box is kept only when saving was chosen for
                    // this attempt.
                    if (_mIsSaveCheck != MStrTrue)
                    {
                        PwdBox.Password = string.Empty;
                    }
                    if (strErrMsg.Contains(InvalidUserPassIdentity)) 
                    {
                        ShowLoginFailInfo(InvalidUserPass);

                        TxbUserId.Focus();
                    }
                    else if (strErrMsg.Contains(InvalidExtenIdentity))
                    {
                        ShowLoginFailInfo(InvalidExten);

                        TxbPhone.Focus();
                    }
                    else if (strErrMsg.Contains(BindFailIdentity))
                    {
                        ShowLoginFailInfo(BindFailInfo);

                        TxbPhone.Focus();
                    }
                    else // 登陆失败，系统错误
                    {
                        ShowLoginFailInfo("登录失败！");
                    }

                    // The button was disabled by BtnLoginClick and is re-enabled here for the next
                    // try.
                    BtnLogin.IsEnabled = true;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        // 显示登录失败消息
        private void ShowLoginFailInfo(string errInfo)
        {
            string strErrInfo;
            // MaxLoginFailTimes is a shared static counter. With 3, the first failure reports 3
            // chances and leaves 2. Once it reaches 0, the next failure asks for a restart and
            // closes the window. Because _isMainWinClose is still true, that close also closes the
            // main window.
            if (CommonMgr.MaxLoginFailTimes > 0)
            {
                strErrInfo = errInfo + string.Format("您当前还有{0}次登录机会！", CommonMgr.MaxLoginFailTimes);
                CommonMgr.MaxLoginFailTimes--;
                Utils.ShowWarnMessageBox(strErrInfo);
            }
            else
            {
                strErrInfo = errInfo + "请重新启动话务台！";
                Utils.ShowWarnMessageBox(strErrInfo);
                Close();
            }
        }

        #endregion

        // 保存注册表中的登陆信息
        private void SetRegisterInfo()
        {
            // The account and extension are saved after every successful login. The password is
            // stored only when the save box was checked; otherwise it is blanked in both the
            // registry and the box.
            RegMgr.GetInstance().SetUser(_mUserName);
            RegMgr.GetInstance().SetPhone(_mPhoneNum);

            if (_mIsSaveCheck == MStrTrue)
            {
                RegMgr.GetInstance().SetPassword(_mUserPass);
            }
            else
            {
                RegMgr.GetInstance().SetPassword(string.Empty);
                PwdBox.Password = string.Empty;
            }

            RegMgr.GetInstance().SetCheck(_mIsSaveCheck);
        }

        private void BtnLoginClick(object sender, RoutedEventArgs e)
        {
            // 获取用户登录信息
            string strUser = TxbUserId.Text.Trim();
            string strPassWord = PwdBox.Password;
            // IsChecked is a nullable bool, and null counts as unchecked.
            string strSave = ChkSave.IsChecked != null && (bool)ChkSave.IsChecked ? MStrTrue : MStrFalse;
            string strPhone = TxbPhone.Text.Trim();

            // 输入合法性检查，若不合法，给出提示
            if (strUser.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrAccountEmpty);

                TxbUserId.Focus();
                return;
            }
            // Length is measured after Trim, so outer spaces don't count. The regex check then
            // rejects any inner spaces.
            if (strUser.Length < 4)
            {
                Utils.ShowWarnMessageBox(StrAccountLength);

                TxbUserId.Focus();
                return;
            }
            if (!Regex.IsMatch(strUser, RegUserName))
            {
                Utils.ShowWarnMessageBox(StrAccountInvalid);

                TxbUserId.Focus();
                return;
            }
            if (strPassWord.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrPassWordEmpty);

                PwdBox.Focus();
                return;
            }
            // The password is not trimmed, so spaces count toward the four-character minimum.
            if (strPassWord.Length < 4)
            {
                Utils.ShowWarnMessageBox(StrPassWordLength);

                PwdBox.Focus();
                return;
            }
            if (strPhone.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrExtenEmpty);

                TxbPhone.Focus();
                return;
            }

            // 服务端的IP设置从注册表中获取
            // 若没有配置IP地址，则打开配置IP框，提醒用户输入
            string strIp = RegMgr.GetInstance().GetIp(1);
            // Only the registry IP at index 1 is used. If it is missing, the config dialog opens
            // and this attempt ends, so the user must press login again.
            if (string.IsNullOrEmpty(strIp))
            {
                ConfigServerIpDlg testServerIp = new ConfigServerIpDlg();
                testServerIp.ShowDialog();
                return;
            }
            // _ips is rebuilt from the registry value here, which replaces any list stored by
            // ConfigIpAddressEvent or LblIpAddressKeyDown.
            _ips.Clear();
            _ips.Add(strIp);

            int pbxNum = 0;
            string strIp1 = string.Empty;
            // Empty entries are skipped. For example, ["A","B"] gives "A,B," with pbxNum 2, and
            // the trailing comma is cut below to leave "A,B".
            foreach (string iter in _ips)
            {
                if (!string.IsNullOrEmpty(iter))
                {
                    strIp1 += iter + ",";
                    pbxNum++;
                }
            }
            if (strIp1.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrServerIpEmpty);
                return;
            }
            strIp1 = strIp1.Substring(0, strIp1.Length - 1);

            _mCount = pbxNum;
            _mUserName = strUser;
            _mUserPass = strPassWord;
            _mPhoneNum = strPhone;
            _mIsSaveCheck = strSave;
            _mIp = strIp1;

            // The flag is cleared so that WindowActivated leaves the button disabled until
            // BindPhoneNum sets it again.
            CommonMgr.GetInstance().SetLoginReturn(false);
            BtnLogin.IsEnabled = false;
            // The button stays disabled while the request is pending, which keeps a second click
            // from starting the busy worker.
            _bgWorker.RunWorkerAsync();
        }

        #region idle functions

        private void UserIdKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && TxbUserId.Text.Trim().Length > 0)
            {
                PwdBox.Focus();
            }
        }

        private void PasswordKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && PwdBox.Password.Length > 0)
            {
                TxbPhone.Focus();
            }
        }

        private void PhoneNumKeyDown(object sender, KeyEventArgs e)
        {
            // The busy check keeps Enter from starting the worker a second time while a request is
            // pending.
            if (e.Key == Key.Return && BtnLogin.IsEnabled && !_bgWorker.IsBusy)
            {
                BtnLoginClick(this, new RoutedEventArgs());
            }
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            // 取消登录，关闭界面
            Close();
        }

        #endregion

        #region WrapPanel

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #endregion

        #region user controls

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            // 关闭窗口
            Close();
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _bi1;
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _bi2;
        }

        private void ChkSaveChecked(object sender, RoutedEventArgs e)
        {
            ChkSave.IsChecked = true;
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void ConfigIpAddressEvent(object sender, MouseButtonEventArgs e)
        {
            // 输入服务端IP地址框
            ConfigServerIpDlg testServerIp = new ConfigServerIpDlg();
            testServerIp.ShowDialog();

            // The dialog's list is kept, but BtnLoginClick replaces it with the registry value
            // before any request.
            _ips = testServerIp.GetIp();
        }

        private void LblIpAddressKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // 输入服务端IP地址框
                ConfigServerIpDlg testServerIp = new ConfigServerIpDlg();
                testServerIp.ShowDialog();

                _ips = testServerIp.GetIp();
            }
        }

        private void ChkSaveKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // This toggles the box, treating null as unchecked.
                ChkSave.IsChecked = !(ChkSave.IsChecked != null && (bool)ChkSave.IsChecked);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_isMainWinClose)
            {
                // App.CloseMainWin is called on every close except the one that follows a
                // successful bind.
                App.CloseMainWin();     
            }

            base.OnClosing(e);

            // The worker handlers are detached after the base closing logic runs.
            _bgWorker.DoWork -= BgWorkerDoWork;
            _bgWorker.ProgressChanged -= BgWorkerProgressChanged;
            _bgWorker.RunWorkerCompleted -= BgWorkerRunWorkerCompleted;
        }

        private void WindowActivated(object sender, EventArgs e)
        {
            // The button comes back only once a bind reply has set the login-return flag, so
            // reactivating the window during a pending request keeps it disabled.
            if (CommonMgr.GetInstance().GetLoginReturn())
            {
                BtnLogin.IsEnabled = true;        // 恢复登陆按钮
            }
        }

        private void PasswordPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking Paste as handled during the preview stops it from reaching the password box.
            if (e.Command == ApplicationCommands.Paste)  // 设置不允许粘贴
            {
                e.Handled = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
