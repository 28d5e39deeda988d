/*
 * Code-behind for the minimum order editor control. It has no state or logic beyond loading its
 * XAML content.
 */
using Ralvirix.Clients.OrdersUi.Views;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Environment.Services;
using Ralvirix.Models.Orders;
using System.Windows.Controls;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour OrderMinimumEditorView.xaml
    /// </summary>
    public partial class OrderMinimumEditorView : UserControl
    {
        public OrderMinimumEditorView()
        {
            this.InitializeComponent();
        }
    }
}
