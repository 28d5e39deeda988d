using At2UpdateLib.Implementations;
using Prism;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Clients.OrdersUi.ViewModels;
using Ralvirix.Clients.OrdersUi.Views;
using Ralvirix.Clients.UserUi.Services;
using Ralvirix.Clients.UserUi.ViewModels;
using Ralvirix.Clients.UserUi.Views;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Environment.Services;
using Ralvirix.Modules.PushyInteractions;
using Ralvirix.Modules.PushyInteractions.Services;
using Ralvirix.Modules.PushyInteractions.ViewModels;
using Ralvirix.Modules.PushyInteractions.Views;
using Ralvirix.Properties;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Orders;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.SolsaLix;
using Ralvirix.Services.Synchronization;
using Ralvirix.Services.User;
using Ralvirix.UiShared.Views;
using Ralvirix.ViewModels;
using Ralvirix.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Ralvirix
{
	/// <summary>
	/// The start: registers the services, views and dialogs, shows the main window and offers an update first.
	/// </summary>
	public partial class App : PrismApplicationBase
	{
		protected override void RegisterTypes ( IContainerRegistry containerRegistry )
		{
			// Services are shared state (and weakly subscribed to events), so one instance each.
			containerRegistry
				.RegisterSingleton<ICatalogueService, CatalogueService>()
				.RegisterSingleton<IOrderService, OrderService>()
				.RegisterSingleton<IUserService, UserService>()
				.RegisterSingleton<IUserFocusService, UserFocusService>()
				.RegisterSingleton<ISerializationService, SerializationService>()
				.RegisterSingleton<IScanSerializationService, ScanSerializationService>()
				.RegisterSingleton<IOrderPersistentSynchronizer, OrderPersistentSynchronizer>()
				.RegisterSingleton<IOrderAnalysisService, OrderAnalysisService>()
				.RegisterSingleton<IOrderToRalvirixStaffService, OrderToRalvirixStaffService>()
				.RegisterSingleton<IFtpService, FtpService>()
				.RegisterSingleton<IOutboxService, OutboxService>()
				.RegisterSingleton<IPushyInteractionsService, PushyInteractionsService>()
				.RegisterSingleton<IFileInteractionService, FileInteractionService>()
				.RegisterSingleton<IUserUiService, UserUiService>()
				.RegisterSingleton<IViewportResourcesService, ViewportResourcesService>()
				.RegisterForNavigation<RalvirixLogoBigView>()
				.RegisterForNavigation<OrderListView>()
				.RegisterForNavigation<EmptyView>()
				.RegisterForNavigation<OrderConfiguratorView>()
				.RegisterForNavigation<OrderMinimumEditorView>()
				.RegisterForNavigation<ReferenceView>()
				.RegisterDialog<ImplantConfiguratorView, ImplantConfiguratorViewModel>()
				.RegisterDialog<OrderSendDialogueView, OrderSendDialogueViewModel>()
				.RegisterDialog<LoginDialogueView, LoginDialogueViewModel>()
				.RegisterDialog<DialogueDefaultView, DialogueDefaultViewModel>()
				.RegisterDialog<UpdateView, UpdateViewModel>();
		}

		protected override void ConfigureModuleCatalog ( IModuleCatalog moduleCatalog )
		{
			moduleCatalog.AddModule<PushyInteractionsModule>();
		}

		protected override Window CreateShell ()
		{
			return Container.Resolve<MainWindow>();
		}

		protected override void OnInitialized ()
		{
			// These must exist, listening to their events, before the log-in restores the last session.
			Container.Resolve<ICatalogueService>();
			Container.Resolve<IOrderService>();
			Container.Resolve<IOrderPersistentSynchronizer>();
			Container.Resolve<IUserFocusService>();
			// The shell's regions exist now; the process tabs navigate the edit regions as they are created.
			var regionManager = Container.Resolve<IRegionManager>();
			regionManager.RegisterViewWithRegion( "ProcessTabsRegion", typeof( OrderEditProcessesView ) );
			// Its Loaded opens the log-in, so it shows once the shell is shown.
			regionManager.RegisterViewWithRegion( "ToolBarRegion", typeof( LogoutButton ) );
			if ( !UpdateAndRestart() )
				base.OnInitialized();
		}

		/// <summary>
		/// Offers the newest version the update library finds. True when it was installed and started, so this one
		/// ends.
		/// </summary>
		private bool UpdateAndRestart ()
		{
			try
			{
				var updater = new FolderUpdater( Settings.Default.UpdateFolder, typeof( App ).Assembly.GetName().Version,
					Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.LocalApplicationData ), "Ralvirix" ) );
				Version_UriAndPath newer = updater.FindNewerVersion();
				if ( newer == null )
					return false;
				var parameters = new DialogParameters();
				parameters.Add( UpdateViewModel.PARAMETER_UPDATER, updater );
				parameters.Add( UpdateViewModel.PARAMETER_TARGET_VERSION, newer );
				var result = ButtonResult.None;
				Container.Resolve<IDialogService>().ShowDialog( "UpdateView", parameters, r => result = r.Result );
				// Yes also follows a failed update; only an installed program is started.
				string program = Path.Combine( newer.Path, "Ralvirix.exe" );
				if ( result != ButtonResult.Yes || !File.Exists( program ) )
					return false;
				Process.Start( program );
				Shutdown();
				return true;
			}
			catch ( Exception ex )
			{
				ex.DealMessageError();
				return false;
			}
		}

		protected override void OnExit ( ExitEventArgs e )
		{
			Container.Resolve<IEventAggregator>().GetEvent<Shutdown>().Publish();
			base.OnExit( e );
		}
	}
}
