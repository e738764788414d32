/*
 * Shows a message with a seconds countdown appended, refreshed once a second by a dispatcher
 * timer, and closes itself once the count runs out. Each tick lowers the count until it is zero,
 * and the next tick stops the timer, enables OK and closes the window. The close icon and Escape
 * only close the window at zero, while the OK click handler closes it at any time. Closing always
 * stops the timer and detaches its handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RENRAREN.UserControls;

namespace RENRAREN.Modules.Common
{
    /// <summary>
    /// MessageCountDownDlg.xaml 的交互逻辑
    /// </summary>
    public partial class MessageCountDownDlg  
    {
        /// <summary>
        /// Format appended to the message; {0} receives the remaining seconds.
        /// </summary>
        private const string StrCountDown = "请在{0}秒后操作！";

        private readonly DispatcherTimer _countDownTimer = new DispatcherTimer();
        private readonly string _strContent = string.Empty;

        /// <summary>
        /// Remaining seconds; counts down to zero and gates the close icon and the Escape key.
        /// </summary>
        private int _initTime;

        //关闭按钮的正常状态和Hover状态图片
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        #region Window Construction and BitmapImages Resources
        public MessageCountDownDlg(string strContent, int seconds)
        {
            InitializeComponent();

            InitBitmapImages();

            //默认选中确定按钮
            BtnOk.Focus();

            _initTime = seconds;
            _strContent = strContent;
            // Shows the full count at once, since the first tick only fires one second after
            // Start.
            LblContent.Text = _strContent + string.Format(StrCountDown, _initTime);

            _countDownTimer.Tick += HandleCountDown;
            _countDownTimer.Interval = TimeSpan.FromSeconds(1);
            _countDownTimer.Start();
        }

        //初始化BitmapImage资源
        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new System.Uri("..\\..\\Resource\\close_hover.png", System.UriKind.Relative));
            _biCloseNormal = new BitmapImage(new System.Uri("..\\..\\Resource\\close_normal.png", System.UriKind.Relative));
        }
        #endregion

        #region CountDownTimer Event
        private void HandleCountDown(object sender, EventArgs e)
        {
            // With seconds = 3 the label shows 3, then 2, 1 and 0 on the first three ticks, and
            // the fourth tick closes the window about four seconds after opening; a zero or
            // negative count closes it on the first tick.
            if (_initTime > 0)
            {
                _initTime--;
                LblContent.Text = _strContent + string.Format(StrCountDown, _initTime);
            }
            else
            {
                _countDownTimer.Stop();
                BtnOk.IsEnabled = true;
                Close();
            }
        }
        #endregion

        #region Window Dragging Methods
        private void TitleBarMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, so a drag starts only while it is
            // pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            if (_initTime == 0)
            {
                this.Close();
            }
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

        #region Controls' Events
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //处理键盘事件，Esc关闭表单
        private void HandleEscapeEvent(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && _initTime == 0)
            {
                Close();
            }
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the timer and detaches the handler so no later tick calls Close on a window
            // that is already closing.
            _countDownTimer.Stop();
            _countDownTimer.Tick -= HandleCountDown;
        }

        #endregion
    }
}
