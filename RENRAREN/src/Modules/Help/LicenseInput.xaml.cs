using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.Help
{
    /// <summary>
    /// LicenseInput.xaml 的交互逻辑
    /// Opened at start (mode 0, the StartupUri) when no licence is stored, and from the help menu
    /// (mode 1) to replace it.
    /// </summary>
    public partial class LicenseInput : Window
    {
        public delegate void CloseMainWindowHandle();

        /// <summary>
        /// Raised from the menu after a new licence is stored: the main window closes.
        /// </summary>
        public event CloseMainWindowHandle CloseMainWindowEvent;

        private const string StrLicenseEmpty = "请输入授权码！";

        private readonly int _mode;

        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        public LicenseInput() : this(0)
        {
        }

        public LicenseInput(int mode)
        {
            InitializeComponent();
            InitBitmapImages();
            _mode = mode;
            TxbLicense.Focus();
        }

        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new System.Uri(@"..\..\Resource\close_hover.png", System.UriKind.Relative));
            _biCloseNormal = new BitmapImage(new System.Uri(@"..\..\Resource\close_normal.png", System.UriKind.Relative));
        }

        /// <summary>
        /// Only what was typed is stored; LoginWindow decides the edition from it.
        /// </summary>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            string strLicense = TxbLicense.Text.Trim();
            if (strLicense.Length == 0)
            {
                Utils.ShowWarnMessageBox(StrLicenseEmpty);
                TxbLicense.Focus();
                return;
            }
            RegMgr.GetInstance().SetVersionLicense(strLicense);
            if (_mode == 0)
            {
                new LoginWindow().Show();
            }
            else if (CloseMainWindowEvent != null)
            {
                CloseMainWindowEvent();
            }
            Close();
        }

        /// <summary>
        /// At start there is nothing to go on to without a licence, so the program ends.
        /// </summary>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            if (_mode == 0)
            {
                Application.Current.Shutdown();
                return;
            }
            Close();
        }

        /// <summary>
        /// Closed at start any other way (Alt+F4) before a licence is stored, the program ends as
        /// on Cancel.
        /// </summary>
        private void WindowClosed(object sender, System.EventArgs e)
        {
            if (_mode == 0 && RegMgr.GetInstance().GetVersionLicense().Length == 0)
            {
                Application.Current.Shutdown();
            }
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            BtnCancelClick(sender, e);
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                BtnCancelClick(sender, e);
            }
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
        /// With WindowStyle None, dragging the title strip is the only way to move the window.
        /// </summary>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
