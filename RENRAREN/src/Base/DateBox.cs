/*
 * A masked yyyy-MM-dd date editor built on TextBox. The year, month and day live in integer
 * fields, and the text is rebuilt from them after every edit. A cursor index picks which of the
 * three parts is selected and edited: mouse clicks and the Left and Right keys move it, Up and
 * Down step that part with carry and wrap, and typed digits shift into it. Each internal Text
 * write clears _isExcutedTextChanged around the assignment so OnTextChanged skips re-parsing it.
 * Text that reaches the box some other way is parsed back into the fields, and losing focus
 * redraws the text from the fields.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using RENRAREN.Utilities;

namespace RENRAREN.Base
{
    public class DateBox : TextBox
    {
        int _year;  //年
        int _month; //月
        int _day;   //日
        /// <summary>
        /// Set only by GetMonthDays, so it must be recomputed after the year or month changes and
        /// before it is compared with the day.
        /// </summary>
        int _monthDays;     //当前所选择年月份下的总天数
        /// <summary>
        /// 0 selects the year (characters 0-3), 1 the month (characters 5-6), and 2 the day
        /// (characters 8-9).
        /// </summary>
        int _cursorPosition;    //光标位置
        /// <summary>
        /// When false, OnTextChanged returns before parsing, so text written by this class is never
        /// read back into the fields.
        /// </summary>
        bool _isExcutedTextChanged = true;
        /// <summary>
        /// Stops OnSelectionChanged from re-entering when its own Select calls raise the event
        /// again.
        /// </summary>
        bool _isExcutedSelectionChanged = true;

        /// <summary>
        /// 最大年份
        /// </summary>
        public int MaxYear { get; set; }
        /// <summary>
        /// 最小年份
        /// </summary>
        public int MinYear { get; set; }

        /// <summary>
        /// The fields start at today's date and the year range is set here, so any MaxYear or
        /// MinYear value assigned before this runs is replaced by these defaults. Text is not
        /// written here, so the box stays empty until something sets it.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            MaxYear = 3000;
            MinYear = 1900;

            DateTime dt = DateTime.Now;
            _year = dt.Year;
            _month = dt.Month;
            _day = dt.Day;

            GetMonthDays(_month, _year);
            // The day part is the first part selected.
            _cursorPosition = 2;
        }
        

        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);
            try
            {
                // Only a left press moves the cursor. The caret index is mapped to a part: below 5
                // is the year, below 8 the month, and anything else the day. For example, a click
                // at index 6 selects the month.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    int pos = SelectionStart;
                    if (pos < 5)
                    {
                        _cursorPosition = 0;
                    }
                    else if (pos < 8)
                    {
                        _cursorPosition = 1;
                    }
                    else
                    {
                        _cursorPosition = 2;
                    }

                    // Redrawing from the fields also drops any partly typed digits that were shown
                    // but not stored.
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
                    _isExcutedTextChanged = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        protected override void OnSelectionChanged(System.Windows.RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);

            try
            {
                // Marking the event handled stops it from routing further up the element tree.
                e.Handled = true;

                if (!_isExcutedSelectionChanged)
                {
                    return;
                }

                // Each Select call below raises this event again. With the flag cleared, those
                // nested calls return at once.
                _isExcutedSelectionChanged = false;

                // An empty box has nothing to select. Any selection that is not 2 or 4 characters
                // long, including a bare caret, is replaced with the part named by
                // _cursorPosition.
                if (Text.Length > 0 && SelectionLength != 2 && SelectionLength != 4)
                {
                    if (_cursorPosition == 0)
                    {
                        Select(0, 4);
                    }
                    else if (_cursorPosition == 1)
                    {
                        Select(5, 2);
                    }
                    else
                    {
                        Select(8, 2);
                    }
                }

                // A selection of the right length can still sit in the wrong place, such as 2
                // characters starting at index 3. Only a 4-character selection at 0, or a
                // 2-character selection at 5 or 8, is left alone.
                if ((SelectionLength == 4 && SelectionStart != 0) || (SelectionLength == 2 && SelectionStart != 5 && SelectionStart != 8))
                {
                    if (_cursorPosition == 0)
                    {
                        Select(0, 4);
                    }
                    else if (_cursorPosition == 1)
                    {
                        Select(5, 2);
                    }
                    else
                    {
                        Select(8, 2);
                    }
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
                // Backspace and Space are swallowed, so the fixed ten-character layout cannot lose
                // characters or gain spaces.
                if (e.Key == Key.Back) //处理退格键
                {
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Space) //处理空格键 
                {
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Left) //左移光标
                {
                    // Adding 2 modulo 3 steps backwards with wrap: 0 goes to 2, 2 goes to 1, and 1
                    // goes to 0.
                    _cursorPosition = (_cursorPosition + 2) % 3;
                    _isExcutedTextChanged = false;
                    // Redrawing from the fields drops any unstored digits left in the part being
                    // left.
                    Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
                    _isExcutedTextChanged = true;
                }
                else if (e.Key == Key.Right) //右移光标
                {
                    _cursorPosition = (_cursorPosition + 1) % 3;
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
                    _isExcutedTextChanged = true;
                }
                else if (e.Key == Key.Up) //Up key:日期加
                {
                    DateIncrease();
                }
                else if (e.Key == Key.Down) //Down key:日期减
                {
                    DateReduce();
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
                // All text input is marked handled, so the TextBox never inserts characters
                // itself. A digit is applied by rebuilding Text below, and anything else is
                // dropped.
                e.Handled = true;
                string inputText = e.Text;
                if ("0123456789".IndexOf(inputText, StringComparison.Ordinal) == -1) //无效字符
                {
                    return;
                }

                // The current text is split on '-' to get the three parts, which relies on the
                // yyyy-MM-dd layout being intact.
                string[] dateParts = Text.Split('-');
                string datePart = dateParts[_cursorPosition].Trim();
                // max is the part's width. A full part starts over with the new digit; otherwise
                // the digit is appended. Padding with spaces and keeping the last max characters
                // right-aligns the entry. For example, with the month showing ' 1' and '2' typed,
                // '    1' + '2' keeps '12'. From a full '12', typing '3' gives ' 3'.
                int max = _cursorPosition == 0 ? 4 : 2;
                if (datePart.Length == max)
                {
                    datePart = "    ";
                }
                else
                {
                    datePart = "    " + datePart;
                }
                datePart += e.Text;
                datePart = datePart.Substring(datePart.Length - max, max);

                if (_cursorPosition == 0) //年份
                {
                    // A year is committed only once all four digits are typed; a full year outside
                    // MinYear..MaxYear puts the previous year back. A committed year clamps the
                    // day, so 29 February becomes 28 February in a non-leap year.
                    if (datePart.Trim().Length == 4)
                    {
                        if (Convert.ToInt32(datePart.Trim()) > MaxYear || Convert.ToInt32(datePart.Trim()) < MinYear)
                        {
                            // The previous year is shown again in place of the rejected digits.
                            datePart = _year.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            _year = Convert.ToInt32(datePart.Trim());
                            GetMonthDays(_month, _year);
                            if (_day > _monthDays)
                            {
                                _day = _monthDays;
                                // The shortened day must also be written into the rebuilt text, or
                                // the display would keep the old day.
                                dateParts[2] = _day.ToString("D2", System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                    }

                    _isExcutedTextChanged = false;
                    Text = datePart + "-" + dateParts[1] + "-" + dateParts[2];
                    _isExcutedTextChanged = true;
                }
                else if (_cursorPosition == 1) //月份
                {
                    // If the shifted value is out of range, only the new digit is kept; for
                    // example, "1" then "5" gives "15", which becomes " 5". A lone 0 is shown
                    // but not stored, so "0" then "5" gives month 5. The day is clamped to the
                    // new month's length.
                    if (Convert.ToInt32(datePart.Trim()) > 12 || Convert.ToInt32(datePart.Trim()) < 1)
                    {
                        datePart = " " + e.Text;
                    }
                    else
                    {
                        _month = Convert.ToInt32(datePart.Trim());
                        GetMonthDays(_month, _year);
                        if (_day > _monthDays)
                        {
                            _day = _monthDays;
                            dateParts[2] = _day.ToString("D2", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }

                    _isExcutedTextChanged = false;
                    Text = dateParts[0] + "-" + datePart + "-" + dateParts[2];
                    _isExcutedTextChanged = true;
                }
                else if (_cursorPosition == 2) //日
                {
                    // The limit is the day count for the year and month now stored, so it changes
                    // as those parts are edited. A lone 0 is shown but not stored.
                    GetMonthDays(_month, _year);

                    if (Convert.ToInt32(datePart.Trim()) > _monthDays || Convert.ToInt32(datePart.Trim()) < 1)
                    {
                        // An out-of-range value starts the entry over with only the new digit, as
                        // for the month.
                        datePart = " " + e.Text;
                    }
                    else
                    {
                        _day = Convert.ToInt32(datePart.Trim());
                    }

                    _isExcutedTextChanged = false;
                    Text = dateParts[0] + "-" + dateParts[1] + "-" + datePart;
                    _isExcutedTextChanged = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Reacts only to changes this class did not write itself. A string of the wrong length, or
        /// with the dashes in the wrong places, is replaced with the stored date. A well-formed
        /// string updates the fields part by part.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            try
            {
                base.OnTextChanged(e);

                if (!_isExcutedTextChanged)
                {
                    return;
                }

                string text = Text;
                // Empty text is left empty and the fields stay as they are.
                if (text.Length == 0)
                {
                    return;
                }
                // yyyy-MM-dd is always exactly ten characters.
                if (text.Length != 10)
                {
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
                    _isExcutedTextChanged = true;
                    return;
                }
                if ((text.Substring(4, 1) != "-" || text.Substring(7, 1) != "-"))
                {
                    _isExcutedTextChanged = false;
                    Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
                    _isExcutedTextChanged = true;
                    return;
                }

                // A non-numeric part makes Convert throw, and the exception is logged. Parts
                // converted before the failing one keep their new values; for example, with
                // '2024-ab-05' the year is stored and the month and day are not.
                string[] dateParts = text.Split('-');
                // Each part is stored only when in range; an out-of-range part keeps the old field
                // value. A positive day is then clamped to the month's length.
                if (Convert.ToInt32(dateParts[0]) <= MaxYear && Convert.ToInt32(dateParts[0]) >= MinYear)
                {
                    _year = Convert.ToInt32(dateParts[0]);
                }
                if (Convert.ToInt32(dateParts[1]) <= 12 && Convert.ToInt32(dateParts[1]) > 0)
                {
                    _month = Convert.ToInt32(dateParts[1]);
                }
                // A zero or negative day keeps the old day. The displayed text is not rewritten
                // here, so a value such as day 40 stays visible until the next redraw, while the
                // field holds the clamped day.
                if (Convert.ToInt32(dateParts[2]) > 0)
                {
                    _day = Convert.ToInt32(dateParts[2]);
                }
                GetMonthDays(_month, _year);
                if (_day > _monthDays)
                {
                    _day = _monthDays;
                }
            }

            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
        {
            // Whatever is shown, including partly typed parts, is replaced with the stored date.
            _isExcutedTextChanged = false;
            Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
            _isExcutedTextChanged = true;

            base.OnLostFocus(e);
        }

        /// <summary>  
        ///  根据年月份计算月一共多少天  
        /// </summary>  
        /// <param name="month"></param>  
        /// <param name="year"></param>  
        private void GetMonthDays(int month, int year)
        {
            // The result goes into _monthDays rather than being returned. A month outside 1 to 12
            // matches no case and leaves the previous count in place.
            switch (month)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    _monthDays = 31;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    _monthDays = 30;
                    break;
                case 2:
                    // DateTime.IsLeapYear applies the Gregorian rule, so 2000 gets 29 days and
                    // 1900 gets 28.
                    _monthDays = DateTime.IsLeapYear(year) ? 29 : 28;
                    break;
            }
        }

        /// <summary>
        /// 日期加
        /// </summary>
        private void DateIncrease()
        {
            if (_cursorPosition == 0)   //年份
            {
                // The year wraps from MaxYear to MinYear, and the day is clamped to the month's
                // length, so 29 February becomes 28 February in a non-leap year.
                _year++;
                if (_year > MaxYear)
                {
                    _year = MinYear;
                }
                GetMonthDays(_month, _year);
                if (_day > _monthDays)
                {
                    _day = _monthDays;
                }
            }
            else if (_cursorPosition == 1)  //月份
            {
                // Going past December carries into January of the next year, with the same wrap
                // from MaxYear to MinYear. The day is then clamped, so 2024-01-31 becomes
                // 2024-02-29.
                _month++;
                if (_month > 12)
                {
                    _year++;
                    if (_year > MaxYear)
                    {
                        _year = MinYear;
                    }
                    _month = 1;
                }
                GetMonthDays(_month, _year);

                if (_day > _monthDays)  //天
                {
                    _day = _monthDays;
                }
            }
            else
            {
                // The count is taken before the day grows, so the overflow test uses the current
                // month. After a carry the day is always 1, so no new count is needed. For
                // example, 2023-02-28 becomes 2023-03-01.
                GetMonthDays(_month, _year);
                _day++;
                if (_day > _monthDays)
                {
                    _month++;
                    if (_month > 12)
                    {
                        _year++;
                        if (_year > MaxYear)
                        {
                            _year = MinYear;
                        }
                        _month = 1;
                    }
                    _day = 1;
                }
            }
            _isExcutedTextChanged = false;
            Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
            _isExcutedTextChanged = true;
        }

        /// <summary>
        /// 日期减
        /// </summary>
        private void DateReduce()
        {
            if (_cursorPosition == 0)
            {
                // Going below MinYear wraps to MaxYear, and the day is clamped for February as
                // when increasing.
                _year--;
                if (_year < MinYear)
                {
                    _year = MaxYear;
                }
                GetMonthDays(_month, _year);
                if (_day > _monthDays)
                {
                    _day = _monthDays;
                }
            }
            else if (_cursorPosition == 1)
            {
                // Going before January borrows from the previous year's December. For example,
                // 2024-03-31 becomes 2024-02-29.
                _month--;
                if (_month == 0)
                {
                    _year--;
                    if (_year < MinYear)
                    {
                        _year = MaxYear;
                    }
                    _month = 12;
                }
                GetMonthDays(_month, _year);
                if (_day > _monthDays)
                {
                    _day = _monthDays;
                }
            }
            else
            {
                // Stepping back from day 1 moves to the last day of the previous month. The count
                // is computed only after the month and year change, so 2024-03-01 becomes
                // 2024-02-29 and 2024-01-01 becomes 2023-12-31.
                _day--;
                if (_day == 0)
                {
                    _month--;
                    if (_month == 0)
                    {
                        _year--;
                        if (_year < MinYear)
                        {
                            _year = MaxYear;
                        }
                        _month = 12;
                    }
                    GetMonthDays(_month, _year);
                    _day = _monthDays;
                }
            }

            _isExcutedTextChanged = false;
            Text = string.Format("{0:D4}-{1:D2}-{2:D2}", _year, _month, _day);
            _isExcutedTextChanged = true;
        }
    }
}
