/*
 * Code-behind for the implant configurator control. The constructor only loads the XAML content,
 * and the class holds no state or logic of its own.
 */
using Ralvirix.Clients.OrdersUi.Views;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models.Jaws;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour ImplantConfiguratorView.xaml
    /// </summary>
    public partial class ImplantConfiguratorView : UserControl
    {
        public ImplantConfiguratorView()
        {
            this.InitializeComponent();
        }
    }
}
