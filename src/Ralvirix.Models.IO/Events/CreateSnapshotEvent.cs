/*
 * Prism aggregator event that hands a SnapshotBundle to its subscribers.
 */
using Prism.Events;

namespace Ralvirix.Models.IO.Events
{
    public class CreateSnapshotEvent : PubSubEvent<SnapshotBundle>
    {
    }
}
