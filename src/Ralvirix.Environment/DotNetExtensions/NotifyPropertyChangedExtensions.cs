using System.ComponentModel;

namespace Ralvirix.Environment.DotNetExtensions
{
    public static class NotifyPropertyChangedExtensions
    {
        /// <summary>
        /// Moves pHandler from the old item, which may be null, to the new one, which may be null.
        /// </summary>
        public static void SubscribeItemPropertyChanged<T>(this T pOldItem, T pNewItem, PropertyChangedEventHandler pHandler)
        where T : class, INotifyPropertyChanged
        {
            if (pOldItem != null)
                pOldItem.PropertyChanged -= pHandler;
            if (pNewItem != null)
                pNewItem.PropertyChanged += pHandler;
        }
    }
}
