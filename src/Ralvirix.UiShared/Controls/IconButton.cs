using System.Windows.Controls;

namespace Ralvirix.UiShared.Controls
{
    /// <summary>
    /// Toolbar button; a view may use it as its markup root (LogoutButton). The icon art is missing,
    /// so it shows its Content like any Button.
    /// </summary>
    public class IconButton : Button
    {
    }
}
