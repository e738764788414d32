using System.Windows.Controls;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// Plain text box of the program's dialogs.
    /// </summary>
    public class NormalTextBox : TextBox
    {
    }
}
