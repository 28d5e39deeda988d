/*
 * Analyses a configurable order into a report of scans, job counts and prints.
 */
using Ralvirix.Models.Orders;
using Ralvirix.Services.SolsaLix.Models;

namespace Ralvirix.Services.SolsaLix
{
    public interface IOrderAnalysisService
    {
        OrderReport AnalyseOrder(OrderConfigurable p);
    }
}
