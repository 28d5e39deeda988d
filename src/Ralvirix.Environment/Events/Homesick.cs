using Prism.Events;

namespace Ralvirix.Environment.Events
{
    /// <summary>
    /// Published when the user asks to go home, away from any order.
    /// </summary>
    public class Homesick : PubSubEvent
    {
    }
}
