// Stand-in for the third-party DockingLibrary's dock manager: only the members RENRAREN calls.
// It shows the content that a DockableContent hands it, inside the main window.
using System.Windows;
using System.Windows.Controls;

namespace DockingLibrary
{
    public class DockManager : ContentControl
    {
        public Window ParentWindow { get; set; }

        internal void Dock(DockableContent content)
        {
            Content = content;
        }
    }
}
