/*
 * Renames an extension. The constructor fills in the number and the current name, keeping the
 * original name in the name box's Tag. Save closes without a call when the name is unchanged. It
 * rejects names that are too long or contain characters outside the allowed set, and otherwise
 * sends the new name through WrapBridgeService.BsSetExtName and closes.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.Main
{
    public partial class EditExten
    {
        private const string StrMaxExtenNameValid = "分机名称允许最多10个汉字或者20个英文字符，包括0-9a-zA-Z()[]_-";
        /// <summary>
        /// The limit is compared with Utils.GetStrBytesNum, so it counts bytes, not characters.
        /// </summary>
        private const int MaxExtenNameLength = 20;
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        public EditExten(string strExtNum, string strExtName)
        {
            InitializeComponent();
            InitBitmapImages();

            TxbExtenNum.Text = strExtNum;
            TxbExtenName.Text = strExtName;
            // Tag keeps the original name so BtnSaveClick can tell whether anything changed.
            TxbExtenName.Tag = strExtName;

            // 设置焦点
            TxbExtenName.Focus();
        }

        #region 图片资源

        private  void InitBitmapImages()
        {
            // These paths are relative to this window's location, two levels above the LoginWindow
            // paths.
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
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

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            // 关闭窗口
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

        private void BtnSaveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // 获取输入信息
                string strExtenNum = TxbExtenNum.Text.Trim();
                string strExtenName = TxbExtenName.Text.Trim();

                // 分机号码为空
                if (strExtenNum.Length == 0)
                {
                    // An empty number returns silently and leaves the window open.
                    return;
                }

                // 没有修改
                if (strExtenName == TxbExtenName.Tag.ToString())
                {
                    Close();
                    return;
                }

                // 不符合规则的输入
                if (Utils.GetStrBytesNum(strExtenName) > MaxExtenNameLength
                    || (strExtenName.Length > 0 && !Regex.IsMatch(strExtenName, @"^[\u4e00-\u9fa5a-zA-Z0-9_\-()\[\]]{1,40}$")))
                {
                    Utils.ShowWarnMessageBox(StrMaxExtenNameValid);

                    TxbExtenName.Focus();     // 设置焦点
                    return;
                }
                WrapBridgeService.BsSetExtName(strExtenNum, strExtenName);
                Close();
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

        #endregion
    }
}
