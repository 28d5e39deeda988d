// Stand-in for Prism 8 (not served): region navigation context and the interfaces of navigation-aware views and view models.
using System;

namespace Prism.Regions
{
  public class NavigationContext
  {
    public NavigationContext(string target)
    {
      Target = target;
    }

    /// <summary>The name the target view is registered under (RegisterForNavigation).</summary>
    public string Target { get; }
  }

  public interface INavigationAware
  {
    /// <summary>Whether this existing view may be reused as the target of the navigation.</summary>
    bool IsNavigationTarget(NavigationContext navigationContext);

    void OnNavigatedFrom(NavigationContext navigationContext);

    void OnNavigatedTo(NavigationContext navigationContext);
  }

  public interface IConfirmNavigationRequest : INavigationAware
  {
    /// <summary>Navigation goes on only when the callback is given true.</summary>
    void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
  }
}
