using Prism.Mvvm;
using System;
using System.Windows;
using Prism.Navigation;

namespace Ralvirix.Environment.Mvvm
{
  /// <summary>
  /// IDestructible lets WorkingDestructibleRegionBehavior call Destroy when the view leaves its
  /// region.
  /// </summary>
  public abstract class ViewModelBase : BindableBase, IDestructible
  {
    protected ViewModelBase() { }

    /// <summary>
    /// Clean resources, eg. unhook events.
    /// </summary>
    public virtual void Destroy() { }
  }
}
