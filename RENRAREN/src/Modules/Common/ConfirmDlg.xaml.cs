/*
 * Shows a confirmation message and, optionally, a check box for starting night service. The caller
 * sets the text with SetContent and shows the window. After the window closes, the caller reads
 * GetResult, which is true only when OK closed it, and GetIsCheckedNightService. OK with a
 * visible, checked box first requires a stored night-service number, then asks the bridge to start
 * night service for the bound phone.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.Common
{
    /// <summary>
    /// ConfirmDlg.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmDlg : Window
    {
        private const string StrNoNightExten = "夜服分机号码为空，请先设置夜服分机号码，再启动夜服。";

        /// <summary>
        /// Becomes true only in BtnOKClick; Cancel, the close icon and Escape all leave it false.
        /// </summary>
        private bool _mBYes;
        /// <summary>
        /// Starts true; SetChkbox clears it, and an OK with the box visible sets it from the box.
        /// </summary>
        private bool _mBIsCheckedNightService;

        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        public ConfirmDlg()
        {
            InitializeComponent();

            InitBitmapImages();

            _mBYes = false;
            _mBIsCheckedNightService = true;
            BtnOK.Focus();
        }

        public ConfirmDlg(string title)
        {
            InitializeComponent();

            InitBitmapImages();

            Title = title;
            _mBYes = false;
            _mBIsCheckedNightService = true;
            BtnOK.Focus();
        }


        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new System.Uri("..\\..\\Resource\\close_hover.png", System.UriKind.Relative));
            _biCloseNormal = new BitmapImage(new System.Uri("..\\..\\Resource\\close_normal.png", System.UriKind.Relative));
        }


        /// <summary>
        /// Meaningful once the window has closed.
        /// </summary>
        public bool GetResult()
        {
            return _mBYes;
        }

        public bool GetIsCheckedNightService()
        {
            return _mBIsCheckedNightService;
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

        /// <summary>
        /// b decides whether the night-service check box may appear; see SetChkbox.
        /// </summary>
        public void SetContent(string strContent, bool b)
        {
            LblContent.Text = strContent;
            SetChkbox(b);
        }

        /// <summary>
        /// The check box is hidden when the current version is above 0; otherwise it is shown
        /// when b is true. It is always cleared.
        /// </summary>
        public void SetChkbox(bool b)
        {          
            if (CommonMgr.GetInstance().GetCurrentVersion() > 0)
            {
                ChkLaunchNightService.Visibility = System.Windows.Visibility.Collapsed;
                _mBIsCheckedNightService = false;
                ChkLaunchNightService.IsChecked = false;
                
                return;
            }

            ChkLaunchNightService.Visibility = b ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            _mBIsCheckedNightService = false;
            ChkLaunchNightService.IsChecked = false;
        }

        private void BtnOKClick(object sender, RoutedEventArgs e)
        {
            // The box counts only when visible. When it is hidden, _mBIsCheckedNightService keeps
            // whatever SetChkbox left.
            if (ChkLaunchNightService.Visibility == System.Windows.Visibility.Visible)
            {
                // Starting night service without a stored number is refused; the dialog stays open
                // with the result unchanged.
                if (NightService.GetInstance().GetNightServiceNum().Length == 0
                    && ChkLaunchNightService.IsChecked == true)
                {
                    Utils.ShowWarnMessageBox(StrNoNightExten);
                    return;
                }

                if (ChkLaunchNightService.IsChecked == true)
                {
                    _mBIsCheckedNightService = true;
                    // Sent for the bound phone before the dialog closes.
                    WrapBridgeService.BsSetNightService(CommonMgr.GetInstance().GetBindPhone(), 1);
                }
                else
                {
                    _mBIsCheckedNightService = false;
                }
            }
            
            _mBYes = true;
            Close();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            _mBYes = false;
            Close();
        }

        /// <summary>
        /// Escape closes without setting the result, so GetResult returns false.
        /// </summary>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
