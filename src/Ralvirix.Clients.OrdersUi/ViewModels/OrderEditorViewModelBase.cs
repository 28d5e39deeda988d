/*
 * Generic base for editor view models that edit an order of type RequiredOrderType. The
 * constructor calls UpdateConfiguredOrder at once and again on each ActiveProcessChanged of the
 * shared editing info. When ConfiguredOrder actually changes, subclasses are told through
 * OnConfiguredOrderChanged. Destroy removes the process-change subscription.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Environment.Services;
using Ralvirix.Models.Editing;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Models;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Persistence;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
	public partial class OrderEditorViewModelBase<RequiredOrderType>
		: RegionViewModelBase
		where RequiredOrderType : OrderBase
	{
		private RequiredOrderType _Order;
		private DelegateCommand _CmdSave;
		protected IUserFocusService _FocusService;
		protected IEventAggregator _EventAggregator;
		public RequiredOrderType ConfiguredOrder
		{
			get => _Order;
			private set
			{
				// SetProperty returns false when the same order is set again, so the hook does not
				// run twice for it.
				if ( SetProperty( ref _Order, value ) )
				{
					OnConfiguredOrderChanged();
				}
			}
		}

		public DelegateCommand CmdSave => _CmdSave ?? ( _CmdSave = new DelegateCommand( ExecCmdSave ) );

		public CCatalogue ProvidedCatalogue { get; }

		protected virtual void ExecCmdSave()
		{
			// Saving ends the active edit process through the focus service.
			_FocusService.StopOrderEditProcess( _FocusService.OrderEditingInfo.ActiveProcess );
		}

		public OrderEditorViewModelBase( IRegionManager regionManager, IUserFocusService userFocusService, ICatalogueService catalogueService, IEventAggregator eventAggregator )
			: base( regionManager )
		{
			_FocusService = userFocusService;
			_EventAggregator = eventAggregator;
			ProvidedCatalogue = catalogueService.CatalogueDefault;
			_FocusService.OrderEditingInfo.ActiveProcessChanged += OnActiveProcessChanged;
			UpdateConfiguredOrder();
		}

		/// <summary>
		/// Overrides that call base, as the configurator does, keep ConfiguredOrder in step with
		/// the active process.
		/// </summary>
		protected virtual void OnActiveProcessChanged( OrderEditProcess arg1, OrderEditProcess arg2 )
		{
			UpdateConfiguredOrder();
		}

		protected virtual void OnConfiguredOrderChanged()
		{
		}

		public override void Destroy()
		{
			_FocusService.OrderEditingInfo.ActiveProcessChanged -= OnActiveProcessChanged;
			base.Destroy();
		}
	}
}
