using Prism.Events;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.Editing;
using Ralvirix.Models.IO;
using Ralvirix.Models.IO.Events;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Models.PrintCreation;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Orders;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.User;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Ralvirix.Services.Synchronization
{
	/// <summary>
	/// Synchronize order data between loaded orders and current working folder.
	/// All files outside the working folder are copied into the appropriate order directory.
	/// </summary>
	public class OrderPersistentSynchronizer : IOrderPersistentSynchronizer
	{
		protected IUserService _UserService;
		protected ISerializationService _SerializationService;
		protected IUserFocusService _UserFocusService;
		protected IOrderService _OrderService;
		protected IScanSerializationService _ScanSerializationService;

		protected const string ORDER_EXCHANGE_FILE_NAME = "exchange.json"; // the filename where orders are serialized
		#region Constructor
		public OrderPersistentSynchronizer(
			IOrderService orderService,
			IUserFocusService userFocusService,
			IUserService userService,
			ISerializationService serializationService,
			IEventAggregator eventAggregator,
			IScanSerializationService scanSerializationService)
		{
			_UserService = userService;
			_SerializationService = serializationService;
			_OrderService = orderService;
			_UserFocusService = userFocusService;
			_ScanSerializationService = scanSerializationService;

			eventAggregator.GetEvent<CreateSnapshotEvent>().Subscribe(OnCreateSnapshot);
			eventAggregator.GetEvent<RestoreFromSnapshotEvent>().Subscribe(OnRestoreFromSnapshot);
			orderService.OrdersChanged += OnOrdersChanged;
			userFocusService.OrderEditingInfo.ActiveProcessWillChange += OnBeforeActiveProcessChanged;
		}
		#endregion
		#region Private Functions

		protected void OnFileRemoved(OrderBase pOnOrder, Models.IO.File pFile)
		{
			try
			{
				// A missing file is reported through the error handler instead of being ignored.
				ExceptionErrorHandling.Require(System.IO.File.Exists(pFile.Path), "File exists");
				System.IO.File.Delete(pFile.Path);
			}
			catch (Exception e)
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}

		protected void OnFileAdded(OrderBase pOnOrder, Models.IO.File pFile)
		{
			try
			{
				// Added files are collected only into an existing order folder; otherwise the
				// error is reported and nothing is copied.
				ExceptionErrorHandling.Require(Directory.Exists(OrderFolderPath(pOnOrder)), "Order folder exists");
				CollectFile(pFile, OrderFolderPath(pOnOrder));
			}
			catch (Exception e) 
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}

		protected void CollectFile(Models.IO.File pFile, string pDestinationFolderPath)
		{
			// find an unoccupied file path
			var filePath = System.IO.Path.Combine(pDestinationFolderPath, pFile.FileName);
			var prefix = "";
			while (System.IO.File.Exists(filePath)) // do not overwrite existing files
			{
				// Each retry adds one more leading underscore, so a clash on "scan.stl" tries
				// "_scan.stl", then "__scan.stl", until a free name is found; the stored path then
				// becomes relative to the current directory.
				prefix += "_";
				filePath = System.IO.Path.Combine(pDestinationFolderPath, prefix + pFile.FileName);
			}
			// do it!
			pFile.Path = System.IO.Path.GetRelativePath(".", pFile.Copy(filePath, true).Path);
		}

		private void OnRestoreFromSnapshot(SnapshotBundle obj)
		{
			try
			{
				// list all directories in the current working directory first, as the loop renames them
				foreach (string dir in Directory.GetDirectories(_UserService.WorkingPath))
				{
					// if one contains the order file
					if (System.IO.File.Exists(System.IO.Path.Combine(dir, ORDER_EXCHANGE_FILE_NAME)))
					{
						try
						{
							// deserialize
							var order = _SerializationService.FileToObject<OrderBase>(dir, ORDER_EXCHANGE_FILE_NAME);
							ExceptionErrorHandling.Require(order, "Order successfully deserialized");
							// set the directory name to the order id
							if (System.IO.Path.GetFileName(dir) != order.FixedUniqueId)
							{
								// Only folders whose name differs from the order id are moved; the
								// move fails if a folder with that id already exists, and that
								// order is then skipped by the inner catch while the rest
								// continue.
								Directory.Move(dir, OrderFolderPath(order));
							}
							// track the order once its folder is in place, as tracking it creates that folder
							_OrderService._AddOrderSkipRegister(order); // no need for further synchronization with a disk
							// reassign the file paths
							ReassignFilePaths(order as OrderMinimum);
						}
						catch (Exception e)
						{
							ExceptionErrorHandling.DealMessageError(e);
						}
					}
				}
			}
			catch (Exception e)
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}

		protected void ReassignFilePaths(OrderMinimum p)
		{
			if (p == null)
				return;
			foreach (var f in p.Files)
				f.Path = System.IO.Path.Combine(OrderFolderPath(p), f.FileName);
		}

		private void OnBeforeActiveProcessChanged(OrderEditProcess oldValue, OrderEditProcess newValue)
		{
			// We are not interested in the actual transition, just the order formerly being edited.
			if (oldValue == null) return;
			if (oldValue.Order == null) return;
			TriggerWriteOrderData(oldValue.Order);
		}

		private void OnCreateSnapshot(SnapshotBundle obj)
		{
			// persist the active order
			TriggerWriteOrderData(_UserFocusService.OrderEditingInfo.ActiveOrder);
			// persist all other modified orders
			foreach (OrderBase order in _OrderService.Orders.Where(pOrder => pOrder.IsDirty))
				TriggerWriteOrderData(order);
		}

		public void TriggerWriteOrderData(OrderBase pFor)
		{
			try
			{
				ExceptionErrorHandling.Require(pFor, "pFor");
				// persist exchange.json
				_SerializationService.ObjectToFile(pFor, OrderFolderPath(pFor), ORDER_EXCHANGE_FILE_NAME);
				// persist print preparation data
				var cfg = pFor as OrderConfigurable;
				if (cfg != null)
				{
					Models.IO.File[] files = cfg.FileJawBone;
					// Both jaw bones are checked; a bone with no physical jaw is skipped, but one
					// that has a jaw needs a matching entry in FileJawBone.
					for (int i = 0; i < 2; i++)
					{
						JawObject jaw = cfg.EditJaw.Bones[i].Physical;
						if (jaw != null)
						{

							Models.IO.File f = files[i];
							ExceptionErrorHandling.Require(f != null, "Order file for PrintCreation input is valid");
							var fi = OrderConfigurable.ProcessedFile(f);
							_ScanSerializationService.Export(jaw.Geometry, fi);
						}
					}
				}
				// set not dirty
				pFor.IsDirty = false;
			}
			catch (Exception e) 
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}

		private void OnOrdersChanged(NotifyCollectionChangedEventArgs obj)
		{
			// not logged in -> return 
			if (!_UserService.AuthenticationInfo.IsAuthenticated)
				return;
			// for each old order: remove folder with all content, stop listening
			// for each new order: create folder, listen
			ObservableCollectionExtensions.ForEachOldAndNew<OrderBase>(obj, pOld =>
			{
				// Unsubscribe before deleting the folder so late file events do not act on a
				// removed order.
				if (pOld is OrderMinimum)
					(pOld as OrderMinimum).FilesChanged -= OnOrderFilesChanged;
				RemoveDirectoryFor(pOld);
			}, pNew =>
			{
				// The folder is created before subscribing, because OnFileAdded requires it to
				// exist.
				CreateDirectoryFor(pNew);
				if (pNew is OrderMinimum)
					(pNew as OrderMinimum).FilesChanged += OnOrderFilesChanged;
			});
		}

		protected void OnOrderFilesChanged(OrderMinimum pSender, NotifyCollectionChangedEventArgs pArgs)
		{
			// not logged in -> return 
			if (!_UserService.AuthenticationInfo.IsAuthenticated)
				return;
			// for each older: remove file (if exists)
			// for each new: copy file (!)
			ObservableCollectionExtensions.ForEachOldAndNew<Models.IO.File>(pArgs, pOld => { 
				OnFileRemoved(pSender, pOld);  }, /* move into working directory */ pNew => { OnFileAdded(pSender, pNew); });
		}
		protected void RemoveDirectoryFor(OrderBase pOrder)
		{
			try
			{
				// Recursive delete removes the order folder with all its copied files and saved
				// data.
				Directory.Delete(OrderFolderPath(pOrder), true);
			}
			catch (Exception e)
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}
		protected void CreateDirectoryFor(OrderBase pOrder)
		{
			try
			{
				if (!Directory.Exists(OrderFolderPath(pOrder)))
					Directory.CreateDirectory(OrderFolderPath(pOrder));
			}
			catch (Exception e)
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}
		protected string OrderFolderPath(OrderBase p)
		{
			// Each order folder is named by its FixedUniqueId under the user's working path.
			return System.IO.Path.Combine(_UserService.WorkingPath, p.FixedUniqueId);
		}
		#endregion
	}
}
