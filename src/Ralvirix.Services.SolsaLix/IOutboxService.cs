/*
 * Sends an order and returns the upload job that carries it.
 */
using FTPUploader;
using Ralvirix.Models.Orders;

namespace Ralvirix.Services.SolsaLix
{
    public interface IOutboxService
    {
        Job SendOrder(OrderMinimum p);
    }
}
