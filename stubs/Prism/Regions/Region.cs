// Stand-in for Prism 8 (not served): a region (the views shown by a host control) and its behaviors.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Regions
{
  public interface IRegion
  {
    IViewsCollection Views { get; }

    IRegionBehaviorCollection Behaviors { get; }
  }

  public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
  {
  }

  public interface IRegionBehavior
  {
    IRegion Region { get; set; }

    void Attach();
  }

  public interface IRegionBehaviorCollection
  {
    /// <summary>Sets the behavior's Region and attaches it.</summary>
    void Add(string key, IRegionBehavior regionBehavior);
  }

  public abstract class RegionBehavior : IRegionBehavior
  {
    private IRegion _Region;
    private bool _Attached;

    public IRegion Region
    {
      get => _Region;
      set
      {
        if (_Attached)
          throw new InvalidOperationException("The region of an attached behavior cannot change.");
        _Region = value;
      }
    }

    public void Attach()
    {
      if (_Region == null)
        throw new InvalidOperationException("A region behavior needs its Region before it is attached.");
      _Attached = true;
      OnAttach();
    }

    protected abstract void OnAttach();
  }

  internal sealed class Region : IRegion
  {
    private readonly ViewsCollection _Views = new ViewsCollection();
    private readonly RegionBehaviorCollection _Behaviors;
    private readonly bool _SingleView;

    /// <summary>A ContentControl shows the last view, an ItemsControl shows all of them.</summary>
    public Region(string name, DependencyObject host)
    {
      Name = name;
      _Behaviors = new RegionBehaviorCollection(this);
      if (host is ContentControl content)
      {
        _SingleView = true;
        // Subscribed first, so a removed view has left the host before behaviors see the change.
        _Views.CollectionChanged += (sender, e) => content.Content = _Views.LastOrDefault();
      }
      else if (host is ItemsControl items)
        items.ItemsSource = _Views;
      else
        throw new InvalidOperationException($"The region '{name}' needs a ContentControl or an ItemsControl as host, not {host.GetType()}.");
    }

    public string Name { get; }

    public IViewsCollection Views => _Views;

    public IRegionBehaviorCollection Behaviors => _Behaviors;

    public void Add(object view)
    {
      // A view that is already in the region is silently ignored here; Prism's Region.Add throws
      // InvalidOperationException for it.
      if (_Views.Contains(view))
        return;
      // With a ContentControl host, earlier views are removed from Views here, whereas Prism keeps
      // them in the region and only deactivates them.
      while (_SingleView && _Views.Count > 0)
        _Views.RemoveAt(0);
      _Views.Add(view);
    }

    private sealed class ViewsCollection : ObservableCollection<object>, IViewsCollection
    {
    }

    private sealed class RegionBehaviorCollection : IRegionBehaviorCollection
    {
      private readonly IRegion _Region;
      private readonly Dictionary<string, IRegionBehavior> _Behaviors = new Dictionary<string, IRegionBehavior>();

      public RegionBehaviorCollection(IRegion region)
      {
        _Region = region;
      }

      public void Add(string key, IRegionBehavior regionBehavior)
      {
        _Behaviors.Add(key, regionBehavior);
        regionBehavior.Region = _Region;
        regionBehavior.Attach();
      }
    }
  }
}
