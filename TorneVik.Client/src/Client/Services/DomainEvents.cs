/*
 * Routes domain events to handlers kept in a static map from event type to handler list. Handlers
 * arrive by assembly scan (auto handlers, created by the scan), by instance, or by wrapping a
 * delegate, and are filed under each event type they handle. Raise notifies the optional
 * EventObserver, then calls each handler for the event's compile-time type in registration order.
 * Any exception from the observer or a handler is logged and rethrown, so later handlers do not
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public static class DomainEvents
    {
        private static readonly ILogger Logger = LogManager.Instance.GetLogger("DomainEvents");
        /// <summary>
        /// A list may hold the same handler twice, since registration does not check for
        /// duplicates, and that handler is then called twice per event.
        /// </summary>
        private static readonly Dictionary<Type, List<IDomainEventHandler>> Handlers = new Dictionary<Type, List<IDomainEventHandler>>();
        public static IDomainEventObserver EventObserver;

        public static void RegisterDomainEventHandlers(params Assembly[] assemblies)
        {
            foreach (var assembly in assemblies)
            {
                // Only concrete, non-generic types implementing IDomainEventAutoHandler<> are
                // picked, and each is created through its parameterless constructor.
                var handlerTypes = assembly.GetTypes().Where(IsHandler);
                foreach (IDomainEventHandler handler in handlerTypes.Select(t => Activator.CreateInstance(t)))
                {
                    RegisterDomainEventHandler(handler, GetIDomainEventTypes(handler));
                }
            }
        }

        public static void RemoveAllHandlers()
        {
            // Clears registrations only; EventObserver stays set.
            Handlers.Clear();
        }

        /// <summary>
        /// Register a domain event handler
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler">Use a concrete instance as a key for unregistering</param>
        public static void RegisterDomainEventHandler<T>(IDomainEventHandler<T> handler)
            where T : IDomainEvent
        {
            // Auto handlers are rejected here and in the non-generic overload, which leaves the
            // assembly scan as their only way in.
            if (handler is IDomainEventAutoHandler<T>)
            {
                throw new ArgumentException("Handler should not be of type IDomainEventAutoHandler", "handler");
            }
            RegisterDomainEventHandler(handler, new[] { typeof(T) });
        }

        /// <summary>
        /// The returned wrapper is the instance to pass to UnregisterDomainEventHandler later.
        /// </summary>
        public static IDomainEventHandler<T> RegisterDomainEventHandler<T>(Action<T> action) where T : IDomainEvent
        {
            var handler = new GenericHandler<T>(action);
            RegisterDomainEventHandler(handler, new[] { typeof(T) });
            return handler;
        }

        public static void RegisterDomainEventHandler(IDomainEventHandler handler)
        {
            if (handler.GetType().GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDomainEventAutoHandler<>)))
            {
                throw new ArgumentException("Handler should not be of type IDomainEventAutoHandler", "handler");
            }

            RegisterDomainEventHandler(handler, GetIDomainEventTypes(handler));
        }

        private static void RegisterDomainEventHandler(IDomainEventHandler handler, IEnumerable<Type> types)
        {
            foreach (var type in types)
            {
                if (!Handlers.ContainsKey(type))
                {
                    Handlers[type] = new List<IDomainEventHandler>();
                }
                Handlers[type].Add(handler);
            }
        }

        public static void UnregisterDomainEventHandler<T>(IDomainEventHandler<T> handler)
            where T : IDomainEvent
        {
            UnregisterDomainEventHandler(handler, new[] { typeof(T) });
        }

        public static void UnregisterDomainEventHandler(IDomainEventHandler handler)
        {
            UnregisterDomainEventHandler(handler, GetIDomainEventTypes(handler));
        }

        private static void UnregisterDomainEventHandler(IDomainEventHandler handler, IEnumerable<Type> types)
        {
            // Remove drops only the first matching instance, and an emptied list stays in the map,
            // so Raise then finds the key but calls nothing.
            foreach (var type in types.Where(type => Handlers.ContainsKey(type)))
            {
                Handlers[type].Remove(handler);
            }
        }

        public static void Raise<T>(T args)
            where T : class, IDomainEvent
        {
            try
            {
                // The observer sees the event before any handler, even when no handler is
                // registered for its type.
                EventObserver?.OnRaise(args);
            }
            catch (Exception e)
            {
                Logger.ErrorException("Error OnRaise", e);
                throw;
            }

            // Lookup uses the static type T, so an event raised through a variable of a base type
            // reaches that base type's handlers, not those of its runtime type.
            var type = typeof(T);

            if (!Handlers.ContainsKey(type))
            {
                return;
            }

            // Copy into a list before looping, in case the collection changes
            List<IDomainEventHandler<T>> handlers = Handlers[type].Cast<IDomainEventHandler<T>>().ToList();

            foreach (var handler in handlers)
            {
                try
                {
                    EventObserver?.OnHandle(handler, args);
                }
                catch (Exception error)
                {
                    Logger.ErrorException("Error EventObserver OnHandle", error);
                    throw;
                }
                
                try
                {
                    handler.Handle(args);
                }
                catch (Exception e)
                {
                    Logger.ErrorException("Error handler Handle", e);
                    throw;
                }
            }
        }

        private static IEnumerable<Type> GetIDomainEventTypes(IDomainEventHandler handler)
        {
            // Finds every closed IDomainEventHandler<X> the handler's class implements and returns
            // each X, so one handler can be filed under several event types.
            return handler.GetType()
                .GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDomainEventHandler<>))
                .Select(i => i.GetGenericArguments()[0]);
        }

        private static bool IsHandler(Type t)
        {
            if (t.IsInterface || t.IsAbstract || t.IsGenericType)
            {
                return false;
            }

            return t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDomainEventAutoHandler<>));
        }
    }
}
