/*
 * Code-behind for the order configurator. It gives keyboard focus to the child tagged "first" when
 * the view loads and again whenever the order service reports added orders. It also forwards
 * content width changes to the view model. The OrdersChanged subscription lasts only from Loaded
 * to Unloaded.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Services.Orders;
using Ralvirix.UiShared.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Interaction logic for OrderConfiguratorView.xaml
    /// </summary>
    public partial class OrderConfiguratorView : UserControl
    {
        #region --- PROPERTIES -----
        #region[SERVICES]
        protected IOrderService _OrderService;

        #endregion
        #region[UI]
        #endregion
        #endregion
        #region ---- CONSTRUCTION -----

        public OrderConfiguratorView(IOrderService orderService)
        {
            InitializeComponent();
            _OrderService = orderService;
            Loaded += OnLoaded;
            // The service subscription is made on Loaded and removed on Unloaded, not in the
            // constructor, so an unloaded view stops reacting to order changes.
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _OrderService.OrdersChanged -= OnOrdersChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FocusFirst();
            _OrderService.OrdersChanged += OnOrdersChanged;
        }

        private void OnContentSizeChanged(object sender, SizeChangedEventArgs e) => (DataContext as ViewModels.OrderConfiguratorViewModel)?.CmdContentSizeChanged.Execute(e.NewSize.Width);

        private void OnOrdersChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj)
        {
            // Only changes that carry new items move focus. Removals leave the focus where it is.
            if(obj.NewItems != null)
            {
                FocusFirst();
            }
        }

        protected void FocusFirst()
        {
            try
            {
                // Searches this control's visual tree for an element tagged "first". If none is
                // found, or it cannot take input, an error message is shown instead of moving
                // focus.
                IInputElement tToFocus = VisualTreeHelperEx.FindChildWithTag(this, "first") as IInputElement;
                ExceptionErrorHandling.Require(tToFocus, nameof(tToFocus));
                Keyboard.Focus(tToFocus);
            }
            catch (Exception e)
            {
                e.DealMessageError();
            }
        }
        #endregion
    }
}
