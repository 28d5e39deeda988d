using Prism.Events;
using Ralvirix.Environment.Events;
using Ralvirix.Models.Editing;
using Ralvirix.Models.Orders;
using System.Linq;

namespace Ralvirix.Services.Editing
{
    /// <summary>
    /// The only writer of OrderEditingInfo's order, process and process list. ActiveOrder is
    /// always set before ActiveProcess, as the handlers of an ActiveProcess change read it.
    /// </summary>
    public class UserFocusService : IUserFocusService
    {
        public OrderEditing OrderEditingInfo { get; } = new OrderEditing();

        public UserFocusService(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<Homesick>().Subscribe(OnHomesick);
            eventAggregator.GetEvent<ObliterateConfidentialData>().Subscribe(OnObliterateConfidentialData);
        }

        /// <summary>
        /// One process per order; the caller has already handed the order to the order service.
        /// </summary>
        public void EditOrder(OrderBase p)
        {
            OrderEditProcess tProcess = OrderToProcess(p);
            if (tProcess == null)
            {
                tProcess = new OrderEditProcess() { Order = p };
                OrderEditingInfo.Processes.Add(tProcess);
            }
            Focus(p, tProcess);
        }

        /// <summary>
        /// An order without a process stays selected with no process active, so the edit region
        /// shows the logo.
        /// </summary>
        public void SelectOrder(OrderBase p)
        {
            Focus(p, OrderToProcess(p));
        }

        public OrderEditProcess OrderToProcess(OrderBase p)
        {
            return OrderEditingInfo.Processes.FirstOrDefault(t => ReferenceEquals(t.Order, p));
        }

        /// <summary>
        /// An active process hands the focus to a neighbour (or to none) before it is removed.
        /// </summary>
        public void StopOrderEditProcess(OrderEditProcess p)
        {
            int tIndex = OrderEditingInfo.Processes.IndexOf(p);
            if (p == null || tIndex < 0)
                return;
            if (p == OrderEditingInfo.ActiveProcess)
            {
                OrderEditProcess tNext = OrderEditingInfo.Processes.ElementAtOrDefault(tIndex + 1) ?? OrderEditingInfo.Processes.ElementAtOrDefault(tIndex - 1);
                Focus(tNext?.Order, tNext);
            }
            OrderEditingInfo.Processes.Remove(p);
        }

        /// <summary>
        /// Leaving a process for none clears it before the order, so ActiveOrder matches
        /// ActiveProcess whenever one is active.
        /// </summary>
        protected void Focus(OrderBase pOrder, OrderEditProcess pProcess)
        {
            if (pProcess == null)
            {
                OrderEditingInfo.ActiveProcess = null;
                OrderEditingInfo.ActiveOrder = pOrder;
                return;
            }
            OrderEditingInfo.ActiveOrder = pOrder;
            OrderEditingInfo.ActiveProcess = pProcess;
        }

        protected void OnHomesick()
        {
            Focus(null, null);
        }

        /// <summary>
        /// Closes the logged-out customer's orders; dropping the focus still writes the active one,
        /// while the working folder is that customer's.
        /// </summary>
        protected void OnObliterateConfidentialData()
        {
            Focus(null, null);
            OrderEditingInfo.Processes.Clear();
        }
    }
}
