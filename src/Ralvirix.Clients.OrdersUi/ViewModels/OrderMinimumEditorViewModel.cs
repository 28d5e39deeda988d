/*
 * Closes the generic sender and editor base over OrderMinimum, giving the minimum-order editor a
 * concrete view model type. It adds no behaviour of its own and passes every service straight to
 * the base constructor.
 */
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.SolsaLix;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
    public class OrderMinimumEditorViewModel : OrderSenderViewModelBase<OrderMinimum>
    {
        public OrderMinimumEditorViewModel(IRegionManager regionManager, IUserFocusService userFocusService, IDialogService dialogService, ICatalogueService catalogueService, IOutboxService outboxService, IEventAggregator eventAggregator) : base(regionManager, userFocusService, dialogService, catalogueService, outboxService, eventAggregator)
        {
        }
    }
}
