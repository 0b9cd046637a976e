// Stand-in for the Easy.MessageHub package, which is not served: an in-process publish and subscribe hub.
using System;
using System.Collections.Generic;

namespace Easy.MessageHub
{
    public interface IMessageHub
    {
        void Subscribe<T>(Action<T> action);

        void Publish<T>(T message);

        void RegisterGlobalHandler(Action<Type, object> onMessage);
    }

    public class MessageHub : IMessageHub
    {
        private readonly List<(Type Type, Action<object> Handler)> _subscriptions = new List<(Type, Action<object>)>();
        private Action<Type, object> _globalHandler;

        public void Subscribe<T>(Action<T> action)
        {
            lock (_subscriptions)
            {
                _subscriptions.Add((typeof(T), message => action((T)message)));
            }
        }

        /// <summary>
        /// Runs the global handler, then every handler subscribed to the message's type or one of its base types.
        /// </summary>
        public void Publish<T>(T message)
        {
            _globalHandler?.Invoke(typeof(T), message);

            (Type Type, Action<object> Handler)[] subscriptions;
            lock (_subscriptions)
            {
                subscriptions = _subscriptions.ToArray();
            }

            foreach (var subscription in subscriptions)
            {
                if (subscription.Type.IsInstanceOfType(message))
                {
                    subscription.Handler(message);
                }
            }
        }

        public void RegisterGlobalHandler(Action<Type, object> onMessage)
        {
            _globalHandler = onMessage;
        }
    }
}
