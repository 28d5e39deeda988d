/*
 * Edit-region view model for an OrderConfigurable. When the configured order changes, it detaches
 * from the previous order, gives the new order a default ModelDuplicateInfo, and watches
 * PrintModelShape and FileJawBone to drive IsOrthodontistLayout and the four DentalQuadrantEnabled
 * flags. It also follows the active edit process and loads a 3D preview mesh of that process's
 * PreviewedFile, cancelling any earlier load. Two additional-file slots, 0 and 1, let the user
 * pick a scan whose type comes from the catalogue's ScanTypes entry for that slot.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Services;
using Ralvirix.Models.Editing;
using Ralvirix.Models.Orders;
using Ralvirix.Modules.PushyInteractions;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.SolsaLix;
using HelixToolkit.SharpDX.Core;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
	public class OrderConfiguratorViewModel
		: OrderSenderViewModelBase<OrderConfigurable>
	{
		private DelegateCommand<int?> _CmdAddAdditionalFile;
		private DelegateCommand<int?> _CmdRemoveAdditionalFile;
		private DelegateCommand<double?> _CmdContentSizeChanged;
		private bool _IsPortrait = false;
		private int _IsOrthodontistLayout;
		private bool _IsPreviewLoading;
		private MeshGeometry3D _PreviewedMesh;
		private bool[] _DentalQuadrantEnabled;
		/// <summary>
		/// This is the order whose PropertyChanged is subscribed. It is kept apart from
		/// ConfiguredOrder because, by the time OnConfiguredOrderChanged runs, ConfiguredOrder
		/// already holds the new order and the old one must still be unsubscribed.
		/// </summary>
		protected OrderConfigurable _Observing = null;
		protected IFileInteractionService _FileService;
		protected IScanSerializationService _ScanSerializationService;
		/// <summary>
		/// This source is shared by every UpdatePreview call. Each call cancels the previous token,
		/// so a slow earlier import cannot overwrite a newer preview.
		/// </summary>
		protected CancellationTokenSource _PreviewCancellation = new CancellationTokenSource();
		public DelegateCommand<int?> CmdAddAdditionalFile
			=> _CmdAddAdditionalFile ?? ( _CmdAddAdditionalFile = new DelegateCommand<int?>( ExecCmdAddAdditionalFile, CanExecCmdAdditionalFile ) );
		public DelegateCommand<int?> CmdRemoveAdditionalFile
			=> _CmdRemoveAdditionalFile ?? ( _CmdRemoveAdditionalFile = new DelegateCommand<int?>( ExecCmdRemoveAdditionalFile, CanExecCmdAdditionalFile ) );
		public DelegateCommand<double?> CmdContentSizeChanged
			=> _CmdContentSizeChanged ?? ( _CmdContentSizeChanged = new DelegateCommand<double?>( pWidth => IsPortrait = pWidth < 1200 ) );

		public bool IsPortrait
		{
			get => _IsPortrait;
			protected set => SetProperty( ref _IsPortrait, value );
		}

		/// <summary>
		/// 1 = is orthodontist
		/// 0 = is not orthodontist
		/// </summary>
		public int IsOrthodontistLayout
		{
			get => _IsOrthodontistLayout;
			protected set => SetProperty( ref _IsOrthodontistLayout, value );
		}

		public bool IsPreviewLoading
		{
			get => _IsPreviewLoading;
			protected set => SetProperty( ref _IsPreviewLoading, value );
		}

		public MeshGeometry3D PreviewedMesh
		{
			get => _PreviewedMesh;
			protected set => SetProperty( ref _PreviewedMesh, value );
		}

		/// <summary>
		/// This is a constant, so the full variant is never shown by this view model.
		/// </summary>
		public Visibility VariantFullVisibility => Visibility.Hidden;

		public bool[] DentalQuadrantEnabled
		{
			get => _DentalQuadrantEnabled;
			protected set => SetProperty( ref _DentalQuadrantEnabled, value );
		}

		private void ExecCmdAddAdditionalFile( int? pSlot )
		{
			// A null result means nothing was chosen, and the slot is left unchanged.
			var additionalFile = _FileService.SelectFileSynchronous<Models.IO.Scan>();
			if ( additionalFile is null )
			{
				return;
			}

			// remove our cool file first. Only one file can be slotted in each position.
			TryRemoveAdditionalFile( pSlot.Value );

			// pSlot has a value here because the can-execute check rejects null and any slot other
			// than 0 or 1. The slot also indexes ScanTypes, so slot 1 takes the catalogue's second
			// scan type.
			additionalFile.Type = ProvidedCatalogue.ScanTypes[pSlot.Value];
			additionalFile.Overrides = true;
			ConfiguredOrder.Files.Add( additionalFile );
		}

		private void ExecCmdRemoveAdditionalFile( int? pSlot )
		{
			TryRemoveAdditionalFile( pSlot.Value );
		}

		protected void TryRemoveAdditionalFile( int pSlot )
		{
			// AdditionalFilesAsList is indexed by slot. A null entry for an empty slot leaves
			// Files as it is.
			var additionalFile = ConfiguredOrder.AdditionalFilesAsList[pSlot];
			if ( !(additionalFile is null) )
			{
				ConfiguredOrder.Files.Remove( additionalFile );
			}
		}

		private bool CanExecCmdAdditionalFile( int? pSlot )
		{
			if ( pSlot is null )
			{
				return false;
			}
			if ( pSlot < 0 || pSlot > 1 )
			{
				return false;
			}
			if ( ConfiguredOrder is null )
			{
				return false;
			}
			return true;
		}

		protected override void OnActiveProcessChanged( OrderEditProcess arg1, OrderEditProcess arg2 )
		{
			base.OnActiveProcessChanged( arg1, arg2 );

			// This hands the preview handler from the previous process arg1 over to the new one
			// arg2. Destroy calls the same helper with null to detach it.
			arg1.SubscribeItemPropertyChanged( arg2, OnActiveProcessPropertyChanged );

			// arg2 is null when no process is active, and UpdatePreview then clears the mesh.
			UpdatePreview( arg2?.PreviewedFile );
		}

		private void OnActiveProcessPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName != nameof( OrderEditProcess.PreviewedFile ) )
			{
				return;
			}

			UpdatePreview( _FocusService.OrderEditingInfo.ActiveProcess?.PreviewedFile );
		}

		protected override void OnConfiguredOrderChanged()
		{
			base.OnConfiguredOrderChanged();
			if ( !(_Observing is null) )
			{
				_Observing.PropertyChanged -= OnOrderPropertyChanged;
				_Observing = null;
			}

			try
			{
				// With no configured order this throws into the catch, which reports it at info
				// level and skips the setup below.
				ConfiguredOrder.Require( nameof( ConfiguredOrder ) );

				if ( ConfiguredOrder.ModelDuplicateInfo is null )
				{
					// An order with no duplicate choice gets the catalogue's first option.
					ConfiguredOrder.ModelDuplicateInfo = ProvidedCatalogue.ModelDuplicatesPossibilities[0];
				}
				ConfiguredOrder.PropertyChanged += OnOrderPropertyChanged;
				// Both watched properties are replayed so that the layout and the quadrant flags
				// match the new order before any change arrives.
				OnOrderPropertyChanged( this, new PropertyChangedEventArgs( nameof( OrderConfigurable.PrintModelShape ) ) );
				OnOrderPropertyChanged( this, new PropertyChangedEventArgs( nameof( OrderConfigurable.FileJawBone ) ) );

				_Observing = ConfiguredOrder;

				UpdateLayout();
			}
			catch ( Exception e )
			{
				e.DealMessageInfo();
			}

			// These are raised whether or not setup succeeded, because both commands' can-execute
			// check depends on ConfiguredOrder being null.
			CmdAddAdditionalFile.RaiseCanExecuteChanged();
			CmdRemoveAdditionalFile.RaiseCanExecuteChanged();
		}

		private void OnOrderPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == nameof( OrderConfigurable.PrintModelShape ) )
			{
				UpdateLayout();
			}
			if ( e.PropertyName == nameof( OrderConfigurable.FileJawBone ) )
			{
				// update the dental quadrant selection because the order has changed
				var jawBone = ConfiguredOrder.FileJawBone;
				// Quadrants 0 and 1 follow jaw bone 0, and quadrants 2 and 3 follow jaw bone 1.
				// With only jawBone[1] set, the result is {false, false, true, true}.
				DentalQuadrantEnabled = new[]
				{
					!(jawBone[ 0 ] is null),
					!(jawBone[ 0 ] is null),
					!(jawBone[ 1 ] is null),
					!(jawBone[ 1 ] is null),
				};
			}
		}

		protected async void UpdatePreview( Models.IO.File pTo )
		{
			CancellationTokenSourceExtensions.CancelReuse( ref _PreviewCancellation );

			// The mesh is cleared first, so the previous scan's mesh is not shown while the new
			// one loads or when nothing is previewed.
			PreviewedMesh = null;

			// Only scans are imported. A null file or any other file type ends with no mesh and no
			// loading indicator.
			var scan = pTo as Models.IO.Scan;
			if ( scan is null )
			{
				IsPreviewLoading = false;
				return;
			}
			try
			{
				IsPreviewLoading = true;
				PreviewedMesh = await _ScanSerializationService.ImportAsync( scan, _PreviewCancellation.Token );
				IsPreviewLoading = false;
			}
			catch ( OperationCanceledException )
			{
				// A newer call cancelled this import and has set IsPreviewLoading itself.
			}
			catch ( Exception e )
			{
				IsPreviewLoading = false;
				e.DealMessageError();
			}
		}

		/// <summary>
		/// updates the layout to the current print model shape
		/// </summary>
		protected void UpdateLayout()
		{
			// With no order or no print model shape, the previous layout value is kept.
			if ( ConfiguredOrder is null )
			{
				return;
			}
			if ( ConfiguredOrder.PrintModelShape is null )
			{
				return;
			}
			IsOrthodontistLayout = ConfiguredOrder.PrintModelShape.IsOrthodontist ? 1 : 0;
		}



		public override void Destroy()
		{
			// The cancellation source is disposed and the order and process handlers detached
			// before base.Destroy unsubscribes from process changes.
			_PreviewCancellation.Dispose();
			_FocusService.OrderEditingInfo.ActiveProcess.SubscribeItemPropertyChanged( null, OnActiveProcessPropertyChanged );

			if ( !(_Observing is null) )
			{
				_Observing.PropertyChanged -= OnOrderPropertyChanged;
				_Observing = null;
			}

			base.Destroy();
		}

		public OrderConfiguratorViewModel(
			IRegionManager regionManager
			, IDialogService dialogService
			, IUserFocusService userFocusService
			, IFileInteractionService fileService
			, ICatalogueService catalogueService
			, IOutboxService outboxService
			, IEventAggregator eventAggregator
			, IViewportResourcesService viewportResourcesService
			, IScanSerializationService scanSerializationService
			)
			: base( regionManager, userFocusService, dialogService, catalogueService, outboxService, eventAggregator )
		{
			_FileService = fileService;
			_ScanSerializationService = scanSerializationService;
			// Created after the process it shows became active: that process is watched as later ones are.
			OnActiveProcessChanged( null, _FocusService.OrderEditingInfo.ActiveProcess );
		}
	}
}
