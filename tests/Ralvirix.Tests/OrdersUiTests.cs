/*
 * Tests the order UI view models: DentalNotationViewModel setting modifiers and gingiva on a jaw's
 * tooth spots, the implant configurator reached through a dialog service, the order configurator's
 * scan preview, and the send dialogue uploading through a real FTPS uploader. Catalogue and
 * ImplantDialogs replace the services that need WPF. The dialog double opens the real view model,
 * runs the test's User action, closes it, and passes its callback the last result that
 * CanCloseDialog let through. xUnit constructs the class for each fact, so every test starts with
 * a fresh jaw and notation view model.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Prism.Events;
using Prism.Services.Dialogs;
using Ralvirix.Clients.OrdersUi.ViewModels;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Models;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.SolsaLix;
using Xunit;
using State = Ralvirix.Clients.OrdersUi.ViewModels.OrderSendDialogueViewModel.eState;

namespace Ralvirix.Tests
{
    /// <summary>
    /// The order UI's view models (Ralvirix.Clients.OrdersUi) on the paths that touch no WPF type;
    /// the send uploads to the FTPS stand-in that test.sh starts.
    /// </summary>
    public class OrdersUiTests
    {
        /// <summary>
        /// Returns the environment variable's value, or the fallback when it is unset.
        /// </summary>
        static string Env(string name, string fallback) => System.Environment.GetEnvironmentVariable(name) ?? fallback;

        // The real catalogue reads a WPF resource; this one holds only what a test puts in.
        class Catalogue : ICatalogueService
        {
            /// <summary>
            /// Starts empty, so lookups find only entries a test adds.
            /// </summary>
            public CCatalogue CatalogueDefault { get; } = new CCatalogue();
        }

        // Shows the implant dialog without a window: the test's user acts on the real view model,
        // and a close is granted only as CanCloseDialog allows, as the dialog service does.
        class ImplantDialogs : IDialogService
        {
            /// <summary>
            /// By default it does nothing, so the dialog closes without a result and the callback
            /// receives ButtonResult.None.
            /// </summary>
            public Action<ImplantConfiguratorViewModel> User = vm => { };
            public ImplantConfiguratorViewModel Shown;

            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
            {
                Assert.Equal("ImplantConfiguratorView", name);
                // A new view model for each showing, kept in Shown so a test can inspect the last
                // dialog.
                Shown = new ImplantConfiguratorViewModel(new Catalogue());
                IDialogResult tResult = null;
                // A close request refused by CanCloseDialog leaves the earlier result in place, so
                // only requests made while the implant is valid count.
                Shown.RequestClose += r => tResult = Shown.CanCloseDialog() ? r : tResult;
                Shown.OnDialogOpened(parameters);
                User(Shown);
                Shown.OnDialogClosed();
                // When no close request was allowed, the callback receives ButtonResult.None.
                callback(tResult ?? new DialogResult(ButtonResult.None));
            }
        }

        static readonly ImplantManufacturer Maker = new ImplantManufacturer { Name = "Straumann" };
        static readonly ImplantSystem Blt = new ImplantSystem { Name = "BLT" };

        readonly Jaw _Jaw = new Jaw();
        readonly ImplantDialogs _Dialogs = new ImplantDialogs();
        readonly DentalNotationViewModel _Notation;

        public OrdersUiTests()
        {
            // The notation edits _Jaw directly through Model and opens implant dialogs through
            // _Dialogs.
            _Notation = new DentalNotationViewModel(new Catalogue(), _Dialogs) { Model = _Jaw };
        }

        /// <summary>
        /// Finds a spot by its tooth name; First throws if the jaw has no such spot.
        /// </summary>
        ToothSpot Spot(string pName) => _Jaw.ToothSpots.First(t => t.Name == pName);

        /// <summary>
        /// Setting a modifier takes two commands: CmdStartSetModifier marks the pending spot, then
        /// CmdSetModifier applies the prefab to it.
        /// </summary>
        void SetModifier(ToothSpot pSpot, ToothSpotModifierBase pPrefab)
        {
            _Notation.CmdStartSetModifier.Execute(pSpot);
            _Notation.CmdSetModifier.Execute(pPrefab);
        }

        [Fact]
        public void NotationSetsReplacesAndRemovesModifiersAndGingiva()
        {
            var tSpot = Spot("36");
            var tPrefab = new Stump();
            SetModifier(tSpot, tPrefab);
            Assert.IsType<Stump>(tSpot.Modifier);
            // The spot receives a copy, not the prefab itself, so one prefab can serve many spots.
            Assert.NotSame(tPrefab, tSpot.Modifier);

            SetModifier(tSpot, new Neighbouring());
            Assert.IsType<Neighbouring>(tSpot.Modifier);
            // Replacing a modifier keeps a single one on the jaw instead of adding a second.
            Assert.Single(_Jaw.ToothSpots, t => t.Modifier != null);

            _Notation.CmdRemoveModifier.Execute(tSpot);
            Assert.Null(tSpot.Modifier);

            _Notation.CmdCutGingiva.Execute(tSpot);
            Assert.True(tSpot.CutGingiva);
            _Notation.CmdKeepGingiva.Execute(tSpot);
            Assert.False(tSpot.CutGingiva);
        }

        [Fact]
        public void NotationWithoutPendingSpotLeavesTheJawUnchanged()
        {
            // No spot is pending yet, so this set changes nothing.
            _Notation.CmdSetModifier.Execute(new Stump());
            // A set clears the pending spot, so a second one has none either.
            SetModifier(Spot("11"), new Stump());
            _Notation.CmdSetModifier.Execute(new Neighbouring());
            // Only spot 11 has a modifier, and it is still the first Stump, not the Neighbouring.
            Assert.Equal(new[] { "11" }, _Jaw.ToothSpots.Where(t => t.Modifier != null).Select(t => t.Name));
            Assert.IsType<Stump>(Spot("11").Modifier);
        }

        [Fact]
        public void ImplantGoesThroughTheDialogAndKeepsItsSettingsOnCancel()
        {
            var tSpot = Spot("21");
            // Setting an Implant opens the dialog; this user picks maker and system and confirms,
            // which is a close that CanCloseDialog allows.
            _Dialogs.User = vm =>
            {
                vm.ConfiguredImplant.Manufacturer = Maker;
                vm.ConfiguredImplant.System = Blt;
                vm.CmdConfirm.Execute();
            };
            var tPrefab = new Implant();
            SetModifier(tSpot, tPrefab);
            // The dialog received the spot's name through its parameters.
            Assert.Equal("21", _Dialogs.Shown.ToothSpotName);
            var tImplant = Assert.IsType<Implant>(tSpot.Modifier);
            Assert.NotSame(tPrefab, tImplant);
            // The confirmed implant is a copy of the prefab that carries the dialog's settings.
            Assert.Equal((Maker, Blt), (tImplant.Manufacturer, tImplant.System));

            // Opened again on the same spot, the dialog edits the spot's implant; closing it
            // without confirming keeps that implant as it was.
            _Dialogs.User = vm => Assert.Same(tImplant, vm.ConfiguredImplant);
            SetModifier(tSpot, tPrefab);
            Assert.Same(tImplant, tSpot.Modifier);
            Assert.Equal((Maker, Blt), (tImplant.Manufacturer, tImplant.System));
        }

        [Fact]
        public void ImplantDialogModeFollowsTheMakerAndClosingWaitsForAValidImplant()
        {
            var tCatalogue = new Catalogue();
            var tDialog = new ImplantConfiguratorViewModel(tCatalogue);
            // Before OnDialogOpened there is no implant, so closing is refused.
            Assert.False(tDialog.CanCloseDialog());
            var tImplant = new Implant { Manufacturer = new AnyOtherManufacturer() };
            var tParameters = new DialogParameters();
            tParameters.Add(ImplantConfiguratorViewModel.PARAMETER_TOOTH_SPOT, Spot("46"));
            tParameters.Add(ImplantConfiguratorViewModel.PARAMETER_IMPLANT, tImplant);
            tDialog.OnDialogOpened(tParameters);
            // AnyOtherManufacturer selects the unknown-details mode, in which a custom system
            // description is what makes the implant valid.
            Assert.Equal(ImplantConfiguratorViewModel.MODE_UNKNOWN_DETAILS, tDialog.Mode);
            Assert.False(tDialog.CanCloseDialog());
            tImplant.CustomSystemDescription = "Eigenbau";
            Assert.True(tDialog.CanCloseDialog());

            tImplant.Manufacturer = Maker;
            // Changing the manufacturer after opening switches the mode, so the view model follows
            // the implant's changes and not only its state at opening.
            Assert.Equal(ImplantConfiguratorViewModel.MODE_KNOWN_DETAILS, tDialog.Mode);
            Assert.False(tDialog.CanCloseDialog());
            // With a known maker, a system is required before the dialog may close.
            tImplant.System = Blt;
            Assert.True(tDialog.CanCloseDialog());
            tImplant.Manufacturer = null;
            // Clearing the maker keeps the known-details mode but makes the implant invalid again.
            Assert.Equal(ImplantConfiguratorViewModel.MODE_KNOWN_DETAILS, tDialog.Mode);
            Assert.False(tDialog.CanCloseDialog());
        }

        [Fact]
        public void ConfiguratorPreviewsTheScanChosenInTheProcessActiveAtItsCreation()
        {
            // A unique temporary name, deleted in finally.
            var tStl = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".stl");
            // An ASCII STL holding one triangle.
            File.WriteAllText(tStl, "solid t\nfacet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 0 0\nvertex 0 1 0\nendloop\nendfacet\nendsolid t\n");
            var tFocus = new UserFocusService(new EventAggregator());
            tFocus.EditOrder(new OrderConfigurable());
            // Created as navigation creates it: after the order's process became active.
            var tConfigurator = new OrderConfiguratorViewModel(null, _Dialogs, tFocus, null, new Catalogue(), null, new EventAggregator(), null, new ScanSerializationService());
            try
            {
                tFocus.OrderEditingInfo.ActiveProcess.PreviewedFile = new Models.IO.Scan { Path = tStl };
                // Loading is asynchronous, so the test waits up to ten seconds for the mesh.
                Assert.True(SpinWait.SpinUntil(() => tConfigurator.PreviewedMesh != null, 10000));
                Assert.Equal(new[] { 0, 1, 2 }, tConfigurator.PreviewedMesh.Indices);
                tFocus.OrderEditingInfo.ActiveProcess.PreviewedFile = new Models.IO.File(tStl);
                // A plain File, not a Scan, clears the preview immediately without loading
                // anything.
                Assert.Null(tConfigurator.PreviewedMesh);
                // This path does not exist, so the import fails.
                tFocus.OrderEditingInfo.ActiveProcess.PreviewedFile = new Models.IO.Scan { Path = tStl + ".gone.stl" };
                Assert.True(SpinWait.SpinUntil(() => !tConfigurator.IsPreviewLoading, 10000));   // a failed import ends the loading
            }
            finally
            {
                File.Delete(tStl);
            }
        }

        // Uploads through a real uploader to the FTPS stand-in: the file given, under a fresh name.
        class FtpsOutbox : IOutboxService, IDisposable
        {
            /// <summary>
            /// Remote paths are local paths on this machine, so a test can read the uploaded file
            /// and Dispose can delete it with System.IO.
            /// </summary>
            public static readonly string Dir = Env("FTPS_DIR", "/home/ftpuser/in/");
            readonly FTPUploader.FTPSUploader _Uploader = new FTPUploader.FTPSUploader("127.0.0.1", true,
                Env("FTPS_CER", Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/ftps/ftp.cer")));
            readonly string _Local;
            public readonly string Remote = Dir + "orders-ui-" + Guid.NewGuid().ToString("N") + ".txt";

            public FtpsOutbox(string pLocal)
            {
                _Local = pLocal;
                // The port comes from FTPS_PORT, with 2121 as the default, and is set before Login
                // and Start.
                _Uploader.FTPSConfig.Port = int.Parse(Env("FTPS_PORT", "2121"));
                _Uploader.Login("ftpuser", "ftp-pass-123");
                _Uploader.Start();
            }

            /// <summary>
            /// Ignores the order: each send uploads this outbox's local file under its Remote name
            /// and returns the uploader's job for the dialogue to follow.
            /// </summary>
            public FTPUploader.Job SendOrder(OrderMinimum p) => _Uploader.QueueUpload(_Local, Remote);

            public void Dispose()
            {
                // Stops the uploader before removing the uploaded file.
                _Uploader.Stop();
                File.Delete(Remote);
            }
        }

        static (OrderSendDialogueViewModel, OrderMinimum) Send(IOutboxService pOutbox)
        {
            var tOrder = new OrderMinimum();
            var tDialog = new OrderSendDialogueViewModel(pOutbox);
            var tParameters = new DialogParameters();
            tParameters.Add(OrderSendDialogueViewModel.PARAMETER_ORDER_TO_SEND, tOrder);
            tDialog.OnDialogOpened(tParameters);
            // Opening the dialogue starts the upload at once, and closing is refused while the
            // upload runs.
            Assert.Equal(State.UPLOADING, tDialog.State);
            Assert.False(tDialog.CanCloseDialog());
            // The outcome arrives on the uploader's thread; marking the order sent comes last.
            Assert.True(SpinWait.SpinUntil(() => tOrder.IsSent || tDialog.State == State.FAILED, 30000));
            // Once the upload has finished, with success or failure, the dialogue may close.
            Assert.True(tDialog.CanCloseDialog());
            return (tDialog, tOrder);
        }

        [Fact]
        public void SendDialogueSucceedsAndMarksTheOrderSent()
        {
            var tLocal = Path.GetTempFileName();
            File.WriteAllText(tLocal, "order");
            using var tOutbox = new FtpsOutbox(tLocal);
            try
            {
                var (tDialog, tOrder) = Send(tOutbox);
                Assert.Equal(State.SUCCEEDED, tDialog.State);
                Assert.True(tOrder.IsSent);
                // Progress reaches 100 on success.
                Assert.Equal(100, tDialog.Progress);
                // The content read back from the server's folder proves the upload.
                Assert.Equal("order", File.ReadAllText(tOutbox.Remote));
            }
            finally
            {
                File.Delete(tLocal);
            }
        }

        [Fact]
        public void SendDialogueFailsWhenTheUploadFails()
        {
            // The local file does not exist, so the upload job fails.
            using var tOutbox = new FtpsOutbox(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N")));
            var (tDialog, tOrder) = Send(tOutbox);
            Assert.Equal(State.FAILED, tDialog.State);
            Assert.False(tOrder.IsSent);
            // Progress stays at 0 on failure.
            Assert.Equal(0, tDialog.Progress);
        }
    }
}
