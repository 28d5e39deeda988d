/*
 * Main application window. Its constructor shuts the application down when UnauthorizedAccess is
 * published. It also makes Enter or Space open a closed ComboBox drop-down, for every ComboBox in
 * the process. Once the window has loaded, it maximizes itself, puts the home button in the
 * toolbar region and adds a behavior to the side navigation region.
 */
using Prism.Events;
using Prism.Modularity;
using Prism.Regions;
using Ralvirix.Environment.Events;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Services.User;
using Ralvirix.Services.User.Exceptions;
using Ralvirix.ToolBar;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ralvirix.Views
{
	public partial class MainWindow : Window
	{
		public MainWindow ( IRegionManager regionManager, IModuleManager moduleManager, IEventAggregator eventAggregator )
		{
			_moduleManager = moduleManager;
			_regionManager = regionManager;
			Loaded += OnLoaded;
			InitializeComponent();
			eventAggregator.GetEvent<UnauthorizedAccess>().Subscribe(OnUnauthorizedAccess);

			// A class handler applies to all ComboBox instances, not just those in this window,
			// and another one is added each time the constructor runs.
			EventManager.RegisterClassHandler(typeof(System.Windows.Controls.ComboBox),
				KeyDownEvent,
				new KeyEventHandler(( s, e ) =>
				{
					if(s is System.Windows.Controls.ComboBox comboBox &&
						( e.Key == Key.Enter ||
						e.Key == Key.Space ))
					{
						if(!comboBox.IsDropDownOpen)
						{
							comboBox.IsDropDownOpen = true;
							// The key is only marked handled when it opens the list, so an open
							// drop-down still gets Enter and Space as usual.
							e.Handled = true;
						}
					}
				})
			);
		}

		protected IRegionManager _regionManager;
		protected IModuleManager _moduleManager;

		protected virtual void OnUnauthorizedAccess ()
		{
			Application.Current.Shutdown();
		}

		private void OnLoaded ( object sender, RoutedEventArgs e )
		{
			WindowState = WindowState.Maximized;
			_regionManager.RegisterViewWithRegion( "ToolBarRegion", typeof( HomeButton ) );
			// This is done in Loaded because the SideNavigation region is defined in the XAML and
			// must already be registered.
			_regionManager.Regions[ "SideNavigation" ].Behaviors.Add( WorkingDestructibleRegionBehavior.BehaviorKey, new Ralvirix.Environment.Mvvm.WorkingDestructibleRegionBehavior() );
		}
	}
}
