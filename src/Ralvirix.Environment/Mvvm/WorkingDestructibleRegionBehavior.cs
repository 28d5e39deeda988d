/*
 * Prism region behavior that destroys views as they leave a region. Once attached, it watches the
 * region's view collection. When views are removed or replaced, it calls Destroy on each outgoing
 * view and its view model that implement IDestructible.
 */
using Prism.Common;
using Prism.Navigation;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Ralvirix.Environment.Mvvm
{
  public class WorkingDestructibleRegionBehavior : RegionBehavior
  {
    public const string BehaviorKey = "WorkingDestructibleRegionBehavior";


    public WorkingDestructibleRegionBehavior()
    {
    }


    protected override void OnAttach()
    {
      Region.Views.CollectionChanged += this.Views_CollectionChanged;
    }


    private void Views_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // with regions, the oldItems is generally the correct set of items to be removing from use
      if (e.Action == NotifyCollectionChangedAction.Replace || e.Action == NotifyCollectionChangedAction.Remove)
      {
        // For a Replace only the outgoing view is destroyed; the incoming one stays untouched.
        foreach (object tOldItem in e.OldItems)
          this.InvokeDestroy(tOldItem);
      }
    }


    protected void InvokeDestroy(object pOn)
    {
      Action<IDestructible> destroyAction = (destructible => destructible.Destroy());
      MvvmHelpers.ViewAndViewModelAction(pOn, destroyAction);
    }
  }
}
