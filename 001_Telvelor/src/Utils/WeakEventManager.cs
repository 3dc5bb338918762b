using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Telvelor.Utils
{
    /// <summary>
    /// Subscribes handlers to events named by string while holding the handlers' targets only
    /// weakly, so a subscription never keeps its subscriber alive. Once the subscriber is collected
    /// or the handler removed, the subscription leaves the event the next time the event is raised.
    /// </summary>
    public static class WeakEventManager
    {
        private static readonly ConditionalWeakTable<object, List<WeakHandler>> _Subscriptions = new ConditionalWeakTable<object, List<WeakHandler>>();

        public static void AddHandler<TSource, TArgs>(TSource source, string eventName, EventHandler<TArgs> handler)
        {
            var eventInfo = typeof(TSource).GetRuntimeEvent(eventName);
            // The call is built from the method alone: capturing the handler would hold its target.
            var method = handler.GetMethodInfo();
            var weakHandler = new WeakHandler(source, eventInfo, handler,
                (target, sender, e) => ((EventHandler<TArgs>)method.CreateDelegate(typeof(EventHandler<TArgs>), target))(sender, (TArgs)e));
            lock (_Subscriptions)
            {
                _Subscriptions.GetOrCreateValue(source).Add(weakHandler);
            }
            eventInfo.AddEventHandler(source, weakHandler.Forwarder);
        }

        /// <summary>
        /// Touches neither the source nor its event, so it may be called from a finalizer.
        /// </summary>
        public static void RemoveHandler<TSource, TArgs>(TSource source, string eventName, EventHandler<TArgs> handler)
        {
            lock (_Subscriptions)
            {
                List<WeakHandler> handlers;
                if (_Subscriptions.TryGetValue(source, out handlers))
                {
                    var index = handlers.FindIndex(h => h.Matches(eventName, handler));
                    if (index >= 0)
                    {
                        handlers[index].IsRemoved = true;
                        handlers.RemoveAt(index);
                    }
                }
            }
        }

        private sealed class WeakHandler
        {
            private readonly WeakReference _Source;
            private readonly EventInfo _Event;
            private readonly WeakReference _Target;
            private readonly MethodInfo _Method;
            private readonly Action<object, object, object> _Invoke;

            public WeakHandler(object source, EventInfo eventInfo, Delegate handler, Action<object, object, object> invoke)
            {
                _Source = new WeakReference(source);
                _Event = eventInfo;
                // A static handler has no target to lose.
                _Target = handler.Target == null ? null : new WeakReference(handler.Target);
                _Method = handler.GetMethodInfo();
                _Invoke = invoke;
                Forwarder = GetType().GetTypeInfo().GetDeclaredMethod("Invoke").CreateDelegate(eventInfo.EventHandlerType, this);
            }

            /// <summary>
            /// The delegate of the event's own type that is subscribed in place of the handler.
            /// </summary>
            public Delegate Forwarder { get; private set; }

            public bool IsRemoved { get; set; }

            public bool Matches(string eventName, Delegate handler)
            {
                return _Event.Name == eventName && _Method == handler.GetMethodInfo()
                    && (_Target == null ? handler.Target == null : _Target.Target == handler.Target);
            }

            private void Invoke(object sender, object e)
            {
                var target = _Target == null ? null : _Target.Target;
                if (!IsRemoved && (_Target == null || target != null))
                {
                    _Invoke(target, sender, e);
                    return;
                }

                var source = _Source.Target;
                if (source != null)
                {
                    _Event.RemoveEventHandler(source, Forwarder);
                    lock (_Subscriptions)
                    {
                        List<WeakHandler> handlers;
                        if (_Subscriptions.TryGetValue(source, out handlers))
                        {
                            handlers.Remove(this);
                        }
                    }
                }
            }
        }
    }
}
