/*
 * Backs the order list view. It exposes the order service's read-only order collection through a
 * CollectionViewSource, filtered by a free-text query, and offers commands to add, select, edit
 * and delete orders. Adding registers a new order with the order service and then opens it for
 * editing through the user focus service. Selecting and editing also go to the focus service, and
 * deleting first asks for confirmation through a pushy interaction. Errors from these service
 * calls are caught and handed to the shared message error handler instead of escaping the command.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models.Editing;
using Ralvirix.Models.IO;
using Ralvirix.Models.Orders;
using Ralvirix.Modules.PushyInteractions.Models;
using Ralvirix.Modules.PushyInteractions.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Orders;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
    public class OrderListViewModel : RegionViewModelBase
    {
		//-------------------------------------------------------------------------------------------------------------
		public OrderListViewModel(IRegionManager regionManager, IOrderService orderService, IUserFocusService userFocusService, IEventAggregator eventAggregator, IPushyInteractionsService pushyInteractionsService) : base(regionManager)
        {
			// Models
			Orders = orderService.Orders;
			EditingInfo = userFocusService.OrderEditingInfo;

			// Services
			_UserFocusService = userFocusService;
			_OrderService = orderService;
			_PushyInteractionsService = pushyInteractionsService;

			// View support
			OrdersFiltered.Source = Orders;
			// The filter handler runs for each order whenever the view refreshes, which the
			// OrderFilterQuery setter triggers after every change.
			OrdersFiltered.Filter += FilterByVisibleText;
		}

		//-------------------------------------------------------------------------------------------------------------
		public DelegateCommand CmdAddOrderConfigurator { get => _CmdAddOrderConfigurator ?? (_CmdAddOrderConfigurator = new DelegateCommand(ExecCmdAddOrderConfigurator)); }
        /// <summary>
        /// Each command property builds its DelegateCommand on first read and caches it in a
        /// private backing field like this one, so every binding gets the same instance.
        /// </summary>
        private DelegateCommand _CmdAddOrderConfigurator = null;
        public DelegateCommand CmdAddOrderMinimum { get => _CmdAddOrderMinimum ?? (_CmdAddOrderMinimum = new DelegateCommand(ExecCmdAddOrderMinimum)); }
        private DelegateCommand _CmdAddOrderMinimum = null;
        public DelegateCommand<OrderBase> CmdEditOrder { get => _CmdEditOrder ?? (_CmdEditOrder = new DelegateCommand<OrderBase>(ExecCmdEditOrder)); }
        private DelegateCommand<OrderBase> _CmdEditOrder = null;
        public DelegateCommand<OrderBase> CmdSelectOrder { get => _CmdSelectOrder ?? (_CmdSelectOrder = new DelegateCommand<OrderBase>(ExecCmdSelectOrder)); }
        private DelegateCommand<OrderBase> _CmdSelectOrder = null;
        public DelegateCommand<OrderBase> CmdDeleteOrder { get => _CmdDeleteOrder ?? (_CmdDeleteOrder = new DelegateCommand<OrderBase>(ExecCmdDeleteOrder)); }
        private DelegateCommand<OrderBase> _CmdDeleteOrder = null;
        public DelegateCommand CmdClearOrderFilterQuery { get => _CmdClearOrderFilterQuery ?? (_CmdClearOrderFilterQuery = new DelegateCommand(ExecCmdClearOrderFilterQuery)); }
        private DelegateCommand _CmdClearOrderFilterQuery = null;

		//-------------------------------------------------------------------------------------------------------------
		public OrderEditing EditingInfo { get; }
        public ReadOnlyObservableCollection<OrderBase> Orders { get; }
		/// <summary>
		/// The view of this source, not Orders itself, is what the list shows, so only orders
		/// accepted by FilterByVisibleText appear.
		/// </summary>
		public CollectionViewSource OrdersFiltered { get; } = new CollectionViewSource();
		public string OrderFilterQuery
		{
			get
			{
				return _OrderFilterQuery;
			}
			set
			{
				if (SetProperty(ref _OrderFilterQuery, value, nameof(OrderFilterQuery)))
				{
					// The query is lowercased here and each order's text is lowercased in the
					// filter, making the match case-insensitive. For example, a query of "Mü"
					// matches surname "Müller", since both become "mü". The new value must not be
					// null, because it is lowercased here.
					_OrderFilterQueryInternal = _OrderFilterQuery.ToLower();
					// Refresh reruns FilterByVisibleText over every order, so the list updates as
					// soon as the query changes.
					OrdersFiltered.View.Refresh();            
                }
            }
		}
		/// <summary>
		/// Both fields start empty, so the filter accepts every order until a query is typed.
		/// </summary>
		private string _OrderFilterQuery = "";
		private string _OrderFilterQueryInternal = "";

		//-------------------------------------------------------------------------------------------------------------
		private void ExecCmdClearOrderFilterQuery() => OrderFilterQuery = "";
		protected void ExecCmdEditOrder(OrderBase pOrder) => EditOrder(pOrder);
		private void ExecCmdSelectOrder(OrderBase obj) => SelectOrder(obj);
        private void ExecCmdDeleteOrder(OrderBase pOrder)
        {
            // Chosen is read right after StartInteraction returns. Any answer other than the
            // delete label, including no choice at all, leaves the order in place.
            Choose pushyConfirm = new Choose();
            pushyConfirm.Headline = "Löschen bestätigen";
            pushyConfirm.Description = "Der Auftrag kann danach nicht wiederhergestellt werden.";
            string btnLabelYes = "Löschen";
            pushyConfirm.Choices = new string[] { btnLabelYes, "Abbrechen" };
            _PushyInteractionsService.StartInteraction(pushyConfirm);
            if (pushyConfirm.Chosen != btnLabelYes)
                return;
            DeleteOrder(pOrder);
        }
        private void ExecCmdAddOrderConfigurator()
        {
            OrderConfigurable newOrder = new OrderConfigurable();
            AddOrderPost(newOrder);
        }
        private void ExecCmdAddOrderMinimum()
        {
            OrderMinimum newOrder = new OrderMinimum();
            AddOrderPost(newOrder);
        }
        /// <summary>
        /// The order is registered first, so it is already in the service's collection when editing
        /// starts.
        /// </summary>
        protected void AddOrderPost(OrderBase p)
        {
            _OrderService.RegisterOrder(p);
            EditOrder(p);
        }
        protected virtual void EditOrder(OrderBase p)
        {
            try
            {
                // A null order makes Require throw. The catch below reports it instead of letting
                // the command fail.
                ExceptionErrorHandling.Require(p, nameof(p));
                _UserFocusService.EditOrder(p);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
        }
		private void SelectOrder(OrderBase value)
		{
			try
			{
				ExceptionErrorHandling.Require(value, nameof(value));
				_UserFocusService.SelectOrder(value);
			}
			catch (Exception e)
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}

		//-------------------------------------------------------------------------------------------------------------
		private void DeleteOrder(OrderBase value)
		{
			try
			{
				ExceptionErrorHandling.Require(value, nameof(value));
				// The focus service's edit process for this order is stopped before the order is
				// removed from the order service.
				_UserFocusService.StopOrderEditProcess(_UserFocusService.OrderToProcess(value));
				_OrderService.RemoveOrder(value);
			}
			catch (Exception e)
			{
				ExceptionErrorHandling.DealMessageError(e);
			}
		}

		//-------------------------------------------------------------------------------------------------------------
		private void FilterByVisibleText(object sender, FilterEventArgs e)
		{
			// Acceptance starts false and each matching field ORs it to true. With a non-empty
			// query, only OrderMinimum items and their subclasses can pass, so other OrderBase
			// types are hidden. For example, query "12" accepts an order with ExchangeId "A-120".
			e.Accepted = false;
			// If there's no filter text, let this item be shown
			if (string.IsNullOrEmpty(OrderFilterQuery))
			{
				e.Accepted = true;
				return;
			}
			// Only OrderMinimum here
			OrderMinimum orderMinimum = (e.Item as OrderMinimum);
			if (orderMinimum != null)
			{
				e.Accepted |= orderMinimum.ExchangeId.ToLower().Contains(_OrderFilterQueryInternal);
				// Configurable orders are also searched by the patient's surname and forename, so
				// "mül" matches an order for patient Müller even when its ExchangeId does not
				// contain it.
				if (orderMinimum is OrderConfigurable)
				{
					OrderConfigurable thisCfg = (e.Item as OrderConfigurable);
					e.Accepted |= thisCfg.ForPatient.Surname.ToLower().Contains(_OrderFilterQueryInternal);
					e.Accepted |= thisCfg.ForPatient.Forename.ToLower().Contains(_OrderFilterQueryInternal);
				}
			}
		}

		//-------------------------------------------------------------------------------------------------------------
		protected IUserFocusService _UserFocusService = null;
		protected IOrderService _OrderService = null;
		protected IPushyInteractionsService _PushyInteractionsService = null;
    }
}
