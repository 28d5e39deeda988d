using Ralvirix.Models.Editing;
using Ralvirix.Models.Orders;

namespace Ralvirix.Services.Editing
{
    /// <summary>
    /// Which orders the user has open for editing, and which one has the focus.
    /// </summary>
    public interface IUserFocusService
    {
        /// <summary>
        /// One instance for the service's lifetime.
        /// </summary>
        OrderEditing OrderEditingInfo { get; }

        /// <summary>
        /// Opens the order's process, or makes the order's open process the active one.
        /// </summary>
        void EditOrder(OrderBase p);

        /// <summary>
        /// Focuses the order without opening a process for it.
        /// </summary>
        void SelectOrder(OrderBase p);

        /// <summary>
        /// Null when no process edits the order.
        /// </summary>
        OrderEditProcess OrderToProcess(OrderBase p);

        /// <summary>
        /// Closes the process; an active one loses the focus first, which writes its order. Null
        /// and closed processes are ignored.
        /// </summary>
        void StopOrderEditProcess(OrderEditProcess p);
    }
}
