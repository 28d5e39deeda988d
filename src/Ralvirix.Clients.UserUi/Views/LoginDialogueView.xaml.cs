using System.Windows.Controls;

namespace Ralvirix.Clients.UserUi.Views
{
	/// <summary>
	/// Interaction logic for LoginDialogueView.xaml
	/// </summary>
	public partial class LoginDialogueView : UserControl
    {
        public LoginDialogueView()
        {
            // Loads the layout from LoginDialogueView.xaml; without it the panel shows nothing.
            InitializeComponent();
        }
    }
}
