using System.Windows;
using System.Windows.Controls;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// Interaction logic for ButtonItem.xaml
    /// </summary>
    public partial class ButtonItem
    {
        /// <summary>
        /// InitializeComponent loads the Button defined in ButtonItem.xaml.
        /// </summary>
        public ButtonItem()
        {
            InitializeComponent();
        }
    }
}
