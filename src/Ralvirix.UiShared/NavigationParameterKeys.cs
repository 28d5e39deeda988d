/*
 * Constant string keys for navigation parameters, so every caller spells them the same way.
 */
namespace Ralvirix.UiShared
{
    public class NavigationParameterKeys
    {
        public const string Default = "Default";
        public const string Order = "Order";
        public const string Source = "Source";
    }
}
