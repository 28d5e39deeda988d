/*
 * Main window view model that builds the window title from the application info and exposes two
 * commands. One command opens the color palette window and the other publishes the Homesick event
 * through the injected event aggregator.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Views;

namespace Ralvirix.ViewModels
{
	public class MainWindowViewModel : ViewModelBase
	{
		protected IDialogService _DialogueService;
		protected IRegionManager _RegionManager;
		protected IEventAggregator _EventAggregator;

		public string Title
		{
			get
			{
				// The title is computed again on every read, from the product name and version.
				var ver = AssemblyExtensions.GetApplicationInfo();
				return ver.ProductName + " Upload " + ver.ProductVersion;
			}
		}

		private DelegateCommand showColorPaletteCommand;
		public DelegateCommand ShowColorPaletteCommand
		{
			// The command is created on first read; each run opens a new modeless palette window.
			get => showColorPaletteCommand ?? ( showColorPaletteCommand = new DelegateCommand( () => {
				new ColorPaletteWindow().Show();
			} ) );
		}

		private DelegateCommand _CmdHome;

		public DelegateCommand CmdHome
		{
			get => _CmdHome ?? ( _CmdHome = new DelegateCommand( ExecCmdHome ) );
		}

		protected virtual void ExecCmdHome ()
		{
			// The event carries no payload, so every subscriber gets only the signal.
			_EventAggregator.GetEvent<Homesick>().Publish();
		}

		public MainWindowViewModel ( IDialogService dialogService, IRegionManager regionManager, IEventAggregator eventAggregator ) : base()
		{
			_DialogueService = dialogService;
			_RegionManager = regionManager;
			_EventAggregator = eventAggregator;
		}

		public override void Destroy ()
		{
			base.Destroy();
		}
	}
}
