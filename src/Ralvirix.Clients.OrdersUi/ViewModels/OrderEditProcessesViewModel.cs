/*
 * Shell-level view model that follows the active edit process of the shared OrderEditing info and
 * navigates the EditRegion, SideNavigation and ToolsRegion regions to match. It subscribes to the
 * active process's PropertyChanged, so a Stage change, such as the one CmdStartPrintCreation sets,
 * runs the navigation again. It also sizes tabs from the container width and stops processes on
 * request through the user focus service.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Environment.Services;
using Ralvirix.Models.Editing;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Models;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.SolsaLix;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
	public class OrderEditProcessesViewModel
		: RegionViewModelBase
	{
		private DelegateCommand<object> _CmdStopProcess;
		private DelegateCommand _CmdEditRegionLoaded;
		private DelegateCommand _CmdStartPrintCreation;
		private DelegateCommand<double?> _CmdTabContainerSizeChanged;
		private double _TabMaxWidth = 10;
		protected IUserFocusService _UserFocusService;
		/// <summary>
		/// This is the process whose PropertyChanged is subscribed. UpdateRegions reads it, not
		/// OrderEditingInfo.ActiveProcess, to choose views.
		/// </summary>
		protected OrderEditProcess _ObservedProcess;

		/// <summary>
		/// The information about editing
		/// </summary>
		public OrderEditing OrderEditingInfo { get; }

		/// <summary>
		/// stops the specified edit process
		/// </summary>
		public DelegateCommand<object> CmdStopProcess
			=> _CmdStopProcess ?? ( _CmdStopProcess = new DelegateCommand<object>( ExecCmdStopProcess ) );

		public DelegateCommand CmdEditRegionLoaded
			=> _CmdEditRegionLoaded ?? ( _CmdEditRegionLoaded = new DelegateCommand( ExecCmdEditRegionLoaded ) );

		public DelegateCommand CmdStartPrintCreation
			=> _CmdStartPrintCreation ?? ( _CmdStartPrintCreation = new DelegateCommand( ExecCmdStartPrintCreation ) );
		public DelegateCommand<double?> CmdTabContainerSizeChanged
			=> _CmdTabContainerSizeChanged ?? ( _CmdTabContainerSizeChanged = new DelegateCommand<double?>( OnContainerSizeChanged ) );

		public double TabMaxWidth
		{
			get => _TabMaxWidth;
			protected set => SetProperty( ref _TabMaxWidth, value );
		}

		private void ExecCmdStartPrintCreation()
		{
			try
			{
				// Both checks throw into the catch when there is no active process or when its
				// order is not an OrderConfigurable. The error is then reported and the stage is
				// left unchanged.
				OrderEditingInfo.ActiveProcess.Require( "ActiveProcess" );
				( OrderEditingInfo.ActiveOrder as OrderConfigurable ).Require( "active order is OrderConfigurable" );
				// Setting Stage raises the process's PropertyChanged, which OnProcessPropChanged
				// turns into a fresh UpdateRegions.
				OrderEditingInfo.ActiveProcess.Stage = OrderEditProcess.STAGE_PRINT_CREATION;
			}
			catch ( Exception e )
			{
				e.DealMessageError();
			}
		}

		public void OnContainerSizeChanged( double? pWidth )
		{
			if ( pWidth is null )
			{
				return;
			}

			// The width is split five ways, less 65 per tab: a 1000-wide container gives 1000 / 5
			// - 60 - 5 = 135. A null width leaves the last value.
			TabMaxWidth = ( pWidth.Value / 5 ) - 60 - 5;
		}

		protected virtual void ExecCmdStopProcess( object p )
		{
			// Parameters that are not an OrderEditProcess are ignored.
			if ( !( p is OrderEditProcess proc ) )
			{
				return;
			}

			_UserFocusService.StopOrderEditProcess( proc );
		}

		/// <summary>
		/// Empty hook for subclasses to override.
		/// </summary>
		protected virtual void ExecCmdEditRegionLoaded()
		{
		}

		public OrderEditProcessesViewModel( IUserFocusService userFocusService, IRegionManager regionManager )
			: base( regionManager )
		{
			_UserFocusService = userFocusService;
			OrderEditingInfo = userFocusService.OrderEditingInfo;
			OrderEditingInfo.PropertyChanged += OnInfoChanged;
			OrderEditingInfo.Processes.CollectionChanged += OnProcessesCollectionChanged;
			// _ObservedProcess is still null here, so the first navigation always shows the empty
			// layout until ActiveProcess next changes.
			UpdateRegions();
		}

		private void OnProcessesCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
		}

		public override void Destroy()
		{
			OrderEditingInfo.Processes.CollectionChanged -= OnProcessesCollectionChanged;
			OrderEditingInfo.PropertyChanged -= OnInfoChanged;
			if ( !( _ObservedProcess is null ) )
			{
				_ObservedProcess.PropertyChanged -= OnProcessPropChanged;
				_ObservedProcess = null;
			}
			base.Destroy();
		}

		private void OnInfoChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == nameof( OrderEditing.ActiveProcess ) )
			{
				var changed = OrderEditingInfo.ActiveProcess;

				// update watched stage
				if ( !( _ObservedProcess is null ) )
				{
					_ObservedProcess.PropertyChanged -= OnProcessPropChanged;
					_ObservedProcess = null;
				}
				if ( !( changed is null ) )
				{
					_ObservedProcess = changed;
					_ObservedProcess.PropertyChanged += OnProcessPropChanged;
				}

				UpdateRegions();
			}
		}

		/// <summary>
		/// Navigates the RegionManager to the UI for the currently active EditProcess
		/// </summary>
		protected void UpdateRegions()
		{
			// empty view
			if ( _ObservedProcess is null )
			{
				RegionManager.RequestNavigate( "EditRegion", "RalvirixLogoBigView" );
				RegionManager.RequestNavigate( "SideNavigation", "OrderListView" );
				RegionManager.RequestNavigate( "ToolsRegion", "EmptyView" );
			}
			else
			{
				RegionManager.RequestNavigate( "SideNavigation", "OrderListView" );
				RegionManager.RequestNavigate( "ToolsRegion", "EmptyView" );

				var order = _ObservedProcess.Order;
				// Only the two known order types switch EditRegion. Any other order type resets
				// the other two regions and leaves EditRegion showing whatever it showed before.
				switch ( order )
				{
					case OrderConfigurable:
						RegionManager.RequestNavigate( "EditRegion", "OrderConfiguratorView" );
						break;
					case OrderMinimum:
						RegionManager.RequestNavigate( "EditRegion", "OrderMinimumEditorView" );
						break;
					default:
						break;
				}
			}
		}

		private void OnProcessPropChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == nameof( OrderEditProcess.Stage ) )
			{
				UpdateRegions();
			}
		}
	}
}
