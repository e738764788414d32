using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// Text box for extension and other numbers: typed input other than digits is dropped.
    /// </summary>
    public class NumberTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            e.Handled = !e.Text.All(char.IsDigit);
        }
    }
}
