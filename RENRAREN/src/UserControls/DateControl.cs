using System;
using System.Globalization;
using RENRAREN.Base;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// Date entry created in code by the query dialogs: a DateBox ("yyyy-MM-dd") that starts on
    /// today and whose year range can be limited.
    /// </summary>
    public class DateControl : DateBox
    {
        private int _maxYear = 3000;
        private int _minYear = 1900;

        protected override void OnInitialized(EventArgs e)
        {
            // DateBox sets its own year range here, so the limits asked for before the control was
            // added to a panel are applied afterwards.
            base.OnInitialized(e);
            MaxYear = _maxYear;
            MinYear = _minYear;
            string setDate = Text;
            Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // A date set before the control was added to a panel stays: written again, it is read
            // into DateBox's fields, which base.OnInitialized has just set to today.
            if (setDate.Length > 0)
            {
                Text = setDate;
            }
        }

        /// <summary>
        /// No year after the current one can be entered.
        /// </summary>
        public void SetMaxDate()
        {
            MaxYear = _maxYear = DateTime.Now.Year;
        }

        /// <summary>
        /// Limits the years to those from the first date (yyyyMMdd) to the current one.
        /// </summary>
        public void SetDateScope(string firstDate)
        {
            SetMaxDate();
            MinYear = _minYear = DateTime.ParseExact(firstDate, "yyyyMMdd", CultureInfo.InvariantCulture).Year;
        }
    }
}
