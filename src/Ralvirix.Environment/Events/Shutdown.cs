using Prism.Events;

namespace Ralvirix.Environment.Events
{
    /// <summary>
    /// Published when the program exits, so services can stop their work.
    /// </summary>
    public class Shutdown : PubSubEvent
    {
    }
}
