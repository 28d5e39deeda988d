using System.Windows;

using Ralvirix.Clients.UserUi.ViewModels;
using Ralvirix.UiShared.Controls;

namespace Ralvirix.Clients.UserUi.Views
{
	/// <summary>
	/// Interaction logic for LogoutButton.xaml
	/// </summary>
	public partial class LogoutButton : IconButton
    {
        public LogoutButton()
        {
            // Runs after the IconButton constructor, so markup values override any set there.
            InitializeComponent();
        }

        // Loaded runs CmdLoaded, which opens the login dialog at start.
        private void OnLoaded(object sender, RoutedEventArgs e) => ((LogoutButtonViewModel)DataContext).CmdLoaded.Execute();
    }
}
