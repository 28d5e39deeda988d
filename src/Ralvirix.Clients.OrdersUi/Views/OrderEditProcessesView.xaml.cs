/*
 * Code-behind that passes the process tab container's width to its view model, first when the view
 * loads and then on each size change of the tabs.
 */
using Ralvirix.Clients.OrdersUi.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Interaction logic for OrderEditProcessesView.xaml
    /// </summary>
    public partial class OrderEditProcessesView : UserControl
    {
        #region --- PROPERTIES -----

        #region[UI]
        #endregion
        #endregion
        #region ---- CONSTRUCTION -----
        public OrderEditProcessesView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Sends the width the tabs already have once loading completes, so the view model starts
        /// with a width before any resize happens.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as OrderEditProcessesViewModel)?.OnContainerSizeChanged(_ProcessTabs.ActualWidth);
        }

        /// <summary>
        /// Later resizes go through the command rather than the direct method used on load.
        /// </summary>
        private void OnProcessTabsSizeChanged(object sender, SizeChangedEventArgs e) => (DataContext as OrderEditProcessesViewModel)?.CmdTabContainerSizeChanged.Execute(e.NewSize.Width);
        #endregion
    }
}
