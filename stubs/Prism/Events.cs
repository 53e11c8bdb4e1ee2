// Stand-in for Prism 6's Prism.Events (the event aggregator), written from the calls this program
// makes: weak subscriber references unless keepSubscriberReferenceAlive, UIThread handlers posted to
// the SynchronizationContext captured when the aggregator was built, filters run on the publishing
// thread, publishing over a snapshot of the subscribers, Unsubscribe by delegate equality.
namespace Prism.Events
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Prism's ThreadOption also has BackgroundThread, which runs a handler on a thread-pool
    /// thread; this stub offers only the publishing thread and the UI thread.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread
    }

    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    /// <summary>
    /// Hands out one event instance per event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var existing))
                {
                    existing = new TEvent { SynchronizationContext = _synchronizationContext };
                    _events.Add(typeof(TEvent), existing);
                }
                return (TEvent)existing;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription, for Unsubscribe.
    /// </summary>
    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>
        /// Prism's token is also IDisposable, and disposing it unsubscribes. This stub's token has
        /// no members, so this call is the only way to drop a subscription by its token.
        /// </summary>
        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        internal SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Delegate filter)
        {
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
            {
                throw new InvalidOperationException("A UIThread subscription needs the event aggregator to be built on the UI thread.");
            }
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(),
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                ThreadOption = threadOption,
                Context = SynchronizationContext
            };
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        internal void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var index = _subscriptions.FindIndex(s => s.Action.Matches(action));
                if (index >= 0)
                {
                    _subscriptions.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// prepare gets each live subscriber's handler and filter and returns the call to make, or
        /// null where the filter turns the payload away.
        /// </summary>
        internal void InternalPublish(Func<Delegate, Delegate, Action> prepare)
        {
            var live = new List<(Subscription subscription, Delegate action, Delegate filter)>();
            lock (_subscriptions)
            {
                foreach (var subscription in _subscriptions.ToArray())
                {
                    var action = subscription.Action.Get();
                    var filter = subscription.Filter?.Get();
                    if (action == null || (subscription.Filter != null && filter == null))
                    {
                        _subscriptions.Remove(subscription);
                        continue;
                    }
                    live.Add((subscription, action, filter));
                }
            }

            foreach (var (subscription, action, filter) in live)
            {
                var call = prepare(action, filter);
                if (call == null)
                {
                    continue;
                }
                if (subscription.ThreadOption == ThreadOption.UIThread)
                {
                    subscription.Context.Post(_ => call(), null);
                }
                else
                {
                    call();
                }
            }
        }

        private class Subscription
        {
            public SubscriptionToken Token;
            public DelegateReference Action;
            public DelegateReference Filter;
            public ThreadOption ThreadOption;
            public SynchronizationContext Context;
        }

        /// <summary>
        /// Holds a delegate, or only a weak reference to its target, so a subscription does not
        /// keep its subscriber alive.
        /// </summary>
        private class DelegateReference
        {
            private readonly Delegate _delegate;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public DelegateReference(Delegate target, bool keepReferenceAlive)
            {
                if (keepReferenceAlive || target.Target == null)
                {
                    _delegate = target;
                }
                else
                {
                    _target = new WeakReference(target.Target);
                    _method = target.Method;
                    _delegateType = target.GetType();
                }
            }

            public Delegate Get()
            {
                if (_delegate != null)
                {
                    return _delegate;
                }
                var target = _target.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }

            public bool Matches(Delegate other)
            {
                return _delegate != null
                    ? _delegate.Equals(other)
                    : ReferenceEquals(_target.Target, other.Target) && _method.Equals(other.Method);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
        {
            return Subscribe(action, false);
        }

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive)
        {
            return InternalSubscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        public void Publish()
        {
            InternalPublish((action, filter) => (Action)action);
        }

        public void Unsubscribe(Action subscriber)
        {
            InternalUnsubscribe(subscriber);
        }
    }

    /// <summary>
    /// Prism's PubSubEvent&lt;TPayload&gt; also has Unsubscribe(Action&lt;TPayload&gt;) and
    /// Contains, and this stub has neither. A typed subscription here is dropped through its token,
    /// or when its weakly held subscriber has been collected.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            return InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }

        public void Publish(TPayload payload)
        {
            InternalPublish((action, filter) =>
                filter != null && !((Predicate<TPayload>)filter)(payload)
                    ? null
                    : (Action)(() => ((Action<TPayload>)action)(payload)));
        }
    }
}
