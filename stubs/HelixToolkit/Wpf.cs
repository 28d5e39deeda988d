// Stand-in for HelixToolkit.SharpDX (not served): WPF viewport, scene host, camera, mouse args, Media3D helpers.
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

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf/SharpDX", "HelixToolkit.Wpf.SharpDX")]

namespace HelixToolkit.Wpf.SharpDX
{
    /// <summary>Viewport element without rendering: camera moves do nothing and FindHits finds nothing.</summary>
    [ContentProperty(nameof(Items))]
    public class Viewport3DX : Control
    {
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
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public void ZoomExtents(double animationTime) { }
        public void ZoomExtents(Point3D center, double radius, double animationTime = 0) { }
        public void ZoomToRectangle(Rect rectangle) { }
        public IList<HitTestResult> FindHits(Point position) => new List<HitTestResult>();
    }

    public sealed class SceneNodeGroupModel3D : FrameworkElement
    {
        public GroupNode GroupNode { get; } = new GroupNode();
    }

    public class MouseMove3DEventArgs : EventArgs
    {
        public MouseMove3DEventArgs(object source, HitTestResult hitTestResult, Point position,
            Viewport3DX viewport = null, InputEventArgs originalInputEventArgs = null)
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
