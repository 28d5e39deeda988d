/*
 * Sends an order: it stamps the send time and writes the order data and a Details.txt document
 * into a per-order folder under the user's working path. It then hands that folder to IFtpService
 * for a zipped upload. SentTime is set before the document is built, so {SentTime} shows this
 * send. Details.txt is written before UploadFolder zips the folder.
 */
using FTPUploader;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.Synchronization;
using Ralvirix.Services.User;
using System;
using System.IO;

namespace Ralvirix.Services.SolsaLix
{
    public class OutboxService : IOutboxService
    {
        protected IOrderToRalvirixStaffService _OrderToRalvirixStaffService;
        protected ISerializationService _SerializationService;
        protected IFtpService _FtpService;
        protected IUserService _UserService;
        protected IOrderPersistentSynchronizer _OrderPersistentSynchronizer;
        public OutboxService(IOrderToRalvirixStaffService orderToRalvirixStaffService, ISerializationService serializationService, IFtpService ftpService, IUserService userService, IOrderPersistentSynchronizer orderPersistentSynchronizer)
        {
            _OrderPersistentSynchronizer = orderPersistentSynchronizer;
            _UserService = userService;
            _OrderToRalvirixStaffService   = orderToRalvirixStaffService;
            _SerializationService       = serializationService;
            _FtpService                 = ftpService;
        }
  
        public Job SendOrder(OrderMinimum p)
        {
            p.SentTime = DateTime.Now;
            // The local folder is named by FixedUniqueId, while the uploaded archive is named by
            // ExchangeId.
            string tFolderPath = Path.Combine(_UserService.WorkingPath, p.FixedUniqueId);
            AssembleOrder(tFolderPath, p);

            return _FtpService.UploadFolder(tFolderPath, p.ExchangeId);
        }

        protected void AssembleOrder(string pFolderPath, OrderMinimum p)
        {
            _OrderPersistentSynchronizer.TriggerWriteOrderData(p);

            string tDocumentText = _OrderToRalvirixStaffService.CreateDocumentText(p);
            _SerializationService.StringToFile(pFolderPath, "Details.txt", tDocumentText);
        }
    }
}
