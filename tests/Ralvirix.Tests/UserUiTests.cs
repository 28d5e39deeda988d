/*
 * These tests exercise view models of the user UI and the default interaction dialogue without
 * their views. A real UserService works in a temporary XDG_DATA_HOME, which Dispose restores and
 * deletes. The login dialogue is driven with an unlisted pair, then the listed one, while its
 * close request and button state are watched through events. The logout button runs against a
 * counting IUserUiService to see when the login UI is requested. The dialogue view model is opened
 * with parameters the way a dialogue service would open it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Prism.Events;
using Prism.Services.Dialogs;

using Ralvirix.Clients.UserUi.Services;
using Ralvirix.Clients.UserUi.ViewModels;
using Ralvirix.Modules.PushyInteractions.Models;
using Ralvirix.Modules.PushyInteractions.ViewModels;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.User;

using Xunit;

namespace Ralvirix.Tests
{
    /// <summary>
    /// View models of the user UI (Ralvirix.Clients.UserUi) and the default interaction dialog
    /// (Ralvirix.Modules.PushyInteractions), without their views.
    /// The log-ins go to the CustomerCheck stand-in that test.sh starts (pair 4711;R-2024-0815).
    /// </summary>
    public class UserUiTests : IDisposable
    {
        private readonly string _DataHome = Directory.CreateTempSubdirectory("ralvirix-userui-").FullName;
        private readonly string _OldDataHome = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly UserService _Service;

        public UserUiTests()
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _DataHome);
            _Service = new UserService(new EventAggregator(), new SerializationService());
        }

        public void Dispose()
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _OldDataHome);
            Directory.Delete(_DataHome, true);
        }

        /// <summary>The login dialog's user: fills both fields and presses the button once.</summary>
        private static void PressLogin(LoginDialogueViewModel pDialog, string pCustomer, string pInvoice)
        {
            pDialog.Auth.CustomerNumber = pCustomer;
            pDialog.Auth.InvoiceNumber = pInvoice;
            // The press fails the test if the button is off. Execute does not wait for the check,
            // so results are observed through events.
            Assert.True(pDialog.CmdLogin.CanExecute());
            pDialog.CmdLogin.Execute();
        }

        [Fact]
        public async Task LoginDialogueClosesWithOkOnlyAfterAConfirmedPair()
        {
            LoginDialogueViewModel tDialog = new LoginDialogueViewModel(_Service);
            // RunContinuationsAsynchronously keeps the awaiting test code from running inline
            // inside the RequestClose handler.
            TaskCompletionSource<IDialogResult> tClosed = new TaskCompletionSource<IDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            tDialog.RequestClose += r => tClosed.TrySetResult(r);
            // The button is off while the check runs and comes back on when it failed.
            List<bool> tButton = new List<bool>();
            TaskCompletionSource<bool> tReenabled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Every state change is recorded, and the first enabled state releases the wait below.
            tDialog.CmdLogin.CanExecuteChanged += (s, e) =>
            {
                tButton.Add(tDialog.CmdLogin.CanExecute());
                if (tDialog.CmdLogin.CanExecute())
                    tReenabled.TrySetResult(true);
            };

            PressLogin(tDialog, "4711", "R-2024-0816");     // not listed
            // WaitAsync throws TimeoutException if the button is not back on within 20 seconds.
            await tReenabled.Task.WaitAsync(TimeSpan.FromSeconds(20));

            // Exactly two changes are expected: off during the check, then on again after the
            // rejection.
            Assert.Equal(new[] { false, true }, tButton);
            Assert.False(tClosed.Task.IsCompleted);
            Assert.False(tDialog.Auth.IsAuthenticated);
            Assert.False(string.IsNullOrEmpty(tDialog.Auth.Error));

            PressLogin(tDialog, "4711", "R-2024-0815");
            IDialogResult tResult = await tClosed.Task.WaitAsync(TimeSpan.FromSeconds(20));

            Assert.Equal(ButtonResult.OK, tResult.Result);
            Assert.True(_Service.AuthenticationInfo.IsAuthenticated);
            Assert.Null(tDialog.Auth.Error);
            // After a successful login the button stays off, so the closing dialogue cannot start
            // a second login.
            Assert.False(tDialog.CmdLogin.CanExecute());
        }

        private sealed class CountingUserUiService : IUserUiService
        {
            /// <summary>
            /// The count lets the test see how often the login UI was asked for.
            /// </summary>
            public int Logins;
            public void StartLogin() => Logins++;
        }

        [Fact]
        public async Task LogoutButtonOpensTheLoginOnLoadAndLogoutDisablesItselfAndReopensIt()
        {
            CountingUserUiService tUserUi = new CountingUserUiService();
            LogoutButtonViewModel tButton = new LogoutButtonViewModel(_Service, tUserUi, new EventAggregator());
            int tButtonChanges = 0;
            tButton.LogoutCommand.CanExecuteChanged += (s, e) => tButtonChanges++;

            // Loading while signed out asks for the login UI once and leaves logout unavailable.
            tButton.CmdLoaded.Execute();
            Assert.Equal(1, tUserUi.Logins);
            Assert.False(tButton.LogoutCommand.CanExecute());

            _Service.AuthenticationInfo.CustomerNumber = "4711";
            _Service.AuthenticationInfo.InvoiceNumber = "R-2024-0815";
            await _Service.LoginAsync();

            // Signing in only enables the button.
            Assert.Equal((1, 1), (tUserUi.Logins, tButtonChanges));
            Assert.True(tButton.LogoutCommand.CanExecute());

            // Logging out signs out, raises a second CanExecuteChanged and asks for the login UI
            // again, so the counts become 2 and 2.
            tButton.LogoutCommand.Execute();

            Assert.False(_Service.AuthenticationInfo.IsAuthenticated);
            Assert.Equal((2, 2), (tUserUi.Logins, tButtonChanges));
            Assert.False(tButton.LogoutCommand.CanExecute());

            // Once destroyed, the button no longer follows the sign-in state.
            tButton.Destroy();
            // The numbers are still set on AuthenticationInfo, so this login succeeds, yet the
            // counts stay at 2 and 2.
            await _Service.LoginAsync();
            Assert.Equal((2, 2), (tUserUi.Logins, tButtonChanges));
        }

        /// <summary>
        /// The interaction is passed under PARAMETER_INTERACTION. Close results are collected in a
        /// list so the test can also check that none happened.
        /// </summary>
        private static (DialogueDefaultViewModel, List<IDialogResult>) OpenDialogue(InteractionBase pInteraction)
        {
            DialogueDefaultViewModel tDialog = new DialogueDefaultViewModel();
            List<IDialogResult> tClosed = new List<IDialogResult>();
            tDialog.RequestClose += tClosed.Add;
            DialogParameters tParameters = new DialogParameters();
            tParameters.Add(DialogueDefaultViewModel.PARAMETER_INTERACTION, pInteraction);
            tDialog.OnDialogOpened(tParameters);
            return (tDialog, tClosed);
        }

        [Fact]
        public void DialogueChoiceIsKeptAndClosesWithOkButAnInfoHasNoChoice()
        {
            Choose tChoose = new Choose { Headline = "Delete?", Choices = new[] { "Löschen", "Abbrechen" } };
            (DialogueDefaultViewModel tDialog, List<IDialogResult> tClosed) = OpenDialogue(tChoose);
            Assert.Same(tChoose, tDialog.Interaction);
            // The title is taken from the interaction's Headline.
            Assert.Equal("Delete?", tDialog.Title);

            // The command argument becomes the interaction's Chosen value.
            tDialog.CmdChosen.Execute("Löschen");

            Assert.Equal("Löschen", tChoose.Chosen);
            Assert.Equal(ButtonResult.OK, Assert.Single(tClosed).Result);

            (tDialog, tClosed) = OpenDialogue(new Info { Headline = "Sent" });
            // An Info offers no choice, so executing CmdChosen requests no close.
            tDialog.CmdChosen.Execute("OK");
            Assert.Empty(tClosed);
        }
    }
}
