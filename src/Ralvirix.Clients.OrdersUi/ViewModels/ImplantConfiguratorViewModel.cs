/*
 * Dialog view model for configuring an implant at one tooth spot, run by Prism's dialog service.
 * OnDialogOpened takes the tooth spot and the implant from the dialog parameters, shows the spot's
 * name and watches the implant so that Mode follows its manufacturer. Confirming closes with an OK
 * result that carries the same implant instance, but the dialog only closes once CanCloseDialog
 * finds no validation error. OnDialogClosed then drops the property subscription.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Environment.Services;
using Ralvirix.Models.Editing;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Modules.PushyInteractions;
using Ralvirix.Services.Catalogue.Models;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.SolsaLix;
using HelixToolkit.SharpDX.Core;
using System;
using System.ComponentModel;
using Strings = Ralvirix.Models.Localization.Strings;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
	public class ImplantConfiguratorViewModel
		: ViewModelBase
		, IDialogAware
	{
		/// <summary>
		/// Mode is 1 when the implant's manufacturer is an AnyOtherManufacturer and 0 for any other
		/// manufacturer.
		/// </summary>
		public static int MODE_KNOWN_DETAILS = 0;
		public static int MODE_UNKNOWN_DETAILS = 1;
		/// <summary>
		/// The "implant" key is used both for the implant passed in and for the one returned on
		/// confirm.
		/// </summary>
		public const string PARAMETER_TOOTH_SPOT = "spot";
		public const string PARAMETER_IMPLANT = "implant";
		private int _Mode = MODE_KNOWN_DETAILS;
		private Implant _ConfiguredImplant;
		private string _ToothSpotName;
		private DelegateCommand _CmdConfirm;
		public Implant ConfiguredImplant
		{
			get { return _ConfiguredImplant; }
			set { SetProperty( ref _ConfiguredImplant, value ); }
		}
		public CCatalogue ProvidedCatalogue { get; }
		public string ToothSpotName
		{
			get { return _ToothSpotName; }
			set { SetProperty( ref _ToothSpotName, value ); }
		}
		public DelegateCommand CmdConfirm => _CmdConfirm ?? (_CmdConfirm = new DelegateCommand( ExecCmdConfirm ));
		public int Mode
		{
			get
			{
				return _Mode;
			}
			protected set
			{
				SetProperty( ref _Mode, value );
			}
		}
		private void ExecCmdConfirm()
		{
			// Prism's dialog service calls CanCloseDialog before it honours this request, so an
			// implant with validation errors keeps the dialog open.
			var result = new DialogResult( ButtonResult.OK );
			result.Parameters.Add( PARAMETER_IMPLANT, ConfiguredImplant );
			RequestClose?.Invoke( result );
		}
		public ImplantConfiguratorViewModel( ICatalogueService catalogueService )
		{
			ProvidedCatalogue = catalogueService.CatalogueDefault;
		}

		public string Title => Strings.OrderConfigurator_ImplantDialogue_Header;
		public event Action<IDialogResult> RequestClose;
		/// <summary>
		/// With no implant the dialog cannot close. Validation is switched on first so that Error
		/// reflects the implant's state. It is switched off again only on success, so it stays on
		/// while errors remain.
		/// </summary>
		public bool CanCloseDialog()
		{
			if ( ConfiguredImplant is null )
			{
				return false;
			}
			else
			{
				ConfiguredImplant.StartValidation();
				if ( string.IsNullOrEmpty( ConfiguredImplant.Error ) )
				{
					ConfiguredImplant.StopValidation();
					return true;
				}
				else
				{ 
					return false;
				}
			}
		}

		public void OnDialogClosed()
		{
			ConfiguredImplant.PropertyChanged -= OnImplantPropertyChanged;
		}

		public void OnDialogOpened( IDialogParameters parameters )
		{
			// Any exception here, including a failed Require on a missing parameter, is reported
			// and closes the dialog with a null result.
			try
			{
				parameters.TryGetValue<ToothSpot>( PARAMETER_TOOTH_SPOT, out var toothSpot ).Require( "get PARAMETER_TOOTH_SPOT successful" );
				parameters.TryGetValue<Implant>( PARAMETER_IMPLANT, out var implant ).Require( "get PARAMETER_IMPLANT successful" );
				ConfiguredImplant = implant;
				ToothSpotName = toothSpot.Name;

				ConfiguredImplant.PropertyChanged += OnImplantPropertyChanged;

				// The subscription only sees later changes, so the handler is run once by hand to
				// set Mode for the current manufacturer.
				OnImplantPropertyChanged( this, new PropertyChangedEventArgs( nameof( ConfiguredImplant.Manufacturer ) ) );
			}
			catch ( Exception e )
			{
				e.DealMessageError();
				RequestClose?.Invoke( null );
			}
		}

		private void OnImplantPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == nameof( Implant.Manufacturer ) )
			{
				if ( ConfiguredImplant.Manufacturer is Models.Jaws.AnyOtherManufacturer )
				{
					Mode = MODE_UNKNOWN_DETAILS;
				}
				else
				{
					Mode = MODE_KNOWN_DETAILS;
				}
			}
		}
	}
}
