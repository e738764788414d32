/*
 * Changes the current user's password. The constructor fills the user name from `CommonMgr` and
 * subscribes to the app-wide sink's `ChangePasswordEvent`. On OK, `TextVerity` checks the fields
 * in a fixed order and stops at the first failure. `SendPasswordToServer` then sends MD5 hashes of
 * the old and new passwords and returns without waiting. The reply arrives later through the sink
 * event and is marshalled onto the window's dispatcher into `PasswordChange`. That method ignores
 * replies for other users; on success it stores the new password, clears the one kept by `RegMgr`
 * and closes the window. `WindowClosing` removes the subscription.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.SystemSetting
{
    /// <summary>
    /// PassWordMgrDlg.xaml 的交互逻辑
    /// </summary>
    public partial class PassWordMgrDlg : Window
    {
        private const string StrModifyPassInfo = "密码修改{0}！";
        private const string StrEmptyUserName = "用户名不能为空！";
        private const string StrEmptyUserNameLength = "用户名内容不小于3位！";
        private const string StrEmptyOldPass = "旧密码不能为空！";
        private const string StrOldPassLength = "旧密码位数不小于4位！";
        private const string StrOldPassInvalid = "旧密码不正确！";
        private const string StrEmptyNewPass = "新密码不能为空！";
        private const string StrNewPassLength = "新密码位数不小于4位！";
        private const string StrEmptyConfirmPass = "确认密码不能为空！";
        private const string StrConfirmPassLength = "确认密码位数不小于4位！";
        private const string StrNotConsistent = "两次输入的密码不一致！";
        private const string StrSamePass = "新密码与旧密码不能相同！";
        /// <summary>
        /// Captured once in `StartSetting`; it is both the user sent to the server and the filter
        /// applied to replies.
        /// </summary>
        private string _loginUser;
        /// <summary>
        /// Shared sink from `App`. The subscription made in `SetSink` must be removed in
        /// `WindowClosing`, or the sink keeps this closed window referenced and its handler keeps
        /// running.
        /// </summary>
        private readonly SinkBridgeService _mSink;
        private BitmapImage _biCloseHover;//关闭按钮经过时图片
        private BitmapImage _biCloseNormal;//关闭按钮图片
        public PassWordMgrDlg()
        {
            InitializeComponent();
            InitBitmapImages();
            StartSetting();
            _mSink = App.GetSink();
            // This must run after `_mSink` is assigned above, because `SetSink` dereferences it.
            SetSink();
        }

        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new Uri("..\\..\\Resource\\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri("..\\..\\Resource\\close_normal.png", UriKind.Relative));
        }

        private void StartSetting()
        {
            // Capping the maximum size at the initial size stops the dialog from being enlarged.
            MaxHeight = Height;
            MaxWidth = Width;
            //设置页面文本框字符长度上限
            TxbUserName.MaxLength = 20;
            PwdOldPwd.MaxLength = 30;
            PwdNewPwd.MaxLength = 30;
            PwdSurePwd.MaxLength = 30;
            // Focus goes to the old password because the user name is filled in automatically just
            // below.
            PwdOldPwd.Focus();
            _loginUser = CommonMgr.GetInstance().GetUserName();
            TxbUserName.Text = _loginUser;
        }

        private void SetSink()
        {
            _mSink.ChangePasswordEvent += HandleChangePasswordEvent;
        }

        private void HandleChangePasswordEvent(object sender, EventArgs e)
        {
            // The cast assumes the sink always raises this event with `ChangePasswordArgs`;
            // `GetInfo` fills the five locals by ref.
            var args = (ChangePasswordArgs)e;
            string strUser = string.Empty, strOldPsw = string.Empty, strNewPsw = string.Empty;
            string strErrMsg = string.Empty;
            bool bSucceed = false;
            args.GetInfo(ref strUser, ref strOldPsw, ref strNewPsw, ref strErrMsg, ref bSucceed);
            // The array order must match `ChangePwdDelegate` after its first parameter. The `null`
            // passed to `BeginInvoke` binds to `nouse`, and the array supplies the remaining five,
            // with `bSucceed` boxed.
            object[] objStringArray = { strUser, strOldPsw, strNewPsw, strErrMsg, bSucceed};
            var pswDelegate = new ChangePwdDelegate(PasswordChange);
            // Queued on the window's dispatcher so the message boxes and `Close` run on the UI
            // thread, whichever thread raised the event.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, pswDelegate, null, objStringArray);
        }
        //修改密码委托
        private delegate void ChangePwdDelegate(string nouse, string strUser, string strOldPsw,
                                          string strNewPsw, string strErrMsg, bool bSuccess);

        private void PasswordChange(string nouse, string strUser, string strOldPsw,
                                    string strNewPsw, string strErrMsg, bool bSuccess)
        {
            // A reply for a different user leaves the dialog open and unchanged.
            if (strUser != _loginUser)
            {
                return;
            }
            if (bSuccess)
            {
                Utils.ShowInfoMessageBox(string.Format(StrModifyPassInfo, "成功"));
                RegMgr.GetInstance().SetPassword(string.Empty);
                // The value from the reply replaces `CommonMgr`'s password. That is the value
                // `TextVerity` compares against the MD5 of a typed old password.
                CommonMgr.GetInstance().SetPassword(strNewPsw);
                Close();
            }
            else
            {
                // On failure the dialog stays open for another try; `strErrMsg` is not shown.
                Utils.ShowWarnMessageBox(string.Format(StrModifyPassInfo, "失败"));
            }
        }
        /// <summary>
        /// 验证文本框是否为空
        /// </summary>
        /// <returns></returns>
        private bool TextVerity()
        {
            // All markers are hidden first, so only the field that failed this time is starred.
            TblUserNameStar.Visibility = TblOldPwdStar.Visibility =
                TblNewPwdStar.Visibility = TblSurePwdStar.Visibility = Visibility.Hidden;
            if (string.IsNullOrEmpty(TxbUserName.Text))
            {
                Utils.ShowWarnMessageBox(StrEmptyUserName);
                TblUserNameStar.Visibility = Visibility.Visible;
                TxbUserName.Focus();
                return false;
            }
            // The user name is trimmed before counting, so " ab " (two letters) is rejected.
            if (TxbUserName.Text.Trim().Length < 3)
            {
                Utils.ShowWarnMessageBox(StrEmptyUserNameLength);
                TblUserNameStar.Visibility = Visibility.Visible;
                TxbUserName.Focus();
                return false;
            }
            var oldPasswordStr = PwdOldPwd.Password;
            if (string.IsNullOrEmpty(oldPasswordStr))
            {
                Utils.ShowWarnMessageBox(StrEmptyOldPass);
                TblOldPwdStar.Visibility = Visibility.Visible;
                PwdOldPwd.Focus();
                return false;
            }
            if (oldPasswordStr.Length < 4)
            {
                Utils.ShowWarnMessageBox(StrOldPassLength);
                TblOldPwdStar.Visibility = Visibility.Visible;
                PwdOldPwd.Focus();
                return false;
            }
            // The old password is checked locally before any server call: its MD5 must equal the
            // password held by `CommonMgr`.
            if (Utils.GetMd5Value(oldPasswordStr) != CommonMgr.GetInstance().GetPassword())
            {
                Utils.ShowWarnMessageBox(StrOldPassInvalid);
                TblOldPwdStar.Visibility = Visibility.Visible;
                PwdOldPwd.Focus();
                return false;
            }
            var newPasswordStr = PwdNewPwd.Password;
            if (string.IsNullOrEmpty(newPasswordStr))
            {
                Utils.ShowWarnMessageBox(StrEmptyNewPass);
                TblNewPwdStar.Visibility = Visibility.Visible;
                PwdNewPwd.Focus();
                return false;
            }
            if (newPasswordStr.Length < 4)
            {
                Utils.ShowWarnMessageBox(StrNewPassLength);
                TblNewPwdStar.Visibility = Visibility.Visible;
                PwdNewPwd.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(PwdSurePwd.Password))
            {
                Utils.ShowWarnMessageBox(StrEmptyConfirmPass);
                TblSurePwdStar.Visibility = Visibility.Visible;
                PwdSurePwd.Focus();
                return false;
            }
            // The confirmation is trimmed for both the length check and the comparison. For
            // example, a new password of "abcd" with a confirmation of "abcd " passes.
            if (PwdSurePwd.Password.Trim().Length < 4)
            {
                Utils.ShowWarnMessageBox(StrConfirmPassLength);
                TblSurePwdStar.Visibility = Visibility.Visible;
                PwdSurePwd.Focus();
                return false;
            }
            if (!PwdSurePwd.Password.Trim().Equals(newPasswordStr))
            {
                Utils.ShowWarnMessageBox(StrNotConsistent);
                TblSurePwdStar.Visibility = Visibility.Visible;
                PwdSurePwd.Focus();
                return false;
            }
            // Checked last, so a new password equal to the old one is reported only after every
            // other check has passed.
            if (newPasswordStr.Equals(oldPasswordStr))
            {
                Utils.ShowWarnMessageBox(StrSamePass);
                TblNewPwdStar.Visibility = Visibility.Visible;
                PwdNewPwd.Focus();
                return false;
            }
            return true;
        }

        private void BtnOKClick(object sender, RoutedEventArgs e)
        {
            if (!TextVerity())
            {
                return;
            }
            // The server is contacted only after every check has passed; the result comes back
            // later through `HandleChangePasswordEvent`.
            SendPasswordToServer();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            //按下左键时移动
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // Unsubscribing here pairs with `SetSink` in the constructor.
            _mSink.ChangePasswordEvent -= HandleChangePasswordEvent;
        }

        private void SendPasswordToServer()
        {
            // The stored login user is sent, not the text box; `TextVerity` only checks the box's
            // length.
            var user = _loginUser;
            var psw = PwdOldPwd.Password;
            var newPsw = PwdNewPwd.Password;
            var pswMd5Str = Utils.GetMd5Value(psw);
            var newPswMd5Str = Utils.GetMd5Value(newPsw);
            // Only the MD5 hashes go out, and the call does not wait for the reply.
            WrapBridgeService.BsChangePassword(user, pswMd5Str, newPswMd5Str);
        }

        /// <summary>
        /// 粘贴命令不响应
        /// </summary>
        private void PasswordPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking `Paste` as handled in the preview phase leaves `CanExecute` false, so
            // pasting into the password boxes is disabled.
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }
    }
}
