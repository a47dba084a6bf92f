// Stand-in for Prism's event aggregator: one event object per event type; a subscriber is called on the publisher's
// thread, or with ThreadOption.UIThread through the SynchronizationContext that the aggregator was created on.
// A filter decides per payload.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>()
            where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>()
            where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = context };
                    events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }

    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        private readonly List<(SubscriptionToken Token, ThreadOption Option, Action<object> Action)> subscriptions = new List<(SubscriptionToken, ThreadOption, Action<object>)>();

        internal SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(ThreadOption option, Action<object> action)
        {
            var token = new SubscriptionToken();
            lock (subscriptions)
            {
                subscriptions.Add((token, option, action));
            }

            return token;
        }

        protected void InternalPublish(object payload)
        {
            List<(SubscriptionToken Token, ThreadOption Option, Action<object> Action)> current;
            lock (subscriptions)
            {
                current = subscriptions.ToList();
            }

            foreach (var (_, option, action) in current)
            {
                switch (option)
                {
                    // Prism always posts UIThread subscribers to the captured context and throws
                    // when they subscribe if the aggregator had no context; this stub calls them
                    // directly when it is already on that context or has none.
                    case ThreadOption.UIThread when SynchronizationContext != null && SynchronizationContext.Current != SynchronizationContext:
                        SynchronizationContext.Post(_ => action(payload), null);
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) =>
            InternalSubscribe(threadOption, _ => action());

        public virtual void Publish() => InternalPublish(null);
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        /// <summary>
        /// keepSubscriberReferenceAlive is ignored and every subscriber is held strongly, unlike
        /// Prism, which keeps only a weak reference when it is false.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter) =>
            InternalSubscribe(threadOption, payload =>
            {
                if (filter == null || filter((TPayload)payload))
                {
                    action((TPayload)payload);
                }
            });

        public virtual void Publish(TPayload payload) => InternalPublish(payload);
    }
}
