/*
 * Code-behind of the viewport control, which forwards everything to the ViewportViewModel held in
 * its DataContext. The constructor hands the named Helix viewport and canvas to the view model,
 * and markup-wired mouse handlers pass input straight through. The BackgroundTextureUri,
 * MeshDefaultDp and TheSceneDp dependency properties push each new value into the matching view
 * model property through change callbacks. Title is only stored on the control. Access exposes the
 * view model to other code as IViewportAccess.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;
using Ralvirix.Environment.HelixExtensions;
using Ralvirix.UiShared.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralvirix.UiShared.Views
{
    public partial class ViewportView : UserControl
    {
        public ViewportView()
        {
            InitializeComponent();
            // DataContext must already hold a ViewportViewModel when the constructor runs.
            // Otherwise ViewModelOf returns null and this line throws a NullReferenceException.
            ViewModelOf(this).TheHelixViewport = TheHelixViewport;
            ViewModelOf(this).TheCanvas = TheCanvas;
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Lets the view model run its OnLoaded hook once the control is loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((DataContext as ViewportViewModel)!).OnLoaded();
        }

        // Mouse input of the viewport (wired in the markup) goes to the view model.
        private void OnPointerDown(object sender, MouseButtonEventArgs e) => ViewModelOf(this).OnPointerDown(sender, e);
        private void OnPointerUp(object sender, MouseButtonEventArgs e) => ViewModelOf(this).OnPointerUp(sender, e);
        private void OnPointerMove(object sender, MouseEventArgs e) => ViewModelOf(this).OnPointerMove(sender, e);

        public IViewportAccess Access { get { return ViewModelOf(this); } }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// There is no change callback, so the value stays on the control and never reaches the
        /// view model.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ViewportView), new PropertyMetadata(""));

        public string BackgroundTextureUri
        {
            get { return (string)GetValue(BackgroundTextureUriProperty); }
            set { SetValue(BackgroundTextureUriProperty, value); }
        }
        public static readonly DependencyProperty BackgroundTextureUriProperty =
            DependencyProperty.Register("BackgroundTextureUri", typeof(string), typeof(ViewportView), new PropertyMetadata("", OnBackgroundTextureUriChanged));

        public MeshGeometry3D MeshDefaultDp
        {
            get { return (MeshGeometry3D)GetValue(MeshDefaultDpProperty); }
            set { SetValue(MeshDefaultDpProperty, value); }
        }
        public static readonly DependencyProperty MeshDefaultDpProperty =
            DependencyProperty.Register("MeshDefaultDp", typeof(MeshGeometry3D), typeof(ViewportView), new PropertyMetadata(null, OnMeshDefaultDpChanged));

        public SceneNodeGroupModel3D TheSceneDp
        {
            get { return (SceneNodeGroupModel3D)GetValue(TheSceneDpProperty); }
            set { SetValue(TheSceneDpProperty, value); }
        }
        public static readonly DependencyProperty TheSceneDpProperty =
            DependencyProperty.Register("TheSceneDp", typeof(SceneNodeGroupModel3D), typeof(ViewportView), new PropertyMetadata(null, OnTheSceneDpChanged));

        private static void OnBackgroundTextureUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Non-string values arrive as null, and the view model's setter treats null like any
            // other value.
            ViewModelOf(d).BackgroundTextureUri = e.NewValue as string;
        }

        private static void OnMeshDefaultDpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewModelOf(d).MeshDefault = e.NewValue as MeshGeometry3D;
        }

        private static void OnTheSceneDpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing this property sets the scene to null, which detaches the old scene's child
            // handler without attaching a new one.
            ViewModelOf(d).TheScene = e.NewValue as SceneNodeGroupModel3D;
        }

        protected static ViewportViewModel ViewModelOf(DependencyObject d)
        {
            // This returns null when the DataContext is not a ViewportViewModel, and callers
            // dereference the result without checking.
            return (d as ViewportView)!.DataContext as ViewportViewModel;
        }

    }
}
