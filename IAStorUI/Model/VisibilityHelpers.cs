using System;
using System.Windows;

namespace IAStorUI.Model;

class VisibilityHelpers
{
    /* Available drives list only shows a portion of the available drives at the same time. */
    /* The ScrollViewer allows the user to scroll across the available drives. */
    /* If a drive is not fully visible, it will not be included in the computation. */

    /* widthOffset, heightOffset here account for the heights when drives are in the list */
    /* A drive in the list needs to add the height of the header to the computation of  */
    /* the distance from the top, accounted for here to show the correct visibility. */
    public static bool IsVisibleInView(FrameworkElement element, FrameworkElement container, int widthOffset = 0, int heightOffset = 0)
    {
        if (element is null)
        {
            throw new ArgumentNullException(nameof(element));
        }

        if (container is null)
        {
            throw new ArgumentNullException(nameof(container));
        }
        // A hidden element is reported as not visible before any layout math is done.
        if (!element.IsVisible)
        {
            return false;
        }

        // This gives the element's bounds in the container's coordinate space, so they can be
        // compared against the container's own size.
        var bounds = element.TransformToAncestor(container)
                            .TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
        // The offsets shrink the usable area from the right and bottom. For example, a container
        // 400 high with heightOffset 40 accepts only bounds within 0–360.
        var rect = new Rect(0.0, 0.0, container.ActualWidth - widthOffset, container.ActualHeight - heightOffset);
        // Both corners must lie inside, so a drive that is only partly scrolled into view counts
        // as not visible.
        return rect.Contains(bounds.TopLeft) && rect.Contains(bounds.BottomRight);
    }
}
