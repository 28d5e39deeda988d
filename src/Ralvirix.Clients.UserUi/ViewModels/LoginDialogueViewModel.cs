/*
 * Runs the login dialog through two states. CmdLogin calls StartLogin, which switches to
 * LOGGING_IN, disables the command, awaits the user service login and then validates Auth. On an
 * error it returns to data entry; otherwise it closes the dialog with OK through RequestClose.
 * Auth is taken from the user service once, and its PropertyChanged subscription is removed in
 * Destroy.
 */
using System;

using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;

using Ralvirix.Environment.Models;
using Ralvirix.Services.User;

namespace Ralvirix.Clients.UserUi.ViewModels
{
    /// <summary>
    /// Diese Klasse implementiert den Dialog für das Login
    /// </summary>
    public class LoginDialogueViewModel : Ralvirix.Environment.Mvvm.ViewModelBase, IDialogAware
    {
        public Ralvirix.Models.Users.Authentication Auth { get; }

        /// <summary>
        /// Command für den Button zum Einloggen in den Dialog
        /// </summary>
        private DelegateCommand _CmdLogin;

        public DelegateCommand CmdLogin => _CmdLogin ?? (_CmdLogin = new DelegateCommand(ExecCmdLogin, CanExecCmdLogin));

        protected virtual void ExecCmdLogin()
        {
            StartLogin();
        }

        private bool CanExecCmdLogin()
        {
            // Disables the login button while a login is running, so a second click cannot start
            // another one.
            return _State != eState.LOGGING_IN;
        }

        protected enum eState
        {
            ENTERING_DATA,
            LOGGING_IN
        }
        /// <summary>
        /// Starts as ENTERING_DATA, the enum's default value.
        /// </summary>
        protected eState _State;

        public event Action<IDialogResult> RequestClose;
        protected  ButtonResult _ButtonResult;

        protected IUserService _UserService;

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="userService"></param>
        public LoginDialogueViewModel(IUserService userService)
        {
            _UserService = userService;
            Auth = userService.AuthenticationInfo;
            Auth.PropertyChanged += OnAuthChanged;
        }

        protected async void StartLogin()
        {
            // Also guards calls that bypass the command's CanExecute check.
            if (_State != eState.ENTERING_DATA)
                return;

            _State = eState.LOGGING_IN;
            CmdLogin.RaiseCanExecuteChanged();

            await _UserService.LoginAsync();

            Auth.ValidateOnce();

            // A non-empty Error leaves the dialog open and re-enables the button, so the user can
            // correct the data.
            if (!String.IsNullOrEmpty(Auth.Error))
            {
                _State = eState.ENTERING_DATA;
                CmdLogin.RaiseCanExecuteChanged();
                return;
            }

            _ButtonResult = ButtonResult.OK;
            // OK tells UserUiService not to publish UnauthorizedAccess.
            RequestClose?.Invoke(new DialogResult(_ButtonResult));
        }

        public string Title => "Login";

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {

        }

        public void OnDialogOpened(IDialogParameters parameters)
        {

        }

        public override void Destroy()
        {
            Auth.PropertyChanged -= OnAuthChanged;
            base.Destroy();
        }
        private void OnAuthChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
