/*
 * A row showing a status message in a label, green when it reports success and red otherwise.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace RENRAREN.UserControls
{
    public partial class AlarmReportItem : StackPanel
    {
        public AlarmReportItem(string info, bool bSuccess)
        {
            InitializeComponent();

            this.LblNormalAction.Content = info;

            this.LblNormalAction.Foreground = bSuccess ? Brushes.Green : Brushes.Red;
        }
    }

}
