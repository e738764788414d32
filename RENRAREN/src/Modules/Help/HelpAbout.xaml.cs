/*
 * About dialog that shows which product edition is running and offers a website link. On
 * construction it loads the close-icon images, reads the current version code from CommonMgr, maps
 * that code to an edition label and then focuses OK. The close icon, the OK button and the Escape
 * key close the window, the title bar drags it, and hover events swap the close icon image.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.Help
{
    /// <summary>
    /// HelpAbout.xaml 的交互逻辑
    /// </summary>
    public partial class HelpAbout : Window
    {
        private const string StrMini = "简约版";
        private const string StrEnhance = "加强版";
        private const string StrHotelSpecial = "酒店专用版";
        private const string StrStandard = "标准版";

        private const string StrCompanyInternet = @"www.vendor.example";

        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;

        public HelpAbout()
        {
            InitializeComponent();
            InitBitmapImages();

            var enumVersionType = CommonMgr.GetInstance().GetCurrentVersion();
            // The version code is an int compared against casts of VersionFunction, so -1 gives
            // the mini label and 2 the hotel label; any unmatched value, including 0, falls
            // through to the standard label.
            switch(enumVersionType)
            {
                case (int)VersionFunction.Mini:
                    LblVersion.Content = StrMini;
                    break;
                case (int)VersionFunction.Enhancement:
                    LblVersion.Content = StrEnhance;
                    break;
                case (int)VersionFunction.HotelSpecial:
                    LblVersion.Content = StrHotelSpecial;
                    break;
                default:
                    LblVersion.Content = StrStandard;
                    break;
            }

            BtnOk.Focus();
        }

        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new System.Uri(@"..\..\Resource\close_hover.png", System.UriKind.Relative));
            _biCloseNormal = new BitmapImage(new System.Uri(@"..\..\Resource\close_normal.png", System.UriKind.Relative));
        }

        private void HandleEscapeEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Escape)
            {
                Close();
            }
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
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

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // The guard is needed because DragMove requires the left button to be pressed.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void LinkLabelWebsiteClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start hands the address to the shell; any failure is logged and
                // swallowed, so the dialog stays open.
                System.Diagnostics.Process.Start(StrCompanyInternet);
            }
            catch(System.Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
