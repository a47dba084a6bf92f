using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace IAStorUI.Model;

/// <summary>
/// Controls for selecting the template to be used 
/// based on the type of menu-item is to be loaded.
/// </summary>
public class HamburgerMenuIconItemDataTemplateSelector : DataTemplateSelector
{
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Null means this selector picks no template, either because the container is not a
        // FrameworkElement or because the item is not a HamburgerMenuIconItem.
        if (container is not FrameworkElement element || item is not HamburgerMenuIconItem menuItem)
        {
            return null;
        }

        // Tag must be non-null. Unknown tags fall back to MenuItemTemplate, and FindResource
        // throws if a key cannot be found.
        return menuItem.Tag.ToString() switch
        {
            "Notifications" => element.FindResource("MenuNotificationItemTemplate") as DataTemplate,
            "Home" => element.FindResource("MenuHomeItemTemplate") as DataTemplate,
            "CreateVolume" => element.FindResource("MenuCreateVolumeItemTemplate") as DataTemplate,
            "About" => element.FindResource("MenuAboutItemTemplate") as DataTemplate,
            _ => element.FindResource("MenuItemTemplate") as DataTemplate,
        };
    }
}
