// Stand-in for HelixToolkit.SharpDX (not served): WPF viewport, its 3D elements (light, mesh model, presenter, scene host), camera, mouse args, Media3D helpers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Model.Scene;
using Vector3 = SharpDX.Vector3;
using Geometry3D = HelixToolkit.SharpDX.Core.Geometry3D;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf/SharpDX", "HelixToolkit.Wpf.SharpDX")]

namespace HelixToolkit.Wpf.SharpDX
{
    /// <summary>Viewport element without rendering: camera moves do nothing and FindHits finds nothing.</summary>
    [ContentProperty(nameof(Items))]
    public class Viewport3DX : Control
    {
        public Viewport3DX()
        {
            // The 3D items are logical children, so they inherit the viewport's DataContext.
            Items.CollectionChanged += (s, e) =>
            {
                foreach (var tNew in e.NewItems ?? new object[0]) AddLogicalChild(tNew);
            };
        }
        protected override System.Collections.IEnumerator LogicalChildren => Items.GetEnumerator();

        public static readonly DependencyProperty BackgroundTextureProperty =
            DependencyProperty.Register(nameof(BackgroundTexture), typeof(TextureModel), typeof(Viewport3DX));
        public TextureModel BackgroundTexture
        {
            get => (TextureModel)GetValue(BackgroundTextureProperty);
            set => SetValue(BackgroundTextureProperty, value);
        }
        public static readonly DependencyProperty EffectsManagerProperty =
            DependencyProperty.Register(nameof(EffectsManager), typeof(EffectsManager), typeof(Viewport3DX));
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register(nameof(Camera), typeof(Camera), typeof(Viewport3DX));

        public EffectsManager EffectsManager
        {
            get => (EffectsManager)GetValue(EffectsManagerProperty);
            set => SetValue(EffectsManagerProperty, value);
        }
        public Camera Camera
        {
            get => (Camera)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }
        /// <summary>3D children given in XAML; kept, never shown.</summary>
        public ObservableCollection<Element3D> Items { get; } = new ObservableCollection<Element3D>();

        public void ZoomExtents(double animationTime) { }
        public void ZoomExtents(Point3D center, double radius, double animationTime) { }
        public void ZoomToRectangle(Rect rectangle) { }
        public IList<HitTestResult> FindHits(Point position) => new List<HitTestResult>();
    }

    /// <summary>A 3D item of the viewport: a plain element that keeps its values; nothing is drawn.</summary>
    public abstract class Element3D : FrameworkElement
    {
        public static readonly DependencyProperty TransformProperty =
            DependencyProperty.Register(nameof(Transform), typeof(Transform3D), typeof(Element3D));
        public Transform3D Transform
        {
            get => (Transform3D)GetValue(TransformProperty);
            set => SetValue(TransformProperty, value);
        }
    }

    public class DirectionalLight3D : Element3D
    {
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register(nameof(Direction), typeof(Vector3D), typeof(DirectionalLight3D));
        public Vector3D Direction
        {
            get => (Vector3D)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }
    }

    public class MeshGeometryModel3D : Element3D
    {
        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register(nameof(Geometry), typeof(Geometry3D), typeof(MeshGeometryModel3D));
        public static readonly DependencyProperty MaterialProperty =
            DependencyProperty.Register(nameof(Material), typeof(Material), typeof(MeshGeometryModel3D));
        public Geometry3D Geometry
        {
            get => (Geometry3D)GetValue(GeometryProperty);
            set => SetValue(GeometryProperty, value);
        }
        public Material Material
        {
            get => (Material)GetValue(MaterialProperty);
            set => SetValue(MaterialProperty, value);
        }
    }

    /// <summary>Hosts a 3D element given as a value, such as a view model's scene.</summary>
    public class Element3DPresenter : Element3D
    {
        /// <summary>
        /// The content is only stored here and is never made a logical child of the presenter, so
        /// it does not inherit DataContext from it the way the viewport's Items do.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(Element3D), typeof(Element3DPresenter));
        public Element3D Content
        {
            get => (Element3D)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
    }

    public sealed class SceneNodeGroupModel3D : Element3D
    {
        public GroupNode GroupNode { get; } = new GroupNode();
    }

    public class MouseMove3DEventArgs : EventArgs
    {
        /// <summary>
        /// This stub keeps only the hit result and ignores the source, position, viewport and
        /// original input arguments, which HelixToolkit's event args expose as properties.
        /// </summary>
        public MouseMove3DEventArgs(object source, HitTestResult hitTestResult, Point position,
            Viewport3DX viewport, InputEventArgs originalInputEventArgs)
        {
            HitTestResult = hitTestResult;
        }
        public HitTestResult HitTestResult { get; }
    }

    public abstract class Camera
    {
        public Vector3D LookDirection { get; set; } = new Vector3D(0, 0, -5);
        public Vector3D UpDirection { get; set; } = new Vector3D(0, 1, 0);
    }

    public class PerspectiveCamera : Camera { }

    public static class Media3DExtension
    {
        public static Vector3D ToVector3D(this Vector3 v) => new Vector3D(v.X, v.Y, v.Z);
        public static Point3D ToPoint3D(this Vector3 v) => new Point3D(v.X, v.Y, v.Z);
        /// <summary>t1 then t2, as a new group.</summary>
        public static Transform3D AppendTransform(this Transform3D t1, Transform3D t2)
        {
            var tGroup = new Transform3DGroup();
            tGroup.Children.Add(t1);
            tGroup.Children.Add(t2);
            return tGroup;
        }
    }
}
