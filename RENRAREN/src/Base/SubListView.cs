using System.Windows.Controls;

namespace RENRAREN.Base
{
    /// <summary>
    /// List view of the program's lists (extensions, alarms, tones, history).
    /// </summary>
    public class SubListView : ListView
    {
    }
}
