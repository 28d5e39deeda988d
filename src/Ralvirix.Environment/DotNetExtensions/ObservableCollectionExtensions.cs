using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Ralvirix.Environment.DotNetExtensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Runs pForOld on every removed item, then pForNew on every added item; a missing list
        /// (e.g. on Reset) is skipped.
        /// </summary>
        public static void ForEachOldAndNew<T>(this NotifyCollectionChangedEventArgs pArgs, Action<T> pForOld, Action<T> pForNew)
        {
            if (pArgs.OldItems != null)
                foreach (T tItem in pArgs.OldItems)
                    pForOld(tItem);
            if (pArgs.NewItems != null)
                foreach (T tItem in pArgs.NewItems)
                    pForNew(tItem);
        }

        /// <summary>
        /// Adds one item at a time, so every item raises its own Add notification.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> pCollection, IEnumerable<T> pItems)
        {
            foreach (T tItem in pItems)
                pCollection.Add(tItem);
        }

        /// <summary>
        /// Removes from the end, so every item raises a Remove notification that carries it,
        /// unlike Clear, whose Reset carries no items.
        /// </summary>
        public static void ClearNotifying<T>(this ObservableCollection<T> pCollection)
        {
            for (int tI = pCollection.Count - 1; tI >= 0; tI--)
                pCollection.RemoveAt(tI);
        }
    }
}
