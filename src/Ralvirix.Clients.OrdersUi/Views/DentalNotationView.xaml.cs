/*
 * WPF control that exposes a Jaw model and a per-quadrant enable mask as dependency properties so
 * the view can be bound to them. Changes to the model are passed on through
 * ViewModelHelper.OnModelChanged<Jaw>.
 */
using Prism.Events;
using Prism.Regions;
using Ralvirix.Clients.OrdersUi.Views;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models.Jaws;
using System.Windows;
using System.Windows.Controls;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour DentalNotationView.xaml
    /// </summary>
    public partial class DentalNotationView : UserControl
    {
        /// <summary>
        /// The default is null. Every change of Model, whether from a binding or a direct set,
        /// invokes ViewModelHelper.OnModelChanged&lt;Jaw&gt; with this control and the old and new
        /// values.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(Jaw), typeof(DentalNotationView), new PropertyMetadata(null, new PropertyChangedCallback(ViewModelHelper.OnModelChanged<Jaw>)));

        /// <summary>
        /// Le modèle est représenté par une arcade.
        /// </summary>
        public Jaw Model
        {
            get { return (Jaw)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public DentalNotationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default four-true array is created once in the metadata and shared by every instance
        /// that does not set its own. Editing an element in place therefore affects all of them and
        /// raises no change notification, so assign a new array instead.
        /// </summary>
        public static readonly DependencyProperty QuadrantEnabledProperty =
    DependencyProperty.Register("QuadrantEnabled", typeof(bool[]), typeof(DentalNotationView), new PropertyMetadata(new bool[] { true, true, true, true }));

        public bool[] QuadrantEnabled
        {
            get { return (bool[])GetValue(QuadrantEnabledProperty); }
            set { SetValue(QuadrantEnabledProperty, value); }
        }

    }
}
