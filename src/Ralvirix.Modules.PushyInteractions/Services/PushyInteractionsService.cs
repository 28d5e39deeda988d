/*
 * Shows any interaction model in the dialog registered as DialogueDefaultView, using the Prism
 * dialog service.
 */
using Prism.Services.Dialogs;
using Ralvirix.Modules.PushyInteractions.Models;
using Ralvirix.Modules.PushyInteractions.ViewModels;

namespace Ralvirix.Modules.PushyInteractions.Services
{
	public class PushyInteractionsService : IPushyInteractionsService
	{
		protected IDialogService _DialogService;

		#region Constructors
		public PushyInteractionsService( IDialogService dialogService )
		{
			_DialogService = dialogService;
		}
		#endregion

		public void StartInteraction( InteractionBase p )
		{
			// Interaktion als Dialog-Parameter einbinden
			DialogParameters lParams = new DialogParameters();
			// This key must match the one DialogueDefaultViewModel reads in OnDialogOpened.
			lParams.Add( DialogueDefaultViewModel.PARAMETER_INTERACTION, p );

			// The result callback is empty, so the caller reads the outcome from the model it
			// passed in, such as Choose.Chosen once ShowDialog returns.
			_DialogService.ShowDialog( "DialogueDefaultView", lParams, pResult => { } );
		}
	}
}
