// Stand-in for the third-party ThemedControlsLibrary's link label: a button drawn as link text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ThemedControlsLibrary
{
    public class LinkLabel : Button
    {
        public LinkLabel()
        {
            Cursor = Cursors.Hand;
            Foreground = Brushes.Blue;
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Content") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            text.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline);
            Template = new ControlTemplate(typeof(LinkLabel)) { VisualTree = text };
        }
    }
}
