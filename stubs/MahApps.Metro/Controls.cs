// Stand-in for MahApps.Metro's controls: the window and the hamburger menu item that the project's files use.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    public class HamburgerMenuIconItem : DependencyObject
    {
        public object Tag { get; set; }
    }
}
