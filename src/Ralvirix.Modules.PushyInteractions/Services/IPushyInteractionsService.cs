/*
 * Contract for showing an interaction model to the user as a dialog.
 */
using Ralvirix.Modules.PushyInteractions.Models;

namespace Ralvirix.Modules.PushyInteractions.Services
{
	public interface IPushyInteractionsService
	{
		void StartInteraction( InteractionBase p );
	}
}
