/*
 * Backs the generic interaction dialog. On opening, it takes the interaction model from the dialog
 * parameters and exposes it, with its window title, for binding. For a Choose interaction, the
 * choice command writes the picked string into the model and closes the dialog with an OK result;
 * this is how the chosen value reaches the caller. Errors in either step go to
 * ExceptionErrorHandling.DealMessageError rather than propagating.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Modules.PushyInteractions.Models;
using System;

namespace Ralvirix.Modules.PushyInteractions.ViewModels
{
	public class DialogueDefaultViewModel : ViewModelBase, IDialogAware
	{
		private InteractionBase _Interaction;

		/// <summary>
		///		Die anzuzeigende Interaktion.
		/// </summary>
		public InteractionBase Interaction
		{
			get => _Interaction;
			protected set => SetProperty( ref _Interaction, value );
		}
		/// <summary>
		/// The dialog parameter under which the service passes the interaction.
		/// </summary>
		public const String PARAMETER_INTERACTION = "i";

		/// <summary>
		///		Titel des Fensters.
		/// </summary>
		public String Title { get => Interaction?.WindowTitle; }

		#region Binding Commands
		private DelegateCommand<String> _CmdChosen;
		/// <summary>
		/// Created on first access and then reused for every later binding.
		/// </summary>
		public DelegateCommand<String> CmdChosen => _CmdChosen ?? ( _CmdChosen = new DelegateCommand<String>( ExecCmdChosen ) );
		private void ExecCmdChosen( String obj )
		{
			try
			{
				// The cast on the next line relies on this check that the interaction is a Choose.
				ExceptionErrorHandling.Require( Interaction is Choose, "Interaction is Choose" );

				(Interaction as Choose).Chosen = obj;

				DialogResult lResult = new DialogResult( ButtonResult.OK );

				// The null check lets the command run even when nothing is subscribed to
				// RequestClose.
				RequestClose?.Invoke( lResult );
			}
			catch (Exception ex) { ExceptionErrorHandling.DealMessageError( ex ); }
		}
		#endregion

		#region Dialog Aware
		public event Action<IDialogResult> RequestClose;

		public void OnDialogOpened( IDialogParameters parameters )
		{
			try
			{
				// Interaktion holen
				Interaction = parameters.GetValue<InteractionBase>( PARAMETER_INTERACTION );

				// Title and the choice command both read this interaction, so it must not be null.
				ExceptionErrorHandling.Require( Interaction, "Interaction" );
			}
			catch (Exception ex) { ExceptionErrorHandling.DealMessageError( ex ); }
		}

		public Boolean CanCloseDialog()
		{
			// The dialog may also be closed without a choice, which leaves Chosen unchanged.
			return true;
		}

		public void OnDialogClosed()
		{
		}
		#endregion
	}
}
