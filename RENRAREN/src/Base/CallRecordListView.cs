/*
 * A ListView with a top-to-bottom gradient background that, in grid view, gives call-record rows
 * alternating bands of colour, where a new band starts each time the CallId differs from the
 * previous row's. The colour of each row depends on the brush and CallId left in the two fields by
 * the container prepared just before it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENRAREN.Utilities;

namespace RENRAREN.Base
{
    public class CallRecordListView : ListView
    {
        /// <summary>
        /// CallId of the most recently prepared row, compared against the next row to decide
        /// whether the band colour switches.
        /// </summary>
        private string _callId;
        /// <summary>
        /// Band colour of the most recently prepared row; it alternates between AliceBlue and
        /// LightSteelBlue.
        /// </summary>
        private Brush _brush;
        public CallRecordListView()
        {
            LinearGradientBrush b = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(0, 1) };
            b.GradientStops.Add(new GradientStop(Color.FromRgb(236, 249, 249), 0));
            b.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 1));
            Background = b;
            _callId = string.Empty;
            _brush = Brushes.AliceBlue;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (View is GridView)
            {
                ListViewItem container = element as ListViewItem;
                CallRecordInfo info = item as CallRecordInfo;
                if (container == null || info == null)
                {
                    return;
                }
                // Index 0 resets the band to AliceBlue, so the first row always starts with the
                // same colour.
                var index = this.ItemContainerGenerator.IndexFromContainer(element);
                if (index == 0)
                {
                    _brush = Brushes.AliceBlue;
                }
                else if (_callId != info.CallId)
                {
                    // The band flips only when the CallId changes, e.g. ids A, A, B, B, C give
                    // AliceBlue, AliceBlue, LightSteelBlue, LightSteelBlue, AliceBlue.
                    _brush = _brush == Brushes.LightSteelBlue ? Brushes.AliceBlue : Brushes.LightSteelBlue;
                }
                _callId = info.CallId;
                container.Background = _brush;
            }
        }
    }
}
