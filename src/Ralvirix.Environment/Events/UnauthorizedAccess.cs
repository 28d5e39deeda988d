using Prism.Events;

namespace Ralvirix.Environment.Events
{
    /// <summary>
    /// Published when the user may no longer use the program; the shell shuts it down.
    /// </summary>
    public class UnauthorizedAccess : PubSubEvent
    {
    }
}
