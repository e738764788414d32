/*
 * A borderless help window that can show an alarm clock image animated through three frames. The
 * group boxes it shows depend on the current version reported by CommonMgr. A DispatcherTimer
 * swaps the frame on each Tick. Every close path stops the timer: the close icon, Escape and OK do
 * so before calling Close. The Closing handler also stops the timer and detaches its Tick handler.
 * The close icon swaps between normal and hover images as the mouse enters and leaves it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.Help
{
    /// <summary>
    /// Interaction logic for HelpCenter.xaml
    /// </summary>
    public partial class HelpCenter
    {
        private readonly ImageSource _alarmClockRing1;
        private readonly ImageSource _alarmClockRing2;
        private readonly ImageSource _alarmClockRing3;
        /// <summary>
        /// Drives the clock-ring animation; its Tick is attached only on the version-above-1 path.
        /// </summary>
        private readonly DispatcherTimer _alarmRingTimer = new DispatcherTimer();
        private readonly BitmapImage _biCloseHover;
        private readonly BitmapImage _biCloseNormal;

        public HelpCenter()
        {
            InitializeComponent();
            _alarmClockRing1 =
                new BitmapImage(new Uri(@"..\..\Resource\alarm_clock_ring1.png", UriKind.Relative));
            _alarmClockRing2 =
                new BitmapImage(new Uri(@"..\..\Resource\alarm_clock_ring2.png", UriKind.Relative));
            _alarmClockRing3 =
                new BitmapImage(new Uri(@"..\..\Resource\alarm_clock_ring3.png", UriKind.Relative));
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
            // Versions above 1 reveal the alarm group box and prepare the animation from frame 1;
            // other versions only shrink the window to 300 high.
            if (CommonMgr.GetInstance().GetCurrentVersion() > 1)
            {
                GBoxLeaveMsg.Visibility = Visibility.Visible;
                GBoxAlarm.Visibility = Visibility.Visible;
                ImgClockRing.Source = _alarmClockRing1;
                _alarmRingTimer.Tick += HandleAlarmRingTimer;
                // At 200 ms per frame, one full cycle through the three frames takes 600 ms.
                _alarmRingTimer.Interval = TimeSpan.FromMilliseconds(200);
            }
            else
            {
                Height = 300;
            }
            // This runs on both branches, so the leave-message box ends collapsed whatever the
            // version.
            GBoxLeaveMsg.Visibility = Visibility.Collapsed;
            GBoxOther.Visibility = Visibility.Collapsed;
        }

        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            _alarmRingTimer.Stop();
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

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // Dragging is started only while the left button is held, so plain mouse movement over
            // the title bar does nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _alarmRingTimer.Stop();
                Close();
            }
        }

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            _alarmRingTimer.Stop();
            Close();
        }

        private void HandleAlarmRingTimer(object sender, EventArgs e)
        {
            try
            {
                // The frames are compared by reference to the three cached image objects; if
                // Source holds any other image, no branch matches and the frame stays unchanged.
                if (ImgClockRing.Source == _alarmClockRing1)
                {
                    ImgClockRing.Source = _alarmClockRing2;
                }
                else if (ImgClockRing.Source == _alarmClockRing2)
                {
                    ImgClockRing.Source = _alarmClockRing3;
                }
                else if (ImgClockRing.Source == _alarmClockRing3)
                {
                    ImgClockRing.Source = _alarmClockRing1;
                }
            }
            catch (Exception exception)
            {
                // Errors during a frame swap are logged here rather than rethrown out of the timer
                // callback.
                Logger.Error(exception);
            }
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaching the handler here pairs with the subscription in the constructor.
            _alarmRingTimer.Stop();
            _alarmRingTimer.Tick -= HandleAlarmRingTimer;
        }
    }
}
