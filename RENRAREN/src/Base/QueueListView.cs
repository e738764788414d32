/*
 * A ListView with a top-to-bottom light-cyan-to-white gradient background that, in GridView mode,
 * tints each row by its CallInfo's CallOperation. The tint is set as each item container is
 * prepared for its item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENRAREN.Utilities;

namespace RENRAREN.Base
{
    public class QueueListView : ListView
    {
        public QueueListView()
        {
            // Relative points (0,0) to (0,1) run the gradient vertically from top to bottom.
            LinearGradientBrush myVerticalGradient = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1)
            };

            myVerticalGradient.GradientStops.Add(new GradientStop(Color.FromRgb(236, 249, 249), 0.0));
            myVerticalGradient.GradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 1));

            Background = myVerticalGradient;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Coloring applies only in GridView mode, so other views keep the default row
            // backgrounds.
            if (View is GridView)
            {
                ListViewItem lvi = element as ListViewItem;
                CallInfo info = item as CallInfo;

                // Items that aren't CallInfo, or containers that aren't ListViewItem, are left
                // uncolored.
                if (lvi != null && info != null)
                {
                    if (info.CallOperation == "Answer")
                    {
                        lvi.Background = Brushes.LightSteelBlue;
                    }
                    if (info.CallOperation == "Resume")
                    {
                        lvi.Background = Brushes.AliceBlue;
                    }
                    // "Switch" and "Transfering" share one color, and all comparisons are exact
                    // and case-sensitive.
                    if (info.CallOperation == "Switch"
                        || info.CallOperation == "Transfering")
                    {
                        lvi.Background = Brushes.DarkSeaGreen;
                    }
                }
            }
        }
    }
}
