/*
 * Collects the event handler and singleton registrations made through it and undoes them on
 * Dispose, so a using block can scope them. Handlers are unregistered first, then each singleton,
 * and both lists are cleared, so a second Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public sealed class IsolatedScope : IDisposable
    {
        private readonly IList<IDomainEventHandler> _domainEventHandlers;
        private readonly IList<Action> _unregisterSingletons;

        public IsolatedScope()
        {
            _domainEventHandlers = new List<IDomainEventHandler>();
            _unregisterSingletons = new List<Action>();
        }

        public static IsolatedScope Open()
        {
            return new IsolatedScope();
        }

        public void RegisterDomainEventHandler<T>(IDomainEventHandler<T> handler) where T : IDomainEvent
        {
            _domainEventHandlers.Add(handler);
            DomainEvents.RegisterDomainEventHandler(handler);
        }

        public void RegisterSingleton<T>(T service) where T : class
        {
            CommonServiceFactory.Register(service);
            // The stored action calls Unregister<T> with no instance, so it works by type T rather
            // than by this particular service.
            _unregisterSingletons.Add(CommonServiceFactory.Unregister<T>);
        }

        public void RegisterSingleton<T>() where T : class, new()
        {
            var instance = new T();
            this.RegisterSingleton(instance);
        }

        public void Dispose()
        {
            foreach (var domainEventHandler in _domainEventHandlers)
            {
                // The non-generic overload removes the handler from every event type its class
                // handles.
                DomainEvents.UnregisterDomainEventHandler(domainEventHandler);
            }
            _domainEventHandlers.Clear();

            foreach (var unregisterSingleton in _unregisterSingletons)
            {
                unregisterSingleton();
            }
            _unregisterSingletons.Clear();
        }
    }
}
