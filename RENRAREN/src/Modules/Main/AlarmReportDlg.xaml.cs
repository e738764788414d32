/*
 * Shows wake-up alarm results that the shared sink service reports, newest first. The handler
 * unpacks extension, alarm time and result from the event args and posts them to the dispatcher.
 * There, AlarmReport builds one line of text and inserts it at the top of the bound collection, so
 * the list is only changed on the UI thread. A menu action clears the list.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RENRAREN.UserControls;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.Main
{
    public partial class AlarmReportDlg
    {
        private readonly ObjectCollections _malarmClockReport;
        private readonly SinkBridgeService _mSink;
        /// <summary>
        /// This field keeps a reference to the same delegate instance that was subscribed to the
        /// sink.
        /// </summary>
        private SinkBridgeService.CommonEventHandle _mAlarmReportEvent;
        private delegate void AlarmReportDelegate(string nouse, string strExt, string strAlarm, string strResult);
        private const string StrAlarmResult = "1";
        private const string StrAlarmSuccess = "已叫醒";
        private const string StrAlarmFail = "未叫醒";
        private const string StrAlarmReportInfo = "{0} 分机{1}{2}";
        private const string StrAlarmTimeFormat = "{0}-{1}-{2} {3}:{4}";

        private const string StrParseAlarmError = "Parse alarm fail.";
        public AlarmReportDlg()
        {
            InitializeComponent();
            _mSink = App.GetSink();
            SetSink();

            _malarmClockReport = new ObjectCollections();
            LAlarmReport.ItemsSource = _malarmClockReport;
        }

        private void SetSink()
        {
            _mAlarmReportEvent = HandleAlarmReportEvent;
            _mSink.AlarmReportEvent += _mAlarmReportEvent;
        }
        
        private void HandleAlarmReportEvent(object sender, EventArgs e)
        {
            // The cast assumes the sink passes AlarmReportArgs; any other type throws here, before
            // anything is queued.
            AlarmReportArgs args = (AlarmReportArgs)e;
            string tmpExt = string.Empty;
            string tmpAlarm = string.Empty;
            string tmpResult = string.Empty;
            args.GetInfo(ref tmpExt, ref tmpAlarm, ref tmpResult);
            object[] param = new object[] { tmpExt, tmpAlarm, tmpResult };

            AlarmReportDelegate eventHandler = AlarmReport;
            // This BeginInvoke overload takes one argument plus a params array. So null fills the
            // unused first delegate parameter and the three strings fill the rest in order.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, eventHandler, null, param);
        }

        private void AlarmReport(string nouse, string strPhone, string strAlarm, string strResult)
        {
            try
            {
                bool isSuccess = false;
                string strAlarmReportInfo;
                // The alarm string must split on '-' into at least five parts, and A-B-C-D-E
                // becomes "A-B-C D:E". Fewer parts throw, and the catch only logs, adding no
                // entry.
                string[] tmp = strAlarm.Split('-');
                string strTime = string.Format(StrAlarmTimeFormat, tmp[0], tmp[1], tmp[2], tmp[3], tmp[4]);
                // Only the result "1" counts as woken; any other value, including empty, gets the
                // failure label.
                if (strResult == StrAlarmResult)
                {
                    isSuccess = true;
                    strAlarmReportInfo = string.Format(StrAlarmReportInfo, strTime, strPhone, StrAlarmSuccess);
                }
                else
                {
                    strAlarmReportInfo = string.Format(StrAlarmReportInfo, strTime, strPhone, StrAlarmFail);
                }
                AlarmReportItem tmpAlarmReportItem = new AlarmReportItem(strAlarmReportInfo, isSuccess);
                _malarmClockReport.Insert(0, tmpAlarmReportItem);
            }
            catch (Exception ex)
            {
                Logger.Error(StrParseAlarmError, ex);
            }
        }

        private void ClearAllReportMenuClick(object sender, RoutedEventArgs e)
        {
            _malarmClockReport.Clear();
        }
    }
}
