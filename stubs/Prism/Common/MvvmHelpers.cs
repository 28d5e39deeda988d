// Stand-in for Prism 8 (not served): MvvmHelpers, acting on a view's view model.
using System;
using System.Windows;

namespace Prism.Common
{
  public static class MvvmHelpers
  {
    /// <summary>Calls the action on the view's DataContext if that is a T.</summary>
    public static void ViewAndViewModelAction<T>(object view, Action<T> action) where T : class
    {
      if (view is FrameworkElement element && element.DataContext is T viewModel)
        action(viewModel);
    }
  }
}
