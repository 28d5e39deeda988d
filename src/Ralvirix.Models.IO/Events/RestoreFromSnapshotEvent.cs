/*
 * Prism aggregator event that delivers a SnapshotBundle payload to its subscribers.
 */
using Prism.Events;

namespace Ralvirix.Models.IO.Events
{
    public class RestoreFromSnapshotEvent : PubSubEvent<SnapshotBundle>
    {
    }
}
