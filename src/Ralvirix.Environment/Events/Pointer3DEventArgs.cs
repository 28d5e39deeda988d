using HelixToolkit.Wpf.SharpDX;
using Ralvirix.Environment.HelixExtensions;

namespace Ralvirix.Environment.Events
{
    public enum ePointer3DAction { HoverMove, HoldStart, HoldMove, HoldLeave }

    public class Pointer3DEventArgs
    {
        public Pointer3DEventArgs(ePointer3DAction pAction, MouseMove3DEventArgs pHitData, IViewportAccess pViewport)
        {
            Action = pAction;
            HitData = pHitData;
            Viewport = pViewport;
        }

        public ePointer3DAction Action { get; }

        public MouseMove3DEventArgs HitData { get; }

        public IViewportAccess Viewport { get; }

        /// <summary>
        /// True when a held pointer has moved onto another mesh than the one it was pressed on.
        /// </summary>
        public bool HitMeshChanged { get; set; }

        /// <summary>
        /// Radius of the pointer marker; a subscriber may change it.
        /// </summary>
        public double Radius { get; set; } = 1.0;
    }
}
