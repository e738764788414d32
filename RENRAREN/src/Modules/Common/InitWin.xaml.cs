/*
 * Shows a small always-on-top loading window whose label repeats a message followed by one to six
 * animated dots. InitWinMgr holds one shared InitWin, and ShowInitWin must be called first because
 * the other two methods use that window. ShowInitWin opens the window modally and blocks until it
 * closes. While it waits, SetDisplayContent swaps the text and CloseInitWin raises a quit flag. A
 * 200 ms DispatcherTimer redraws the label on each tick, and on the first tick after the flag is
 * set it closes the window instead.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace RENRAREN.Modules.Common
{
    /// <summary>
    /// InitWin.xaml 的交互逻辑
    /// </summary>
    public partial class InitWin : Window
    {
        #region 三个点
        private const string OnePointStr = ".";
        private const string TwoPointStr = "..";
        private const string ThreePointStr = "...";
        private const string FourPointStr = "....";
        private const string FivePointStr = ".....";
        private const string SixPointStr = "......";
        #endregion
        /// <summary>
        /// Drives both the dot animation and the delayed close; WindowClosing unhooks it so no tick
        /// runs on a closed window.
        /// </summary>
        private readonly DispatcherTimer _dtimer = new DispatcherTimer();
        /// <summary>
        /// Cycles through 0 to 5, so a tick shows _mIndex + 1 dots.
        /// </summary>
        private int _mIndex;
        private string _mStrContent = string.Empty;
        /// <summary>
        /// Set by Quit and read only by HandleTimer, which does the actual Close.
        /// </summary>
        private bool _mQuit;
        private readonly object _mLock;
        public InitWin(string strTitle,string strContent)
        {
            InitializeComponent();
            Title = strTitle;
            _mStrContent = strContent;
            _mIndex = 0;
            _mQuit = false;
            _mLock = new object();
            _dtimer.Tick += HandleTimer;
            _dtimer.Interval = TimeSpan.FromMilliseconds(200);
            _dtimer.Start();
            Topmost = true;
            ShowInTaskbar = false;
        }


        public void SetDisplayContent(string strContent)
        {
            _mStrContent = strContent;
        }

        /// <summary>
        /// Closing is deferred: the window closes on the next timer tick, up to about 200 ms later.
        /// </summary>
        public void Quit()
        {
            lock (_mLock)
            {
            }
            _mQuit = true;
        }

        void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _dtimer.Stop();
            _dtimer.Tick -= HandleTimer;
        }

        private void TitleBarMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Builds the label from the current text on every tick. For example, with content
        /// "Loading" and _mIndex 2 it shows "Loading..." and advances to 3; after index 5
        /// ("......") it wraps back to 0.
        /// </summary>
        private void HandleTimer(object sender, EventArgs e)
        {
            lock (_mLock)
            {
            }
            if (_mQuit)
            {
                Close();
                return;
            }

            var strShow = _mStrContent;
            switch (_mIndex)
            {
                case 0:
                    strShow += OnePointStr;
                    break;
                case 1:
                    strShow += TwoPointStr;
                    break;
                case 2:
                    strShow += ThreePointStr;
                    break;
                case 3:
                    strShow += FourPointStr;
                    break;
                case 4:
                    strShow += FivePointStr;
                    break;
                case 5:
                    strShow += SixPointStr;
                    break;
            }
            LblInit.Content = strShow;
            _mIndex++;
            _mIndex %= 6; 
        }

    }

    /// <summary>
    /// InitWinMgr
    /// 初始化界面管理类
    /// </summary>
    public sealed class InitWinMgr
    {
        private static InitWinMgr _mInstance;

        /// <summary>
        /// Creates the single instance on the first call and returns that same object afterwards.
        /// </summary>
        public static InitWinMgr GetInstance()
        {
            if (_mInstance != null)
            {
                return _mInstance;
            }
            _mInstance = new InitWinMgr();
            return _mInstance;
        }

        private InitWin _mInitWin;
        /// <summary>
        /// Each call replaces the stored window, and ShowDialog does not return until that window
        /// has closed.
        /// </summary>
        public void ShowInitWin(string strTitle, string strContent)
        {
            _mInitWin = new InitWin(strTitle, strContent);
            _mInitWin.ShowDialog();
        }

        public void SetDisplayContent(string strContent)
        {
            _mInitWin.SetDisplayContent(strContent);
        }

        public void CloseInitWin()
        {
            _mInitWin.Quit();
        }

        private InitWinMgr()
        {
        }
    }
}
