// Stand-in for Prism 8 (not served): the event aggregator and its PubSubEvent events (synchronous, strong references).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
  public interface IEventAggregator
  {
    /// <summary>One instance per event type, created on first request.</summary>
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
  }

  public class EventAggregator : IEventAggregator
  {
    private readonly Dictionary<Type, EventBase> _Events = new Dictionary<Type, EventBase>();

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
      lock (_Events)
      {
        if (!_Events.TryGetValue(typeof(TEventType), out EventBase existing))
          _Events[typeof(TEventType)] = existing = new TEventType();
        return (TEventType)existing;
      }
    }
  }

  public sealed class SubscriptionToken
  {
    internal SubscriptionToken()
    {
    }
  }

  public abstract class EventBase
  {
    private readonly List<Delegate> _Subscribers = new List<Delegate>();

    private protected SubscriptionToken AddSubscriber(Delegate action)
    {
      if (action == null)
        throw new ArgumentNullException(nameof(action));
      lock (_Subscribers)
        _Subscribers.Add(action);
      return new SubscriptionToken();
    }

    /// <summary>A snapshot, so handlers may subscribe while a publish is running.</summary>
    private protected Delegate[] Subscribers()
    {
      lock (_Subscribers)
        return _Subscribers.ToArray();
    }
  }

  public class PubSubEvent : EventBase
  {
    public SubscriptionToken Subscribe(Action action) => AddSubscriber(action);

    /// <summary>Calls every subscriber on the publisher's thread, in subscription order.</summary>
    public virtual void Publish()
    {
      foreach (Action action in Subscribers())
        action();
    }
  }

  public class PubSubEvent<TPayload> : EventBase
  {
    public SubscriptionToken Subscribe(Action<TPayload> action) => AddSubscriber(action);

    /// <summary>Calls every subscriber on the publisher's thread, in subscription order.</summary>
    public virtual void Publish(TPayload payload)
    {
      foreach (Action<TPayload> action in Subscribers())
        action(payload);
    }
  }
}
