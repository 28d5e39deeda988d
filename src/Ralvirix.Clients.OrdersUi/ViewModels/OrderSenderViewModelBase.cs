/*
 * Extends the order editor base with a send command for any order type derived from OrderMinimum.
 * Sending runs validation on the configured order, stops if it reports an error text, and
 * otherwise opens the order send dialog by view name with the order as a parameter. The dialog
 * then does the upload. The send command is enabled only while a configured order exists, and is
 * re-evaluated whenever the configured order changes.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.SolsaLix;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
    public class OrderSenderViewModelBase<RequiredOrderType> : OrderEditorViewModelBase<RequiredOrderType> where RequiredOrderType : OrderMinimum
    {
		//-------------------------------------------------------------------------------------------------------------
		public OrderSenderViewModelBase(IRegionManager regionManager, IUserFocusService userFocusService, IDialogService dialogService, ICatalogueService catalogueService, IOutboxService outboxService, IEventAggregator eventAggregator) : base(regionManager, userFocusService, catalogueService, eventAggregator)
        {
			_DialogService = dialogService;
			_OutboxService = outboxService;
		}

		//-------------------------------------------------------------------------------------------------------------
		public DelegateCommand CmdSend { get => _CmdSend ?? (_CmdSend = new DelegateCommand(ExecCmdSend, CanExecCmdSend)); }

		//-------------------------------------------------------------------------------------------------------------
		protected virtual void ExecCmdSend()
        {
            // Validate
            ConfiguredOrder.StartValidation();
            // Check whether model is invalid and abort if so
            if (!string.IsNullOrEmpty(ConfiguredOrder.Error))
            {
                return;
            }
            // Do the dialogue that lets him post the content
            DialogParameters parameters = new DialogParameters();
            parameters.Add(OrderSendDialogueViewModel.PARAMETER_ORDER_TO_SEND, ConfiguredOrder);
            // The result callback ignores the outcome. The dialog itself records success by
            // setting IsSent on the order.
            _DialogService.ShowDialog("OrderSendDialogueView", parameters, result => { });
            // Re-queries CanExecCmdSend after the dialog returns, so the button reflects the
            // current configured order.
            CmdSend.RaiseCanExecuteChanged();
        }
        protected virtual bool CanExecCmdSend()
        {
            // With no order configured, the send button is disabled, so ExecCmdSend never runs on
            // a null order through the command.
            if (ConfiguredOrder == null)
                return false;
            return true;
        }

		//-------------------------------------------------------------------------------------------------------------
		protected override void OnConfiguredOrderChanged()
        {
            // The base handling runs first, then the send command re-evaluates against the new
            // configured order.
            base.OnConfiguredOrderChanged();
            CmdSend.RaiseCanExecuteChanged();
        }
        
		//-------------------------------------------------------------------------------------------------------------
        private DelegateCommand _CmdSend;
        protected IDialogService _DialogService;
        protected IOutboxService _OutboxService;
    }
}
