using Prism.Events;

namespace Ralvirix.Environment.Events
{
    /// <summary>
    /// A pointer action in a 3D viewport, delivered to subscribers before the viewport reads back
    /// the Radius they may have set.
    /// </summary>
    public class Pointer3DEvent : PubSubEvent<Pointer3DEventArgs>
    {
    }
}
