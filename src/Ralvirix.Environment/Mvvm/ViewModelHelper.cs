/*
 * Helpers that reach a view model through a WPF element's DataContext, plus a dependency-property
 * callback that passes a new value into the view model's Model.
 */
using System;
using System.Windows;

namespace Ralvirix.Environment.Mvvm
{
  public static class ViewModelHelper
  {
    public static ViewModelT ViewModel<ViewModelT>(FrameworkElement pOfView)
    where ViewModelT : class
    {
      // Both a null element and a DataContext of another type give null.
      return pOfView?.DataContext as ViewModelT;
    }


    [Obsolete("Current implementation is wrong. Unloaded is raised more often than the constructor.")]
    public static void RegisterLifetimeEvents<ViewModelT>(FrameworkElement pSource)
    where ViewModelT : ViewModelBase
    {
      ViewModelT tVM = pSource?.DataContext as ViewModelT;
      if (tVM == null)
        return;

      RoutedEventHandler tDestroy = (sender, e) => tVM.Destroy();
    }


    public static void OnModelChanged<ModelT>(DependencyObject d, DependencyPropertyChangedEventArgs e)
    where ModelT : class
    {
      var tViewModel = ViewModel<IExposesModel<ModelT>>(d as FrameworkElement);
      if (tViewModel == null)
        return;

      // A new value of another type sets Model to null.
      tViewModel.Model = e.NewValue as ModelT;
    }
  }
}
