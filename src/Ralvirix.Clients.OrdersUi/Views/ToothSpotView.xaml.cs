/*
 * Control for one tooth spot with four dependency properties, size, icon, vertical scale and
 * angle, each with a default. A click opens a context menu that is looked up from resources by
 * key. Any error from that lookup is routed to an error extension rather than escaping the
 * handler.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Ralvirix.Clients.OrdersUi.Views;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour ToothSpotView.xaml
    /// </summary>
    public partial class ToothSpotView : UserControl
    {
        /// <summary>
        /// The default size is 20.0 when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty ToothSizeProperty = DependencyProperty.Register("ToothSize", typeof(double), typeof(ToothSpotView), new PropertyMetadata(20.0));

        public static readonly DependencyProperty ToothIconProperty = DependencyProperty.Register("ToothIcon", typeof(Image), typeof(ToothSpotView), new PropertyMetadata(null));

        /// <summary>
        /// The default is 1.0, and the angle below defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty ToothScaleYProperty = DependencyProperty.Register("ToothScaleY", typeof(double), typeof(ToothSpotView), new PropertyMetadata(1.0));

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(ToothSpotView), new PropertyMetadata(0.0));

        public Image ToothIcon
        {
            get { return (Image)GetValue(ToothIconProperty); }
            set { SetValue(ToothIconProperty, value); }
        }

        public double ToothSize
        {
            get { return (double)GetValue(ToothSizeProperty); }
            set { SetValue(ToothSizeProperty, value); }
        }
        public double ToothScaleY
        {
            get { return (double)GetValue(ToothScaleYProperty); }
            set { SetValue(ToothScaleYProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public ToothSpotView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// FindResource searches this control's resources, then its logical ancestors, then the
        /// application resources. A missing key throws an exception, which the catch below handles.
        /// </summary>
        private void OnToothClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //This pops up a context menu for the clicked tooth

                ContextMenu toothmenu = FindResource("ToothSpotTypeMenu") as ContextMenu;
                // If the resource exists but is not a ContextMenu, `as` yields null and this line
                // throws, which also lands in the catch.
                toothmenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or in opening the menu is passed to DealMessageError
                // instead of propagating out of the click handler.
                ex.DealMessageError();
            }
        }
    }
}
