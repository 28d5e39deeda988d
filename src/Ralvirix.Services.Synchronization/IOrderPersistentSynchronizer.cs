/*
 * Contract for writing one order's data to disk on demand.
 */
using Ralvirix.Models.Orders;

namespace Ralvirix.Services.Synchronization
{
	public interface IOrderPersistentSynchronizer
	{
		/// <summary>
		/// The implementation writes exchange.json to the order's folder, then clears IsDirty;
		/// errors are reported, not thrown.
		/// </summary>
		void TriggerWriteOrderData(OrderBase p);
	}
}
