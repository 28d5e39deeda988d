/*
 * Opens the login dialog and, if it is closed without a successful login, publishes the
 * UnauthorizedAccess event that the constructor fetched once from the event aggregator.
 */
using Prism.Events;
using Prism.Services.Dialogs;

using Ralvirix.Environment.Events;
using Ralvirix.Services.User;

namespace Ralvirix.Clients.UserUi.Services
{
    public class UserUiService : IUserUiService
    {
        public UserUiService(IDialogService dialogService, IUserService userService, IEventAggregator eventAggregator)
        {
            _dialogService = dialogService;
            _userService = userService;
            _unauthorizedAccessEvent = eventAggregator.GetEvent<UnauthorizedAccess>();
        }
        private IDialogService _dialogService;
        private IUserService _userService;
        private UnauthorizedAccess _unauthorizedAccessEvent;


        public void StartLogin()
        {
            _dialogService.ShowDialog("LoginDialogueView", null , result =>
            {
                // The login view model closes itself only with OK, so None means the dialog was
                // shut some other way.
                if (result.Result == ButtonResult.None)
                {
                    _unauthorizedAccessEvent.Publish();
                }
            });

        }
    }
}
