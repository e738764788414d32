/*
 * A message dialog whose constructor takes a type code, with its text filled in through
 * SetContent. The close icon, the OK button and the Escape key all close it, and dragging the
 * title bar moves it. Hover handlers swap the close icon between two preloaded images.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RENRAREN.Modules.Common
{
    /// <summary>
    /// MessageDlg.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDlg : Window
    {
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        public MessageDlg(int type)
        {
            InitializeComponent();
            InitBitmapImages();
            BtnOk.Focus();
            // Type 1 shows only the info image and type 0 only the alert image; any other value
            // collapses both.
            InfoImage.Visibility = type == 1 ? Visibility.Visible : Visibility.Collapsed;
            AlertImage.Visibility = type == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void InitBitmapImages()
        {
            // Both icons are built once here, so the hover handlers only reassign Source.
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }

        public void SetContent(string strContent)
        {
            LblContent.Text = strContent;
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only valid while the left button is down, so the call is guarded by this
            // check.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        private void BtnOkClick(object sender, RoutedEventArgs e)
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
            if(e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
