/*
 * Lets the user view and edit the server IP address that RegMgr keeps under index 1. The
 * constructor loads the stored value into the text box. Save trims the text and rejects empty or
 * non-matching input with a warning, returning focus to the box. Otherwise it stores the value
 * under the same index and closes. Cancel, Escape and the title-bar close icon all close without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN
{
    public partial class ConfigServerIpDlg
    {
        private readonly BitmapImage _bi1;
        private readonly BitmapImage _bi2;

        private const string StrServerIpEmpty = "请输入服务器IP地址！";
        private const string StrServerIpInvalid = "请输入合法的服务器IP地址！";
        /// <summary>
        /// Matches four dot-separated octets, each kept within 0–255 by the alternatives for 0–199,
        /// 200–249 and 250–255, with word boundaries around the address.
        /// </summary>
        private const string StrRegIp = "\\b(([01]?\\d?\\d|2[0-4]\\d|25[0-5])\\.){3}([01]?\\d?\\d|2[0-4]\\d|25[0-5])\\b";
        public ConfigServerIpDlg()
        {
            InitializeComponent();
            // These are the two close-icon images: _bi1 is shown on mouse leave and _bi2 on mouse
            // enter.
            _bi1 = new BitmapImage(new Uri("Resource\\close_normal.png", UriKind.Relative));
            _bi2 = new BitmapImage(new Uri("Resource\\close_hover.png", UriKind.Relative));
            TxbIP.Text = RegMgr.GetInstance().GetIp(1);
            TxbIP.Focus();
        }
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only valid while the left button is held, so other mouse moves are
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _bi2;
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _bi1;
        }

        private void BtnSaveClick(object sender, RoutedEventArgs e)
        {
            string strIp = TxbIP.Text.Trim();
            if (strIp.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrServerIpEmpty);
                TxbIP.Focus();
                return;
            }
            Regex regex = new Regex(StrRegIp);
            if (!regex.IsMatch(strIp))
            {
                Utils.ShowWarnMessageBox(StrServerIpInvalid);
                TxbIP.Focus();
                return;
            }
            RegMgr.GetInstance().SetIp(1, TxbIP.Text.Trim());
            Close();
        }

        //获取 IP
        public List<string> GetIp()
        {
            // Returns the untrimmed text as a single entry, or an empty list when the box is
            // empty.
            List<string> lstIp = new List<string>();
            string ip = TxbIP.Text;
            if (ip.Length > 0)
            {
                lstIp.Add(ip);
            }
            return lstIp;
        }
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
