/*
 * Searches the visual tree depth-first, starting with the root element itself. It returns the
 * first FrameworkElement whose Tag equals the given string, or null if none matches.
 */
using System.Windows;
using System.Windows.Media;

namespace Ralvirix.UiShared.Views
{
    public class VisualTreeHelperEx
    {
        public static DependencyObject? FindChildWithTag(DependencyObject depObj, string pTag)
        {
            // Elements with a null Tag, and elements that are not FrameworkElements, are skipped
            // but their children are still searched.
            if ((depObj is FrameworkElement uiElement) && uiElement.Tag?.Equals(pTag) == true)
            {
                return uiElement;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var result = FindChildWithTag(VisualTreeHelper.GetChild(depObj, i), pTag);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
