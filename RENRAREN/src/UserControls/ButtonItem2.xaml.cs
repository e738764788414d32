/*
 * Button subclass whose look comes from its XAML; the constructor only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// ButtonItem2.xaml 的交互逻辑
    /// </summary>
    public partial class ButtonItem2 : Button
    {
        public ButtonItem2()
        {
            InitializeComponent();
        }
    }
}
