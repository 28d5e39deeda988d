/*
 * Watches a property of any object through a one-way WPF binding onto its own Value dependency
 * property. It raises ValueChanged with the old and new values each time the bound value changes.
 * The binding carries updates from the source, and the property-changed callback turns them into
 * the event.
 */
using Ralvirix.Environment.DotNetExtensions;
using System;
using System.Windows;
using System.Windows.Data;

namespace Ralvirix.Environment.WpfExtensions
{
  public class BindingPropertyObserver<PropertyT> : DependencyObject
  {
    public static readonly DependencyProperty ValueProperty
    = DependencyProperty.Register("Value",
                                  typeof(PropertyT),
                                  typeof(BindingPropertyObserver<PropertyT>),
                                  new PropertyMetadata(default(PropertyT), OnValueChanged));

    public event ValueChangedDlgt ValueChanged;

    public BindingPropertyObserver(object pSource, string pPathToTheProperty)
    {
      Binding tBinding = new Binding(pPathToTheProperty);
      tBinding.Source = pSource;
      tBinding.Mode   = BindingMode.OneWay;
      tBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      BindingOperations.SetBinding(this, BindingPropertyObserver<PropertyT>.ValueProperty, tBinding);
    }

    public PropertyT Value
    {
      get { return (PropertyT)GetValue(BindingPropertyObserver<PropertyT>.ValueProperty); }
      // Setting Value directly also raises ValueChanged, and a local value replaces the one-way
      // binding.
      set { SetValue(BindingPropertyObserver<PropertyT>.ValueProperty, value); }
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The static callback is shared by all instances, so the sender is cast back to find whose
      // event to raise.
      if (d is BindingPropertyObserver<PropertyT> tThis)
        tThis.ValueChanged?.Invoke((PropertyT)e.OldValue, (PropertyT)e.NewValue);
    }

    public delegate void ValueChangedDlgt(PropertyT oldValue, PropertyT newValue);
  }
}
