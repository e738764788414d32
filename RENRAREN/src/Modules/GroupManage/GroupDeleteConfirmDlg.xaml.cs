/*
 * Asks the user to confirm deleting a group and keeps the answer for the caller, who reads
 * GetResult and GetIsChecked after the window closes. The constructor picks the standard or the
 * hotel warning texts from the current version reported by CommonMgr. Only the OK button sets the
 * result to true and records the checkbox state; Cancel, Escape and the close icon leave the
 * result false.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.UserControls;
using RENRAREN.Utilities;
using System.Windows;
using System;

namespace RENRAREN.Modules.GroupManage
{
    /// <summary>
    /// GroupDeleteConfirmDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GroupDeleteConfirmDlg 
    {
        /// <summary>
        /// Confirmation result; false unless OK was clicked.
        /// </summary>
        private bool _mBYes = false;
        /// <summary>
        /// Checkbox result in inverted form: 0 when ChkKeepExtenInfo was checked, 1 otherwise; it
        /// stays at 1 unless OK is clicked.
        /// </summary>
        private int _mBIsChecked = 1;
        private const string StrDeleteGroupConfirmStandard = "删除分组后，不保留分机信息，组内分机权限会恢复为设备内部，免打扰业务也会被关闭，请慎重操作！";
        private const string StrDeleteGroupConfirmHotel = "删除分组后，不保留分机信息，组内分机权限会恢复为设备内部，叫醒和免打扰业务会被关闭，留言会被清空，请慎重操作！";
        private const string StrExtenPropStandard = "免打扰、拨号权限。）";
        private const string StrExtenPropHotel = "免打扰、叫醒、拨号权限、留言。）";

        //关闭按钮的正常状态和Hover状态图片
        private System.Windows.Media.Imaging.BitmapImage _biCloseHover;
        private System.Windows.Media.Imaging.BitmapImage _biCloseNormal;

        #region Window Construction and BitmapImages Resources
        public GroupDeleteConfirmDlg()
        {
            InitializeComponent();
            InitBitmapImages();
            _mBYes = false;
            _mBIsChecked = 1;
            string deleteGroupConfirm = StrDeleteGroupConfirmStandard;
            string extenProp = StrExtenPropStandard;
            // Versions above 1 get the hotel texts, which add the wake-up and message warnings;
            // for example version 2 gets them, while versions 0 and 1 keep the standard texts.
            if (CommonMgr.GetInstance().GetCurrentVersion() > 1)
            {
                deleteGroupConfirm = StrDeleteGroupConfirmHotel;
                extenProp = StrExtenPropHotel;
            }
            LblContent.Text = deleteGroupConfirm;
            TBlockExtenProp.Text = extenProp;
            BtnOK.Focus();
        }

        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new System.Uri("..\\..\\Resource\\close_hover.png", System.UriKind.Relative));
            _biCloseNormal = new BitmapImage(new System.Uri("..\\..\\Resource\\close_normal.png", System.UriKind.Relative));
        }
        #endregion

        #region Interface
        /// <summary>
        /// Meaningful once the window has closed; true only if OK closed it.
        /// </summary>
        public bool GetResult()
        {
            return _mBYes;
        }

        public int GetIsChecked()
        {
            return _mBIsChecked;
        }
        #endregion

        #region Window Dragging Methods
        private void TitleBarMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Closes without touching _mBYes, so the result keeps the false value it was given at
        /// construction.
        /// </summary>
        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        //ICON响应鼠标移动事件
        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        //ICON响应鼠标移开事件
        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }
        #endregion

        #region Controls' Events Methods
        private void BtnOKClick(object sender, RoutedEventArgs e)
        {
            // Compares against true because IsChecked is a nullable bool; a null state counts as
            // unchecked and yields 1.
            _mBIsChecked = ChkKeepExtenInfo.IsChecked == true ? 0 : 1;
            _mBYes = true;
            this.Close();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            _mBYes = false;
            this.Close();
        }

        //处理键盘事件，Esc关闭该窗口并返回假
        private void HandleEscapeEvent(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _mBYes = false;
                this.Close();
            }
        }
        #endregion
    }
}
