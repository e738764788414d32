// Stand-in for the third-party DockingLibrary's dockable pane: only the members RENRAREN calls.
using System.Windows.Controls;

namespace DockingLibrary
{
    public class DockableContent : UserControl
    {
        public DockManager DockManager { get; set; }

        public void Show()
        {
            DockManager.Dock(this);
        }
    }
}
