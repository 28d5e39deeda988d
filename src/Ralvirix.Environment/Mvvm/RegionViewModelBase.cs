/*
 * Base for Prism region view models. It keeps the region manager and by default accepts all
 * navigation: the instance is reused as the target and every navigation away is confirmed.
 */
using Prism.Navigation;
using Prism.Regions;
using System;
using System.Windows;

namespace Ralvirix.Environment.Mvvm
{
  public class RegionViewModelBase : ViewModelBase, INavigationAware, IConfirmNavigationRequest
  {
    public RegionViewModelBase(IRegionManager regionManager)
    {
      RegionManager = regionManager;
    }

    protected IRegionManager RegionManager { get; private set; }
    
    public virtual void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
    {
      // Passing true lets navigation proceed; an override can pass false to keep this view active.
      continuationCallback(true);
    }

    public virtual bool IsNavigationTarget(NavigationContext navigationContext)
    {
      return true;
    }

    public virtual void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }

    public virtual void OnNavigatedTo(NavigationContext navigationContext)
    {
    }
  }
}
