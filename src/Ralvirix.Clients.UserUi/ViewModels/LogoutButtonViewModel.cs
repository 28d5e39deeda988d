/*
 * Backs the logout button and keeps the login dialog showing whenever nobody is signed in.
 * LogoutCommand calls Logout and is enabled only while AuthenticationInfo.IsAuthenticated is true;
 * CmdLoaded opens the login dialog. A PropertyChanged handler, added in the constructor and
 * removed in Destroy, refreshes the command when IsAuthenticated changes and starts the login
 * again once it turns false.
 */
using System.ComponentModel;

using Prism.Commands;
using Prism.Events;

using Ralvirix.Clients.UserUi.Services;
using Ralvirix.Environment.Events;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Services.User;

namespace Ralvirix.Clients.UserUi.ViewModels
{
    /// <summary>
    /// Dieses ViewModel implementiert den Button zum Abmelden des angemeldeten Benutzers aus der Anwendung
    /// </summary>
    public class LogoutButtonViewModel : ViewModelBase
    {
        private DelegateCommand logoutCommand;
        public DelegateCommand LogoutCommand =>
            logoutCommand ?? (logoutCommand = new DelegateCommand(ExecLogoutCommand, CanExecLogoutCommand));

        protected virtual void ExecLogoutCommand()
        {
            _userService.Logout();
        }

        protected virtual bool CanExecLogoutCommand()
        {
            // Read from the service on every query, so the result follows the current
            // authentication state.
            return _userService.AuthenticationInfo.IsAuthenticated;
        }
        /// <summary>
        /// Dieser Service verwaltet Nutzerdaten einschließlich der Anmeldeinformationen.
        /// </summary>
        protected IUserService _userService;

        protected IEventAggregator _EventAggregator;

        protected IUserUiService _userUiService;

        /// <summary>
        /// Konstruktor der Klasse.
        /// </summary>
        /// <param name="userService"></param>
        /// <param name="userUiService"></param>
        /// <param name="eventAggregator"></param>
        public LogoutButtonViewModel(IUserService userService, IUserUiService userUiService, IEventAggregator eventAggregator)
        {
            _userService = userService;
            _EventAggregator = eventAggregator;
            _userUiService = userUiService;
            _userService.AuthenticationInfo.PropertyChanged += OnAuthPropertyChanged;
        }
        private DelegateCommand _CmdLoaded;
        public DelegateCommand CmdLoaded => _CmdLoaded ?? (_CmdLoaded = new DelegateCommand(ExecCmdLoaded));

        private void ExecCmdLoaded()
        {
            _userUiService.StartLogin();
        }

        public override void Destroy()
        {
            // Without this, the authentication object would keep a reference to this destroyed
            // view model and keep calling into it.
            _userService.AuthenticationInfo.PropertyChanged -= OnAuthPropertyChanged;
            base.Destroy();
        }

        private void OnAuthPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; the match is on the plain name string.
            if (e.PropertyName=="IsAuthenticated")
            {
                // Lets a bound button re-query CanExecute after login or logout.
                LogoutCommand.RaiseCanExecuteChanged();
                if (!_userService.AuthenticationInfo.IsAuthenticated)
                {
                    // So logging out leads straight back to the login dialog.
                    _userUiService.StartLogin();
                }
            }
        }
    }
}
