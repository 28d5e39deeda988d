/*
 * Builds the plain-text order document from an order's data.
 */
using Ralvirix.Models.Orders;

namespace Ralvirix.Services.SolsaLix
{
    public interface IOrderToRalvirixStaffService
    {
        string CreateDocumentText(OrderMinimum pFor);
    }
}
