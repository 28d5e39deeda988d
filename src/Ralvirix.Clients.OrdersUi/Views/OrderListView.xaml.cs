/*
 * Code-behind for the order list control, which loads its XAML and watches key presses on the main
 * list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ralvirix.Clients.OrdersUi.ViewModels;
using Ralvirix.Environment.Mvvm;

using Ralvirix.Models;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour OrderListView.xaml
    /// </summary>
    public partial class OrderListView : UserControl
    {
        public OrderListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Leaves the tunnelling key event unhandled, so the bubbling KeyDown and the list's own
        /// keyboard handling still run.
        /// </summary>
        private void _MainListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = false;
        }
    }
}
