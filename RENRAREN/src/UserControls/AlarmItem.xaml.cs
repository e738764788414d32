/*
 * Backs a WPF alarm row that checks user-entered wake-up settings and packs them into one string.
 * GetAlarmString reads the enable checkbox, start time, cycle combo box, times and days boxes, and
 * returns either the formatted alarm or a warning message, with the outcome and the failing field
 * reported through ref parameters. The text and click handlers trim leading zeros, restrict cycle
 * input to short numbers, and raise AlarmChangeEvent after each edit so a listener can re-query
 * the row.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENRAREN.Utilities;

namespace RENRAREN.UserControls
{
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// 叫醒时间模板 : {0}*0*{1}*周期*{2}*天数*{3}*铃声*{4}次数
    /// </summary>
    public partial class AlarmItem : UserControl
    {
        #region 自定义常量

        /// <summary>
        ///  "请输入叫醒时间！";
        /// </summary>
        private const string AlarmStartTimeWarnInfo = "请输入叫醒时间！";


        /// <summary>
        ///  "请输入叫醒周期！";
        /// </summary>
        private const string AlarmCycleWarnInfo = "请输入叫醒周期！";


        /// <summary>
        ///  "请输入叫醒次数！";
        /// </summary>
        private const string AlarmTimesWarnInfo = "请输入叫醒次数！";

        /// <summary>
        ///  "请输入叫醒天数！";
        /// </summary>
        private const string AlarmDaysWarnInfo = "请输入叫醒天数！";

        /// <summary>
        ///  "叫醒次数最多10次！";
        /// </summary>
        private const string AlarmTimesMax = "叫醒次数最多10次！";

        /// <summary>
        ///  "叫醒周期最少3分钟！";
        /// </summary>
        private const string AlarmCycleMin = "叫醒周期最少3分钟！";

        /// <summary>
        /// 叫醒周期最大60分钟！
        /// </summary>
        private const string AlarmCycleMax = "叫醒周期最多60分钟！";


        /// <summary>
        ///  "叫醒周期值只能是英文状态下的数字！";
        /// </summary>
        private const string AlarmCycleInvalid = "叫醒周期值只能是英文状态下的数字！";

        /// <summary>
        ///  叫醒时间模板 : {0}*0*{1}*周期*{2}*天数*{3}*铃声*{4}次数
        /// </summary>
        private const string AlarmClockTimeTemplate = "{0}*0*{1}*{2}*{3}*{4}";

        /// <summary>
        /// 正则表达式：叫醒周期
        /// </summary>
        private const string RegAlarmCycle = "^[0-9]+$";


        #endregion

        #region 自定义事件

        /// <summary>
        /// Raised after any checkbox click or text edit handled below; it carries no data, so
        /// subscribers must call GetAlarmString to read the new state.
        /// </summary>
        public event AlarmChangeHandle AlarmChangeEvent;

        public delegate void AlarmChangeHandle();

        #endregion

        #region 构造函数

        public AlarmItem()
        {
            // Builds the named controls from XAML; every handler and GetAlarmString depends on
            // them existing.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// 获取叫醒时间段字符串
        /// </summary>
        /// <param name="result">true:有效 false:无效</param>
        /// <param name="warnIndex">提示错误控件序号{1,2,3,4}</param>
        /// <param name="strTone"></param>
        /// <returns></returns>
        public string GetAlarmString(ref bool result, ref int warnIndex, string strTone)
        {
            // If any step throws, the exception is logged and an empty string is returned, with
            // result and warnIndex left as the caller passed them.
            try
            {
                // Only an explicit unchecked state stops here; a null IsChecked falls through to
                // full validation. An unchecked row returns empty text and leaves warnIndex
                // unchanged.
                if (ChkAlarm.IsChecked != null && (bool)!ChkAlarm.IsChecked)
                {
                    result = false;
                    return string.Empty;
                }

                var startTime = TxbStartTimePicker.Text;
                if (string.IsNullOrEmpty(startTime))
                {
                    result = false;
                    warnIndex = 1;
                    return AlarmStartTimeWarnInfo;
                }

                var cycle = CmbClockCycle.Text.Trim();
                if (cycle.Length == 0)
                {
                    result = false;
                    warnIndex = 2;
                    return AlarmCycleWarnInfo;
                }
                // The pattern accepts only ASCII digits, so Unicode digits that pass the input
                // filter still end here with the invalid-cycle message.
                if (!Regex.IsMatch(cycle, RegAlarmCycle))
                {
                    result = false;
                    warnIndex = 2;
                    return AlarmCycleInvalid;
                }
                // Cycle must lie in 3..60: for example "2" returns the minimum warning, "75" the
                // maximum warning, and "5" continues.
                if (Convert.ToInt32(cycle) < 3)
                {
                    result = false;
                    warnIndex = 2;
                    return AlarmCycleMin;
                }
                if (Convert.ToInt32(cycle) > 60)
                {
                    result = false;
                    warnIndex = 2;
                    return AlarmCycleMax;
                }

                var times = TxbClockTimes.Text.Trim();
                if (times.Length == 0)
                {
                    result = false;
                    warnIndex = 3;
                    return AlarmTimesWarnInfo;
                }
                // Times has no lower bound here; "0" is already cleared by the leading-zero
                // handler before it can reach this check.
                if (Convert.ToInt32(times) > 10)
                {
                    result = false;
                    warnIndex = 3;
                    return AlarmTimesMax;
                }
                if (TxbClockDays.Text.Length == 0)
                {
                    result = false;
                    warnIndex = 4;
                    return AlarmDaysWarnInfo;
                }
                // Produces start*0*cycle*days*tone*times, using the untrimmed control texts
                // although validation worked on trimmed copies.
                var strAlarmTime = string.Format(AlarmClockTimeTemplate, startTime, CmbClockCycle.Text, TxbClockDays.Text, strTone, TxbClockTimes.Text);

                result = true;
                return strAlarmTime;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return string.Empty;
        }
        

        #region 响应事件

        /// <summary>
        ///  TextBox Change  drop zero at the beginning.
        /// </summary>
        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var txb = sender as TextBox;

                // An empty box returns early, which also stops the re-entry caused by clearing the
                // text below.
                if (txb == null || txb.Text.Length < 1) return;

                var flag = txb.Text.Trim().Substring(0, 1);
                // A value whose first non-space character is zero is wiped entirely, e.g. "05"
                // becomes empty rather than "5".
                if (flag == "0")
                {
                    txb.Text = string.Empty;
                }
                CallAlarmChangeEvent();

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void CmbClockCyclePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects typed text containing any non-numeric character; char.IsNumber also admits
            // non-ASCII numerals.
            e.Handled = e.Text.ToCharArray().Any(x => !char.IsNumber(x));
        }

        private void CmbClockCyclePreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocks the space key here, because space is handled as a key press and does not
            // reach the input filter above.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void CmbClockCyclePasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                // Pastes without string data are cancelled outright.
                if (!e.DataObject.GetDataPresent(typeof(String))) { e.CancelCommand(); return; }

                var value = (String)e.DataObject.GetData(typeof(String));
                
                if (!Validator.IsNumberic(value)) { e.CancelCommand(); }

                // Mirrors the two-character limit applied in ComboBoxTextChanged, so a pasted
                // "123" is refused.
                if (value.Length > 2) { e.CancelCommand(); }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 时间间隔文本框改变
        /// </summary>
        private void ComboBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var cmb = sender as ComboBox;
                if (cmb == null || cmb.Text.Length < 1) return;

                var flag = cmb.Text.Trim().Substring(0, 1);
                // Same leading-zero rule as the text boxes: "07" becomes empty.
                if (flag == "0")
                {
                    cmb.Text = string.Empty;
                }
                // Cuts longer values to two characters, e.g. "123" becomes "12"; assigning Text
                // re-enters this handler with the shorter value.
                if (cmb.Text.Length > 2)
                {
                    cmb.Text = cmb.Text.Substring(0, 2);
                }
                CallAlarmChangeEvent();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 启用叫醒
        /// </summary>
        private void ChkAlarmClick(object sender, RoutedEventArgs e)
        {
            CallAlarmChangeEvent();
        }

        private void TxbTimePickerTextChanged(object sender, TextChangedEventArgs e)
        {
            CallAlarmChangeEvent();
        }

        /// <summary>
        /// 调用EVENT  
        /// </summary>
        private void CallAlarmChangeEvent()
        {
            // The event is null when nothing has subscribed, so the check avoids invoking an empty
            // delegate.
            if (AlarmChangeEvent != null)
                AlarmChangeEvent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // These handlers are attached only once the control has loaded, so text set before
            // that point does not raise AlarmChangeEvent through them.
            TxbClockDays.TextChanged += TextBoxTextChanged;
            TxbStartTimePicker.TextChanged += TxbTimePickerTextChanged;
        }         

        #endregion
    }
}
