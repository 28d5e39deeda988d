// Stand-in for Prism 8 (not served): the region manager (regions declared in XAML, view placement and navigation).
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Prism.Regions
{
  public interface IRegionManager
  {
    IRegionCollection Regions { get; }

    /// <summary>Shows the view registered for navigation under source; nothing happens if the region does not exist.</summary>
    void RequestNavigate(string regionName, string source);

    /// <summary>Adds a view of that type to the region, now or as soon as the region exists.</summary>
    IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
  }

  public interface IRegionCollection
  {
    /// <summary>Throws KeyNotFoundException for a region that does not exist.</summary>
    IRegion this[string regionName] { get; }
  }

  public class RegionManager : IRegionManager
  {
    /// <summary>Makes the host control (ContentControl or ItemsControl) a region of the application's region manager.</summary>
    public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
      "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

    private readonly IContainerProvider _Container;
    private readonly RegionCollection _Regions = new RegionCollection();
    private readonly List<KeyValuePair<string, Type>> _PendingViews = new List<KeyValuePair<string, Type>>();

    public RegionManager(IContainerProvider container)
    {
      _Container = container;
    }

    public IRegionCollection Regions => _Regions;

    public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

    public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

    private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (e.NewValue is string name && ContainerLocator.Container?.Resolve(typeof(IRegionManager)) is RegionManager manager)
        manager.AddRegion(new Region(name, d));
    }

    private void AddRegion(Region region)
    {
      if (_Regions.Map.ContainsKey(region.Name))
        throw new InvalidOperationException($"A region named '{region.Name}' exists already.");
      _Regions.Map.Add(region.Name, region);
      foreach (KeyValuePair<string, Type> pending in _PendingViews.Where(p => p.Key == region.Name).ToList())
      {
        _PendingViews.Remove(pending);
        region.Add(CreateView(_Container.Resolve(pending.Value)));
      }
    }

    public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
    {
      if (_Regions.Map.TryGetValue(regionName, out Region region))
        region.Add(CreateView(_Container.Resolve(viewType)));
      else
        _PendingViews.Add(new KeyValuePair<string, Type>(regionName, viewType));
      return this;
    }

    public void RequestNavigate(string regionName, string source)
    {
      if (!_Regions.Map.TryGetValue(regionName, out Region region))
        return;
      var context = new NavigationContext(source);
      List<object> current = region.Views.ToList();
      Confirm(current.SelectMany(Parts<IConfirmNavigationRequest>).ToList(), 0, context, () => Navigate(region, context, current));
    }

    // Asks each current view (and view model) in turn; the next one is asked only after a true.
    private static void Confirm(List<IConfirmNavigationRequest> confirmers, int index, NavigationContext context, Action proceed)
    {
      if (index == confirmers.Count)
        proceed();
      else
        confirmers[index].ConfirmNavigationRequest(context, confirmed =>
        {
          if (confirmed)
            Confirm(confirmers, index + 1, context, proceed);
        });
    }

    private void Navigate(Region region, NavigationContext context, List<object> current)
    {
      // An existing view of the target type is reused unless it (or its view model) declines.
      object view = region.Views.FirstOrDefault(v => v.GetType().Name == context.Target
                                                     && Parts<INavigationAware>(v).All(a => a.IsNavigationTarget(context)))
                    ?? CreateView(_Container.Resolve(typeof(object), context.Target));
      foreach (INavigationAware aware in current.SelectMany(Parts<INavigationAware>))
        aware.OnNavigatedFrom(context);
      region.Add(view);
      foreach (INavigationAware aware in Parts<INavigationAware>(view))
        aware.OnNavigatedTo(context);
    }

    // A view whose XAML did not auto-wire gets its view model here (when one exists by convention).
    private static object CreateView(object view)
    {
      if (view is FrameworkElement element && element.ReadLocalValue(FrameworkElement.DataContextProperty) == DependencyProperty.UnsetValue)
        ViewModelLocator.AutoWire(element);
      return view;
    }

    private static List<T> Parts<T>(object view) where T : class
    {
      var parts = new List<T>();
      MvvmHelpers.ViewAndViewModelAction<T>(view, parts.Add);
      return parts;
    }

    private sealed class RegionCollection : IRegionCollection
    {
      public readonly Dictionary<string, Region> Map = new Dictionary<string, Region>();

      public IRegion this[string regionName] => Map.TryGetValue(regionName, out Region region)
        ? region
        : throw new KeyNotFoundException($"The region '{regionName}' does not exist.");
    }
  }
}
