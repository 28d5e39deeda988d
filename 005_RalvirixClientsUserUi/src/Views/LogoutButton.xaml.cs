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
    }
}
