using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Ralvirix.Environment.Mvvm
{
  /// <summary>
  /// Keeps an exposer collection in step with a model collection: one NewExposerT per model, added
  /// or removed as models change.
  /// </summary>
  [Obsolete("there must be an easier way, check e.g. SortedDictionary. Now also look EnumerableExtensions")]
  public class ModelExposerCollectionsSynchronizer<ModelT, ExposerT, NewExposerT> : IDisposable
  where ModelT   : class
  where ExposerT : class
  where NewExposerT : class, ExposerT, IExposesModel<ModelT>, new()
  {
    public delegate void ExposerRemovedDlgt(ExposerT p);

    public event ExposerRemovedDlgt ExposerRemoved;
    
    protected ObservableCollection<ModelT> _Models;
    protected ICollection<ExposerT>        _Exposers;


    public ModelExposerCollectionsSynchronizer(ObservableCollection<ModelT> pModelCollection,
                                               ICollection<ExposerT> pExposerCollection)
    {
      _Exposers   = pExposerCollection;
      _Models     = pModelCollection;

      _Models.CollectionChanged += OnModelCollectionChanged;
      // Existing exposers are dropped, then every current model is replayed as an Add so both
      // collections start aligned.
      _Exposers.Clear();
      OnModelCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _Models));
    }


    protected void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Removals run before additions, so a Replace swaps the old model's exposer for a new one.
      // A Reset (Clear) names no old items, so there every exposer whose model is gone goes.
      var tOldItems = e.Action == NotifyCollectionChangedAction.Reset
        ? _Exposers.OfType<NewExposerT>().Select(x => x.Model).Where(m => !_Models.Contains(m)).ToList()
        : e.OldItems;
      if (tOldItems != null)
      {
        foreach (object tOldItem in tOldItems)
        {
          var tExposer = ModelToExposer(tOldItem as ModelT);

          // There are no events available to detect what and when happens with the _Exposers.
          // It is removed from the exposer collection, since this._Models with the actual model collection and the modelcollection have been altered.
          // If not done so e.g. the treeview still would show that item, with stale data.
          if (_Exposers.Remove(tExposer))
          {
            this.ExposerRemoved?.Invoke(tExposer);
          }
        }
      }

      if (e.NewItems != null)
      {
        // Appended at the end whatever the model's index, so both collections need not share
        // order.
        foreach (object tNewItem in e.NewItems)
          _Exposers.Add(new NewExposerT() { Model = tNewItem as ModelT });
      }
    }


    protected ExposerT ModelToExposer(ModelT p)
    {
      foreach (var tExposer in _Exposers)
      {
        // Matched by reference; exposers that are not NewExposerT never match.
        if ((tExposer as NewExposerT)?.Model == p)
          return tExposer;
      }
      return default(ExposerT);
    }


    public void Dispose()
    {
      // Only unhooks from the models; exposers already created stay in place.
      _Models.CollectionChanged -= OnModelCollectionChanged;
    }
  }
}
