using Prism.Events;

namespace Ralvirix.Environment.Events
{
    /// <summary>
    /// Published on logout, so services drop the customer's data they hold.
    /// </summary>
    public class ObliterateConfidentialData : PubSubEvent
    {
    }
}
