/*
 * WPF control whose SupportedScanTypes property forwards each new collection to its
 * FilesViewModel. Data flows one way: a binding or a set on the control pushes the collection into
 * the view model, and nothing here reads it back. The DataContext must already be a FilesViewModel
 * whenever the property changes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models;
using Ralvirix.Models.Editing;
using Ralvirix.Models.IO;

using Ralvirix.Clients.OrdersUi;
using Ralvirix.Clients.OrdersUi.ViewModels;

namespace Ralvirix.Clients.OrdersUi.Views
{
    /// <summary>
    /// Logique d'interaction pour FilesView.xaml
    /// </summary>
    public partial class FilesView : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty SupportedScanTypesProperty =
DependencyProperty.Register("SupportedScanTypes", typeof(ObservableCollection<ScanType>), typeof(FilesView), new PropertyMetadata(null, new PropertyChangedCallback(OnSupportedScanTypesChanged)));

        public ObservableCollection<ScanType> SupportedScanTypes
        {
            get { return (ObservableCollection<ScanType>)GetValue(SupportedScanTypesProperty); }
            set { SetValue(SupportedScanTypesProperty, value); }
        }

        /// <summary>
        /// Only registered on FilesView, so the cast of d succeeds. If the DataContext is null or
        /// not a FilesViewModel, `as` yields null and the assignment throws NullReferenceException.
        /// A null or differently typed new value is passed on as null.
        /// </summary>
        private static void OnSupportedScanTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FilesView filesView = d as FilesView;
            (filesView.DataContext as FilesViewModel).SupportedScanTypes = e.NewValue as ObservableCollection<ScanType>;
        }

        public FilesView()
        {
            this.InitializeComponent();
        }
    }
}
