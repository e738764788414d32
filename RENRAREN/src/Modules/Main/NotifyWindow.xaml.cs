/*
 * Shows a topmost popup at the bottom right of the primary screen for an incoming call or an
 * alarm. Callers go through the static Show, which builds the window and keeps it for
 * CloseNotifyWindow. For a call, the constructor inserts a row into LaiDian in switch.mdb and
 * fills the labels from extension, address-book and location lookups; GuiShu then writes an area
 * description into the newest row. WindowLoaded places the window, slides it in and starts a
 * ten-second close timer that hovering pauses; closing slides it out and disposes the timer.
 */
using System;
using System.Linq;
using System.Windows;
using RENRAREN.Utilities;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;

namespace RENRAREN.Modules.Main
{
    /// <summary>
    /// NotifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NotifyWindow
    {
        #region DLL函数声明

        /// <summary>
        /// dwTime is the duration in milliseconds and dwFlags is an OR of the Aw constants below;
        /// the flag mix picks the direction and whether the window shows or hides.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool AnimateWindow(IntPtr hwnd, int dwTime, int dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        /// <summary>
        /// The window name is declared as int so that passing 0 sends a null pointer, so only the
        /// class name is matched.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string strClassName, int nptWindowName);

        #endregion

        // 来电方式动画
        public const int AwVerPositive = 0x4; // 从上弹出
        public const int AwVerNegative = 0x8; // 从下消失

        // 窗口弹出转动画
        public const int AwHide = 0x10000; // 隐藏窗口 
        public const int AwSlide = 0x40000; // 滑动动画

        private const string StrInCall = "内线分机";
        private const string StrOutCall = "外线号码";
        private const string StrUnknow = "未知";
        private const string StrLocalCity = "本地";
        
        // 闹钟消息
        private const string StrAlarmClockNum = "闹铃号码:";
        private const string StrAlarmClockTime = "闹铃时间:";
        private const string StrAlarmClockName = "闹铃姓名:";
        private const string StrAlarmClockCopyName = "复制闹铃号码";

        // 计时器
        private readonly System.Windows.Forms.Timer _timerClose = new System.Windows.Forms.Timer();
        /// <summary>
        /// Holds the number, or for an alarm the alarm text passed in as strPhoneNum;
        /// BtnCopyNumClick copies it.
        /// </summary>
        private readonly string _currentCallerNum;
        /// <summary>
        /// Read once in the constructor; above zero, GetCallerName searches the address book
        /// instead of the extension list.
        /// </summary>
        private readonly int _currentVersion;
        /// <summary>
        /// Only the latest shown window is kept, so CloseNotifyWindow closes that one and earlier
        /// popups close on their own timers.
        /// </summary>
        private static NotifyWindow _currentNotifyWindow;
        private static System.Diagnostics.Process p;

        /// <summary>
        /// isCallIn false means an alarm: the labels switch to the alarm wording and nothing is
        /// written to the database. True logs the call and runs the lookups.
        /// </summary>
        public NotifyWindow(string strPhoneNum, bool isCallIn)
        {
            InitializeComponent();
            _currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
            _currentCallerNum = strPhoneNum;
            LblCallTimeContent.Content = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 闹铃消息
            if (isCallIn == false)
            {
                LblCallNum.Content = StrAlarmClockNum;
                LblCallName.Content = StrAlarmClockName;
                LblCallTime.Content = StrAlarmClockTime;
                BtnCopyNum.Content = StrAlarmClockCopyName;
                // The XAML text of LblCallNumContent is the format string for the label and the
                // number, so it can be filled only once per window; an alarm puts the in-call
                // label first and leaves the number empty.
                LblCallNumContent.Content = string.Format(LblCallNumContent.Content.ToString(), StrInCall, string.Empty);
                LblCallNameContent.Content = strPhoneNum;
                LblCallLocationContent.Content = StrLocalCity;
            }
            else
            {
                // OleDb binds ? markers by position, so the name given to AddWithValue is ignored
                // and only parameter order counts; now() stamps the row with the time that GuiShu
                // later sorts on.
                string strSql = "insert into  LaiDian(Calling,talkTime) values(?,now())";
                string ApplicationPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                string connString2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ApplicationPath + "switch.mdb";
                OleDbConnection conn2 = new OleDbConnection(connString2);
                conn2.Open();
                OleDbCommand comm2 = new OleDbCommand(strSql, conn2);
                comm2.Parameters.AddWithValue("@Calling", strPhoneNum ?? string.Empty);
                comm2.ExecuteNonQuery();
                conn2.Close();
                bool result = MgrHelp.GetInstance().IsExtExisted(strPhoneNum); ;
                // A known extension gets the in-call label and the local location; any other
                // number gets the out-call label and a location lookup.
                string strLbCallNum = result ? StrInCall : StrOutCall;
                LblCallNumContent.Content = string.Format(LblCallNumContent.Content.ToString(), strLbCallNum, strPhoneNum);
                LblCallNameContent.Content = GetCallerName(strPhoneNum);
                LblCallLocationContent.Content = result ? StrLocalCity : GetCallerLocation(strPhoneNum);
                GuiShu();
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. Null stays null, which concatenates as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Classifies the newest logged number by its shape and writes a place description into
        /// GuiShuDi of the row with the newest TalkTime. Mobile-style numbers use their first seven
        /// digits against the mobile table, area-code numbers try longer or shorter prefixes in
        /// TeleCode, seven or eight digits mean local, and anything else is marked as an extension.
        /// Any exception ends the method in the empty catch with no update.
        /// </summary>
        private void GuiShu()
        {
            string sql = "select calling from laidian order by TalkTime desc";
            DataSet ds = new DataSet();
            DataSet ds1 = new DataSet();
            try
            {
                // phone holds what db.Executestring gives for the newest-first calling query, and
                // sql0 the newest TalkTime, which each update puts between # marks as a date
                // literal.
                string phone = db.Executestring(sql);
                string updatesql = null;
                string sql23 = "select TalkTime from laidian order by TalkTime desc";
                string sql0 = db.Executestring(sql23);
                // && binds tighter than ||, so this reads: longer than ten and starting 01 but not
                // 010, or longer than ten and starting 1. For example, 13812345678 and
                // 013812345678 both take this branch.
                if (phone.Length > 10 && phone.Substring(0, 2) == "01" && phone.Substring(0, 3) != "010" || phone.Length > 10 && phone.Substring(0, 1) == "1")
                {
                    string phone1 = null;
                    // An 11-digit number keeps its first seven digits; a longer one skips the
                    // leading character first, so 013812345678 also gives 1381234.
                    if (phone.Length == 11)
                    {
                        phone1 = phone.Substring(0, 7);
                    }
                    else
                    {
                        phone1 = phone.Substring(1, 7);
                    }
                    string sql1 = "select Province as 省份,City as 城市,ISP as 运营商 from mobile where Mobile = '" + EscapeSql(phone1) + "'";
                    ds = db.Execute(sql1);
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        updatesql = "update laidian set GuiShuDi='未知来电' where TalkTime=#" + sql0 + "#";
                        db.ExecuteNonQuery(updatesql);
                    }
                    else
                    {
                        string short2 = ds.Tables[0].Rows[0]["省份"].ToString();
                        string short3 = ds.Tables[0].Rows[0]["城市"].ToString();
                        string short4 = ds.Tables[0].Rows[0]["运营商"].ToString();
                        updatesql = "update laidian set GuiShuDi=' " + EscapeSql(short2 + short3) + "[" + EscapeSql(short4) + "]' where TalkTime=#" + sql0 + "#";
                        db.ExecuteNonQuery(updatesql);
                    }
                }
                else if (phone.Length > 10 && phone.Substring(0, 2) != "01" && phone.Substring(0, 1) != "1" || phone.Substring(0, 3) == "010")
                {
                    string phone1 = null;
                    ds1 = new DataSet();
                    // Numbers starting 00 first match a five-character prefix pattern. No match
                    // falls back to the exact four- and then three-character code, several matches
                    // narrow to the exact six-character code, and exactly one match is used
                    // directly.
                    if (phone.Substring(0, 2) == "00")
                    {
                        phone1 = phone.Substring(0, 5);
                        string sql1 = "select Addr from TeleCode where Code like '" + EscapeSql(phone1) + "%' ";
                        ds1 = db.Execute(sql1);
                        if (ds1.Tables[0].Rows.Count == 0)
                        {
                            phone1 = phone.Substring(0, 4);
                            sql1 = "select Addr from TeleCode where Code = '" + EscapeSql(phone1) + "' ";
                            ds1 = db.Execute(sql1);
                            if (ds1.Tables[0].Rows.Count == 0)
                            {
                                phone1 = phone.Substring(0, 3);
                                sql1 = "select Addr from TeleCode where Code = '" + EscapeSql(phone1) + "' ";
                                ds1 = db.Execute(sql1);
                                if (ds1.Tables[0].Rows.Count == 0)
                                {
                                    updatesql = "update laidian set GuiShuDi='未知归属地' where TalkTime=#" + sql0 + "#";
                                    db.ExecuteNonQuery(updatesql);
                                }
                                else
                                {
                                    string short6 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                                    updatesql = "update laidian set GuiShuDi='" + EscapeSql(short6) + "' where TalkTime=#" + sql0 + "#";
                                    db.ExecuteNonQuery(updatesql);
                                }
                            }
                            else
                            {
                                string short7 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                                updatesql = "update laidian set GuiShuDi='" + EscapeSql(short7) + "' where TalkTime=#" + sql0 + "#";
                                db.ExecuteNonQuery(updatesql);
                            }
                        }
                        else if (ds1.Tables[0].Rows.Count > 1)
                        {
                            phone1 = phone.Substring(0, 6);
                            sql1 = "select Addr from TeleCode where Code = '" + EscapeSql(phone1) + "' ";
                            ds1 = db.Execute(sql1);
                            string short8 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                            updatesql = "update laidian set GuiShuDi='" + EscapeSql(short8) + "' where TalkTime=#" + sql0 + "#";
                            db.ExecuteNonQuery(updatesql);
                        }
                        else
                        {
                            string short9 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                            updatesql = "update laidian set GuiShuDi='" + EscapeSql(short9) + "' where TalkTime=#" + sql0 + "#";
                            db.ExecuteNonQuery(updatesql);
                        }
                    }
                    else
                    {
                        // Other numbers use a four-character pattern, falling back to the exact
                        // three-character code on no match and narrowing to the exact
                        // five-character code on several; for 01012345678 the pattern is 0101% and
                        // the fallback is 010.
                        phone1 = phone.Substring(0, 4);
                        string sql1 = "select Addr from TeleCode where Code like '" + EscapeSql(phone1) + "%' ";
                        ds1 = db.Execute(sql1);
                        if (ds1.Tables[0].Rows.Count == 0)
                        {
                            phone1 = phone.Substring(0, 3);
                            sql1 = "select Addr from TeleCode where Code = '" + EscapeSql(phone1) + "' ";
                            ds1 = db.Execute(sql1);
                            string short10 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                            updatesql = "update laidian set GuiShuDi='" + EscapeSql(short10) + "' where TalkTime=#" + sql0 + "#";
                            db.ExecuteNonQuery(updatesql);
                        }
                        else if (ds1.Tables[0].Rows.Count > 1)
                        {
                            phone1 = phone.Substring(0, 5);
                            sql1 = "select Addr from TeleCode where Code = '" + EscapeSql(phone1) + "' ";
                            ds1 = db.Execute(sql1);
                            string short11 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                            updatesql = "update laidian set GuiShuDi='" + EscapeSql(short11) + "' where TalkTime=#" + sql0 + "#";
                            db.ExecuteNonQuery(updatesql);
                        }
                        else
                        {
                            string short12 = ds1.Tables[0].Rows[0]["Addr"].ToString();
                            updatesql = "update laidian set GuiShuDi='" + EscapeSql(short12) + "' where TalkTime=#" + sql0 + "#";
                            db.ExecuteNonQuery(updatesql);
                        }
                    }
                }
                else if (phone.Length == 7 || phone.Length == 8)
                {
                    updatesql = "update laidian set GuiShuDi='本地' where TalkTime=#" + sql0 + "#";
                    db.ExecuteNonQuery(updatesql);
                }
                else
                {
                    updatesql = "update laidian set GuiShuDi='分机号码' where TalkTime=#" + sql0 + "#";
                    db.ExecuteNonQuery(updatesql);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Entry point for callers: builds and shows the popup and remembers it for
        /// CloseNotifyWindow. Any failure in the constructor, including the database insert, is
        /// logged and no window appears.
        /// </summary>
        public static void Show(string strPhoneNum, bool isCallIn)
        {
            try
            {
                var win = new NotifyWindow(strPhoneNum, isCallIn) { Topmost = true };
                _currentNotifyWindow = win;
                win.Show();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public static void CloseNotifyWindow()
        {
            try
            {
                if (_currentNotifyWindow != null)
                    _currentNotifyWindow.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The pattern takes 1, one character from the bracket class, one digit, then four to eight
        /// digits, so 7 to 11 characters in all: 13812345678 goes to the mobile lookup and
        /// 05511234567 to the fixed-line one. Exceptions are logged and StrUnknow is returned.
        /// </summary>
        private string GetCallerLocation(string strPhoneNum)
        {
            try
            {
                var reMobile = new System.Text.RegularExpressions.Regex(@"^1[3|4|5|8][0-9]\d{4,8}$");
                bool IsCm = reMobile.IsMatch(strPhoneNum);
                if (IsCm)
                {
                    return GetMobilePhoneLocation(strPhoneNum);
                }

                return GetFixedPhoneLocation(strPhoneNum);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return StrUnknow;
        }

        private string GetMobilePhoneLocation(string strPhoneNum)
        {
            if (strPhoneNum.Length < 7 || strPhoneNum.Length > 11)
            {
                return StrUnknow;
            }

            strPhoneNum = strPhoneNum.Substring(0, 7);
            string strCity = ReadAccessDb.ReadDataByReader(strPhoneNum);
            return strCity;
        }

        /// <summary>
        /// Needs at least ten characters and uses the first four as the area-code key, for example
        /// 0551 from 05511234567.
        /// </summary>
        private string GetFixedPhoneLocation(string strPhoneNum)
        {
            if (strPhoneNum.Length < 10)
            {
                return StrUnknow;
            }

            strPhoneNum = strPhoneNum.Substring(0, 4);
            return ReadAccessDb.ReadDataByReader(strPhoneNum);
        }

        /// <summary>
        /// An empty result becomes StrUnknow; with _currentVersion zero or less and a number that
        /// is not an extension, no lookup is made at all.
        /// </summary>
        private string GetCallerName(string strPhoneNum)
        {
            string strName = string.Empty;
            if (_currentVersion > 0)
            {
                strName = BusinessManage.AddressBook.NewsLetterListDlg.GetInstance().GetCallerName(strPhoneNum);
            }
            else if (MgrHelp.GetInstance().IsExtExisted(strPhoneNum))
            {
                strName = MgrHelp.GetInstance().GetExtName(strPhoneNum);
            }

            if (strName.Length != 0)
            {
                return strName;
            }

            return StrUnknow;
        }

        /// <summary>
        /// The bottom edge sits one pixel above the taskbar and the right edge two pixels from the
        /// screen edge. With a 1080-high screen, a 40-high taskbar and a 200-high window, Top is
        /// 1080 - 40 - 1 - 200 = 839.
        /// </summary>
        private void WindowLoaded(object sender, EventArgs e)
        {
            try
            {
                // 得到位置
                // 显示任务栏时获取大小
                int taskBarHeight = GetTaskBarHeight();

                int screenWidth = Screen.PrimaryScreen.Bounds.Width;
                int screenHeight = Screen.PrimaryScreen.Bounds.Height;

                Top = screenHeight - taskBarHeight - 1 - Height;
                Left = screenWidth - Width - 2;

                // 窗口顶置
                Topmost = true;

                // 设置动画
                IntPtr ip = new WindowInteropHelper(this).Handle;
                AnimateWindow(ip, 500, AwVerNegative | AwSlide);
                ShowInTaskbar = false;

                // 启动窗口自动关闭计时
                _timerClose.Interval = 10 * 1000; // 10秒后关闭
                _timerClose.Tick += TimerCloseTick;
                _timerClose.Start();
                
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        
        /// <summary>
        /// Height of the window with class Shell_TrayWnd, taken from its rectangle; an exception
        /// from the calls gives 0, which puts the popup at the screen bottom.
        /// </summary>
        private int GetTaskBarHeight()
        {
            IntPtr tWnd = FindWindow("Shell_TrayWnd", 0);
            RECT tRect;
            tRect = new RECT();
            int height = 0;
            try
            {
                GetWindowRect(tWnd, ref tRect);
                height = (tRect.Bottom - tRect.Top);
            }
            catch
            {
                return 0;
            }
            return height;
        }

        private void TimerCloseTick(Object sender, EventArgs e)
        {
            _timerClose.Stop();
            Close();
        }

        /// <summary>
        /// Slides the window out over one second before it closes, then stops and disposes the
        /// timer so no tick arrives afterwards; errors are logged.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                IntPtr ip = new WindowInteropHelper(this).Handle;
                AnimateWindow(ip, 1000, AwVerPositive | AwHide | AwSlide);
                _timerClose.Stop();
                _timerClose.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Hovering pauses the countdown and leaving restarts it, giving a full ten seconds again
        /// because a Forms timer restarts its interval on Start.
        /// </summary>
        private void WindowMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _timerClose.Stop();
        }

        private void WindowMouseLeave(object sender, EventArgs e)
        {
            _timerClose.Start();
        }

        private void ImageCloseClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void BtnViewHistoryClick(object sender, RoutedEventArgs e)
        {
        }

        private void BtnCopyNumClick(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Clipboard.SetText(_currentCallerNum);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _timerClose.Stop();
            _timerClose.Tick -= TimerCloseTick;
        }

        #region 背景区域窗体边线定义

        /// <summary>
        /// The field order left, top, right, bottom follows the Win32 RECT layout that
        /// GetWindowRect writes into, so the fields must not be reordered.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        #endregion
    }
}
