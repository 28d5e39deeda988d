/*
 * Code-behind for the order editor shell control. The constructor only loads its XAML content.
 */
namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour OrderEditorViewShell.xaml
    /// </summary>
    public partial class OrderEditorViewShell : System.Windows.Controls.UserControl
    {
        public OrderEditorViewShell()
        {
            this.InitializeComponent();
        }
    }
}
