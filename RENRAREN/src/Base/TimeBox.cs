/*
 * Edits a 24-hour time shown as "HH:MM", keeping the hour and minute in fields and rewriting the
 * text from them. _cursorPosition picks the active two-character part (0 for hours, 1 for
 * minutes). Selection handling keeps that part highlighted, digit input overwrites it, Up/Down
 * step it with wrap-around, and Left/Right switch parts. Each text write made by the class first
 * clears _isExcutedTextChanged, so OnTextChanged validates only text set from elsewhere and
 * reverts anything that is not a valid time. Exceptions in the handlers are logged, not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENRAREN.Utilities;

namespace RENRAREN.Base
{
    public class TimeBox : TextBox
    {
        /// <summary>
        /// Hour 0–23 and minute 0–59 are the source of truth, and the text is regenerated from them
        /// as "{0:D2}:{1:D2}", so 7 and 5 give "07:05".
        /// </summary>
        private int _hour;
        private int _minute;
        /// <summary>
        /// Cleared around each text write made by this class so OnTextChanged skips validating it,
        /// then set again right after.
        /// </summary>
        private bool _isExcutedTextChanged = true;
        /// <summary>
        /// Re-entry guard: Select inside OnSelectionChanged raises another selection change, and
        /// that nested call returns at once while this is false.
        /// </summary>
        private bool _isExcutedSelectionChanged = true;

        /// <summary>
        /// Active part: 0 means hour characters 0–1 and 1 means minute characters 3–4. It is set to
        /// 1 after initialization.
        /// </summary>
        private int _cursorPosition;


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var timeNow = DateTime.Now;
            _hour = timeNow.Hour;
            _minute = timeNow.Minute;

            _isExcutedTextChanged = false;
            Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
            _isExcutedTextChanged = true;

            _cursorPosition = 1;
        }

        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);

            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A click left of index 3 (on the hour digits or just before the colon)
                    // activates the hour, and clicks further right activate the minutes. The text
                    // is then rewritten so the following selection change highlights that part.
                    _cursorPosition = SelectionStart < 3 ? 0 : 1;
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
                    _isExcutedTextChanged = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);
            try
            {
                e.Handled = true;

                if (!_isExcutedSelectionChanged)
                {
                    return;
                }

                _isExcutedSelectionChanged = false;
                // Any selection that is not two characters long, such as a bare caret, is widened
                // to the active part. A two-character selection is also moved when it straddles
                // the colon, for example starting at 1 to cover "8:".
                if (Text.Length > 0 && SelectionLength != 2)
                {
                    e.Handled = true;
                    Select(_cursorPosition == 0 ? 0 : 3, 2);
                }
                else if (SelectionLength == 2 && SelectionStart != 0 && SelectionStart != 3)
                {
                    e.Handled = true;
                    Select(_cursorPosition == 0 ? 0 : 3, 2);
                }

                _isExcutedSelectionChanged = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            try
            {
                // Backspace and Space are swallowed so deleting or padding cannot break the fixed
                // layout.
                if (e.Key == Key.Back)
                {
                    e.Handled = true;
                }
                else if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
                else if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    // Toggles between 0 and 1, so Left and Right both switch to the other part,
                    // and the rewrite moves the highlight there.
                    _cursorPosition = (_cursorPosition + 1)%2;
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
                    _isExcutedTextChanged = true;
                }
                else if(e.Key == Key.Up)
                {
                    TimeIncrease();
                }
                else if(e.Key == Key.Down)
                {
                    TimeReduce();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            try
            {
                e.Handled = true;
                var strInput = e.Text;
                // Only a single digit passes. Because e.Handled is already true, the TextBox never
                // inserts the typed text itself.
                if ("0123456789".IndexOf(strInput, StringComparison.Ordinal) == -1)
                {
                    return;
                }

                var strTime = Text.Split(new[] {':'});
                var strInputBegin = strTime[_cursorPosition].Trim();
                // A full two-digit part is restarted, so typing begins a new value: with "08"
                // active, typing 1 gives " 1", then typing 9 gives "19".
                if (strInputBegin.Length == 2)
                {
                    strInputBegin = " ";
                }

                strInputBegin += e.Text;
                if (_cursorPosition == 0)
                {
                    // An out-of-range value keeps only the new digit: " 3" followed by 5 makes 35,
                    // which is at least 24, so the hour becomes " 5".
                    if (Convert.ToInt32(strInputBegin.Trim()) >= 24)
                    {
                        strInputBegin = " " + e.Text;
                    }
                    _hour = Convert.ToInt32(strInputBegin.Trim());

                    _isExcutedTextChanged = false;
                    // The text can keep a leading space, as in " 5:30". OnLostFocus rewrites it
                    // zero-padded.
                    Text = strInputBegin + ":" + strTime[1];
                    _isExcutedTextChanged = true;
                }
                else
                {
                    if (Convert.ToInt32(strInputBegin.Trim()) >= 60)
                    {
                        strInputBegin = " " + e.Text;
                    }
                    _minute = Convert.ToInt32(strInputBegin.Trim());

                    _isExcutedTextChanged = false;
                    Text = strTime[0] + ":" + strInputBegin;
                    _isExcutedTextChanged = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            try
            {
                if (!_isExcutedTextChanged)
                {
                    return;
                }
                var strTime = Text;

                // Only text from outside this class reaches this point. Anything not shaped
                // "HH:MM" with in-range values is replaced by the last good time, so "25:00"
                // reverts.
                if (strTime.Length != 5 || strTime.Substring(2, 1) != ":")
                {
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
                    _isExcutedTextChanged = true;
                }
                else
                {
                    var timeValue = strTime.Split(':');
                    var hour = Convert.ToInt32(timeValue[0]);
                    var minute = Convert.ToInt32(timeValue[1]);
                    if (hour >= 0 && hour < 24 && minute >= 0 && minute < 60)
                    {
                        _hour = hour;
                        _minute = minute;
                    }
                    else
                    {
                        _isExcutedTextChanged = false;
                        Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
                        _isExcutedTextChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Normalizes any space-padded text left by digit entry before focus leaves.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            _isExcutedTextChanged = false;
            Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
            _isExcutedTextChanged = true;
            base.OnLostFocus(e);
        }

        private void TimeIncrease()
        {
            if (_cursorPosition == 0)
            {
                // Stepping past 23 wraps to 0, and minutes carry into the hour, so 23:59 plus one
                // minute gives 00:00.
                _hour = (_hour + 1)%24;
            }
            else
            {
                _minute++;
                if (_minute >= 60)
                {
                    _minute = 0;
                    _hour = (_hour + 1)%24;
                }
            }
            _isExcutedTextChanged = false;
            Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
            _isExcutedTextChanged = true;
        }

        private void TimeReduce()
        {
            if (_cursorPosition == 0)
            {
                // Adding 23 modulo 24 steps back one hour without going negative: 0 becomes 23,
                // and 00:00 minus one minute gives 23:59.
                _hour = (_hour + 23)%24;
            }
            else
            {
                _minute--;
                if (_minute < 0)
                {
                    _minute = 59;
                    _hour = (_hour + 23)%24;
                }
            }
            _isExcutedTextChanged = false;
            Text = string.Format("{0:D2}:{1:D2}", _hour, _minute);
            _isExcutedTextChanged = true;
        }
    }
}
