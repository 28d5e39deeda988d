/*
 * Code-behind for the order send dialogue control. The constructor only loads its XAML.
 */
namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour OrderSendDialogueView.xaml
    /// </summary>
    public partial class OrderSendDialogueView : System.Windows.Controls.UserControl
    {
        public OrderSendDialogueView()
        {
            this.InitializeComponent();
        }
    }
}
