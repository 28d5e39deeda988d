/*
 * Contract for a service that keeps a read-only observable list of orders, with registration,
 * removal, an add path that skips registration, and a change event.
 */
using Ralvirix.Models.Orders;

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Ralvirix.Services.Orders
{
    public interface IOrderService
    {
        ReadOnlyObservableCollection<OrderBase> Orders { get; }

        void RegisterOrder( OrderBase p );
        void RemoveOrder( OrderBase p );

        void _AddOrderSkipRegister( OrderBase p );
        
        event Action<NotifyCollectionChangedEventArgs> OrdersChanged;
    }
}
