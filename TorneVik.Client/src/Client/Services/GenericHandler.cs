/*
 * Wraps a delegate as a handler instance, so DomainEvents can register and later unregister it
 * like any other handler.
 */
using System;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    internal class GenericHandler<T> : IDomainEventHandler<T> where T : IDomainEvent
    {
        internal Action<T> Callback;

        internal GenericHandler(Action<T> callback)
        {
            Callback = callback;
        }

        public void Handle(T evt)
        {
            Callback(evt);
        }
    }
}
