using System;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public interface IDomainEventObserver
    {
        /// <summary>
        /// Called whenever any event is raised from anyone.
        /// </summary>
        void OnRaise<T>(T args) where T : class, IDomainEvent;

        /// <summary>
        /// Called whenever any handlers are dispatched to handle an event, but BEFORE any handlers actually handled the event.
        /// </summary>
        void OnHandle<T>(IDomainEventHandler<T> handler, T args) where T : class, IDomainEvent;

        /// <summary>
        /// Called when a registered callback action is invoked for an event.
        /// </summary>
        void OnAction<T>(Action<T> act, T args) where T : class, IDomainEvent;
        void OnRegisterCallback<T>(Action<T> action) where T : IDomainEvent;
        void OnUnregisterCallback<T>(Action<T> action) where T : IDomainEvent;
    }
}
