/*
 * Holds the state that a Helix SharpDX viewport binds to: effects, default mesh and material,
 * scene graph, camera, light direction, background texture and a translucent sphere used as a
 * pointer marker. The view hands it the Viewport3DX and Canvas and routes mouse down, move and up
 * events here. Each event is hit-tested against the viewport, wrapped in a Pointer3DEventArgs and
 * published as Pointer3DEvent through the Prism event aggregator, and the marker is moved to the
 * hit point. A 40 ms TickProvider tick steers the light from the camera and re-arms move handling.
 * The camera is reframed when MeshDefault changes, when a scene is set or gains a child, or when
 * the reset command runs.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Model.Scene;
using HelixToolkit.SharpDX.Core.Shaders;
using HelixToolkit.Wpf.SharpDX;
using Prism.Events;
using Prism.Regions;
using SharpDX;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;
using Shortcuts = System.Windows.Input.Key;

using Prism.Commands;
using Transform3D = System.Windows.Media.Media3D.Transform3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;
using Material = HelixToolkit.Wpf.SharpDX.Material;
using DiffuseMaterial = HelixToolkit.Wpf.SharpDX.DiffuseMaterial;

using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Environment.Services;

using Ralvirix.Environment.HelixExtensions;

namespace Ralvirix.UiShared.ViewModels
{
    public class ViewportViewModel : ViewModelBase, IViewportAccess
    {
        public EffectsManager TheEffectsManager { get; }

        private MeshGeometry3D? _MeshDefault = null;
        public MeshGeometry3D? MeshDefault
        {
            get
            {
                return _MeshDefault;
            }
            set
            {
                SetProperty(ref _MeshDefault, value);
            }
        }
        private Material? _MaterialDefault = null;
        public Material? MaterialDefault
        {
            get
            {
                return _MaterialDefault;
            }
            protected set
            {
                SetProperty(ref _MaterialDefault, value);
            }
        }

        public DiffuseMaterial PointerMaterial
        {
            get
            {
                return _PointerMaterial;
            }
            protected set
            {
                SetProperty(ref _PointerMaterial, value);
            }
        }
        private DiffuseMaterial _PointerMaterial = new DiffuseMaterial();

        public Vector3D LightDirection
        {
            get
            {
                return _LightDirection;
            }
            protected set
            {
                SetProperty(ref _LightDirection, value);
            }
        }
        private Vector3D _LightDirection = new Vector3D(0, -1, 0);

        /// <summary>
        /// A single perspective camera is created with the instance and is never replaced. OnTick
        /// reads its directions to steer the light.
        /// </summary>
        public HelixToolkit.Wpf.SharpDX.Camera TheCamera { get; } = new HelixToolkit.Wpf.SharpDX.PerspectiveCamera();

        private DelegateCommand? _CmdResetCamera = null;
        public DelegateCommand CmdResetCamera
        {
            get
            {
                // The command is created on the first read and then reused.
                return _CmdResetCamera ??= new DelegateCommand(ExecCmdResetCamera);
            }
        }

        private Viewport3DX? _Viewport;
        public Viewport3DX? TheHelixViewport { get => _Viewport; set => _Viewport = value; }
        /// <summary>
        /// Returns the same field with the null warning suppressed. It stays null until the view
        /// assigns TheHelixViewport.
        /// </summary>
        public Viewport3DX TheViewport => TheHelixViewport!;

        private TextureModel? _BackgroundTexture;
        public TextureModel? BackgroundTexture
        {
            get
            {
                return _BackgroundTexture;
            }
            protected set
            {
                SetProperty(ref _BackgroundTexture, value);
            }
        }
        private string? _BackgroundTextureUri = null;
        public string? BackgroundTextureUri
        {
            get
            {
                return _BackgroundTextureUri;
            }
            set
            {
                // SetProperty returns false for an unchanged value, so setting the same URI again
                // does not reload the texture.
                if (!SetProperty(ref _BackgroundTextureUri, value))
                {
                    return;
                }
                // Any exception in this block, such as one from parsing a null or relative URI
                // string or from a missing resource, goes to DealMessageError. BackgroundTexture
                // then keeps its previous value.
                try
                {
                    Stream? tStream = Application.GetResourceStream(new Uri(value!))?.Stream;
                    tStream.Require(nameof(tStream));
                    BackgroundTexture = new TextureModel(tStream!);
                }
                catch(System.Exception tException)
                {
                    tException.DealMessageError();
                }
            }
        }

        /// <summary>
        /// Until the first hit, the marker sits 10 units along z.
        /// </summary>
        private Transform3D _PointerTransform = new TranslateTransform3D(0, 0, 10);
        public Transform3D PointerTransform
        {
            get
            {
                return _PointerTransform;
            }
            set
            {
                SetProperty(ref _PointerTransform, value);
            }
        }

        private MeshGeometry3D? _PointerMesh;
        public MeshGeometry3D? PointerMesh
        {
            get
            {
                return _PointerMesh;
            }
            protected set
            {
                SetProperty(ref _PointerMesh, value);
            }
        }

        private SceneNodeGroupModel3D _TheScene = new SceneNodeGroupModel3D();
        public SceneNodeGroupModel3D TheScene
        {
            get
            {
                return _TheScene;
            }
            set
            {
                // The old scene is captured before SetProperty overwrites the field, so its
                // handler can be detached afterwards.
                var tOldScene = _TheScene;

                if (!SetProperty(ref _TheScene, value))
                {
                    return;
                }
                OnSceneChanged(tOldScene, value);
            }
        }

        private Canvas? _TheCanvas;
        public Canvas? TheCanvas
        {
            get
            {
                return _TheCanvas;
            }
            set
            {
                SetProperty(ref _TheCanvas, value);
            }
        }

        public ViewportViewModel(IRegionManager regionManager, IViewportResourcesService viewportResourcesService, IEventAggregator eventAggregator)
        {
            TheEffectsManager = viewportResourcesService.EffectsManagerDefault;
            _EventAggregator = eventAggregator;
            MaterialDefault = viewportResourcesService.MaterialPhongVertexColors;
            // Green with alpha 0.1, which makes the pointer sphere translucent.
            PointerMaterial.DiffuseColor = new SharpDX.Color4(0, 1, 0, 0.1f);
            // The same handler and interval pair is removed in Destroy.
            TickProvider.Instance.Add(OnTick, TickProvider.INTERVAL_40_MS);
            // The model listens to its own property changes so that a new MeshDefault triggers
            // camera framing.
            this.PropertyChanged += OnThisPropertyChanged;
            // The initial scene is watched as a replacing one is, from TheScene's setter.
            _TheScene.GroupNode.ChildNodeAdded += OnSceneChildAdded;
            MeshBuilder tMeshBuilder = new MeshBuilder();
            // A unit sphere with 32 by 32 segments. UpdateVisiblePointer scales it to the event
            // radius.
            tMeshBuilder.AddSphere(SharpDX.Vector3.Zero, 1, 32, 32);
            PointerMesh = tMeshBuilder.ToMeshGeometry3D();
        }

        private void OnSceneChildAdded(object? sender, GroupNodeBase.OnChildNodeChangedArgs? e)
        {
            // Both the sender and the arguments are ignored. Any added child causes a reframe.
            OperateCameraAuto();
        }

        protected virtual void OnThisPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MeshDefault))
            {
                OperateCameraAuto();
            }
        }

        void OnSceneChanged(SceneNodeGroupModel3D? pFrom, SceneNodeGroupModel3D? pTo)
        {
            if (pFrom != null)
            {
                pFrom.GroupNode.ChildNodeAdded -= OnSceneChildAdded;
            }
            // After subscribing, the scene is framed at once because the new scene may already
            // hold children.
            if (pTo != null)
            {
                pTo.GroupNode.ChildNodeAdded += OnSceneChildAdded;
                OnSceneChildAdded(this, null);
            }
        }

        #region ViewportActions

        private void ExecCmdResetCamera()
        {
            OperateCameraAuto();
        }

        #endregion

        public void OnPointerDown(object pSender, MouseButtonEventArgs pArgs)
        {
            // Only a left-button press starts a hold. Other presses are left unhandled.
            if (pArgs.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            _PointerHeld = true;

            Pointer3DEventArgs tEventData = MouseEventToPointer3DEvent(
                pSender,
                pArgs,
                ePointer3DAction.HoldStart
            );
            // The mesh under the pointer at press time is stored so that later moves can report
            // HitMeshChanged. It is null if nothing was hit or the hit geometry is not a
            // MeshGeometry3D.
            _PointerHeld_StartHitMesh = tEventData.HitData.HitTestResult?.Geometry as MeshGeometry3D;

            _EventAggregator.GetEvent<Pointer3DEvent>().Publish(tEventData);
            UpdateVisiblePointer(tEventData);

            pArgs.Handled = true;
        }

        public void OnPointerUp(object pSender, MouseButtonEventArgs pArgs)
        {
            // A release with no hold in progress is ignored and left unhandled. Any button release
            // ends a hold.
            if (!_PointerHeld)
            {
                return;
            }
            _PointerHeld = false;
            _PointerHeld_StartHitMesh = null;
            // HoldLeave is published without moving the pointer marker.
            _EventAggregator.GetEvent<Pointer3DEvent>().Publish(MouseEventToPointer3DEvent(
                pSender,
                pArgs,
                ePointer3DAction.HoldLeave
            ));

            pArgs.Handled = true;
        }

        public void OnPointerMove(object sender, MouseEventArgs pArgs)
        {
            // The flag starts false and is only set by OnTick, so moves before the first tick are
            // dropped. After that, at most one move is published per 40 ms tick.
            if (!_UiLoopExecutedAfterPointerMove)
            {
                return;
            }
            _UiLoopExecutedAfterPointerMove = false;
            Pointer3DEventArgs tEventData = MouseEventToPointer3DEvent(
                sender,
                pArgs,
                _PointerHeld
                    ? ePointer3DAction.HoldMove
                    : ePointer3DAction.HoverMove
            );
            if (_PointerHeld)
            {
                // This is true whenever the geometry under the pointer differs from the one at
                // press time. That includes moving off all geometry, or onto a mesh after a press
                // that hit nothing.
                tEventData.HitMeshChanged = tEventData.HitData.HitTestResult?.Geometry != _PointerHeld_StartHitMesh;
            }
            _EventAggregator.GetEvent<Pointer3DEvent>().Publish(tEventData);
            UpdateVisiblePointer(tEventData);

            pArgs.Handled = true;
        }



        /// <summary>
        /// Set by a left press and cleared by any release. It selects HoldMove or HoverMove for
        /// moves.
        /// </summary>
        protected bool _PointerHeld = false;
        protected MeshGeometry3D? _PointerHeld_StartHitMesh;
        protected bool _UiLoopExecutedAfterPointerMove;
        protected IEventAggregator _EventAggregator;
        protected HitTestResult? _LastHitTestResult;

        protected Pointer3DEventArgs MouseEventToPointer3DEvent(object pSender, MouseEventArgs pArgs, ePointer3DAction pAction)
        {
            Point tPointRelativeToViewport = pArgs.GetPosition(TheHelixViewport);
            // Only the first hit is used. When nothing is under the pointer, it is null.
            HitTestResult? tPointed = TheHelixViewport.FindHits(tPointRelativeToViewport).
                FirstOrDefault();
            MouseMove3DEventArgs tCoreArgs = new MouseMove3DEventArgs(
                pSender,
                tPointed,
                tPointRelativeToViewport,
                TheHelixViewport,
                pArgs
            );

            return new Pointer3DEventArgs(pAction, tCoreArgs, this);
        }

        protected void UpdateVisiblePointer(Pointer3DEventArgs pEventArgs)
        {
            // On a miss, the marker keeps its last transform.
            if (pEventArgs.HitData.HitTestResult != null)
            {
                // The unit sphere is scaled to the event's Radius and moved to the hit point. For
                // example, Radius 2 at a hit of (1, 0, 3) gives a sphere of radius 2 centred
                // there.
                PointerTransform = new ScaleTransform3D(pEventArgs.Radius, pEventArgs.Radius, pEventArgs.Radius).
                    AppendTransform(
                        new TranslateTransform3D(
                            pEventArgs.HitData.HitTestResult.PointHit.ToVector3D()
                        )
                    );
            }
        }



        /// <summary>
        /// An empty hook for subclasses, called from the view's Loaded handler.
        /// </summary>
        public virtual void OnLoaded() // Invoked from the view
        {
        }

        protected void OperateCameraAuto()
        {
            // A null scene makes this comparison false. With content, everything is fitted first
            // and then the view zooms to the central rectangle. For an 800 by 600 viewport that
            // rectangle starts at (200, 150) and is 400 by 300, which roughly doubles the
            // magnification.
            if (TheScene?.GroupNode.ItemsCount > 0)
            {
                TheHelixViewport!.ZoomExtents(0);
                Rect tRect = new Rect(
                    0.25f * TheHelixViewport!.RenderSize.Width, 0.25f * TheHelixViewport.RenderSize.Height,
                    0.5f * TheHelixViewport.RenderSize.Width, 0.5f * TheHelixViewport!.RenderSize.Height);
                TheHelixViewport!.ZoomToRectangle(tRect);
                return;
            }
            // With no scene content and no default mesh, the camera is left untouched.
            if (MeshDefault == null)
            {
                return;
            }
            // The camera centres on the mesh's bounding sphere, using half its radius so the mesh
            // fills more of the view, with no animation time.
            TheHelixViewport!.ZoomExtents(MeshDefault!.BoundingSphere.Center.ToPoint3D(), MeshDefault.BoundingSphere.Radius * 0.5f, 0);
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Averages the look direction with the camera's down direction. For example, look (0,
            // 0, -1) and up (0, 1, 0) give (0, -0.5, -0.5).
            LightDirection = ((-TheCamera.UpDirection + TheCamera.LookDirection) * 0.5f);
            // Re-arms OnPointerMove so the next move event is processed.
            _UiLoopExecutedAfterPointerMove = true;
        }

        public override void Destroy()
        {
            TickProvider.Instance.Remove(OnTick, TickProvider.INTERVAL_40_MS);
            base.Destroy();
        }
    }
}
