// Stand-in for Prism 8 (not served): ViewModelLocator, wiring a view to its view model by convention.
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Prism.Mvvm
{
  public static class ViewModelLocator
  {
    public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
      "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, OnAutoWireViewModelChanged));

    // View type -> view model type given explicitly (RegisterDialog); these win over the convention.
    private static readonly Dictionary<Type, Type> _Registered = new Dictionary<Type, Type>();

    public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

    public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

    private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if ((bool)e.NewValue && d is FrameworkElement view)
        AutoWire(view);
    }

    internal static void Register(Type viewType, Type viewModelType) => _Registered[viewType] = viewModelType;

    /// <summary>X.Views.FooView -> X.ViewModels.FooViewModel, X.Views.Foo -> X.ViewModels.FooViewModel (same assembly); null if absent.</summary>
    internal static Type ViewModelTypeFor(Type viewType)
    {
      if (_Registered.TryGetValue(viewType, out Type registered))
        return registered;
      string name = viewType.FullName.Replace(".Views.", ".ViewModels.");
      return viewType.Assembly.GetType(name + (name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel"));
    }

    /// <summary>Sets the view model resolved from the application's container as DataContext, at once.</summary>
    internal static void AutoWire(FrameworkElement view)
    {
      Type viewModelType = ViewModelTypeFor(view.GetType());
      if (viewModelType != null && ContainerLocator.Container != null)
        view.DataContext = ContainerLocator.Container.Resolve(viewModelType);
    }
  }
}
