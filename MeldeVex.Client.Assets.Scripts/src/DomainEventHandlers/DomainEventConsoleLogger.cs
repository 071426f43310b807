/*
 * Implements the IDomainEventObserver hooks for raised, handled and action events and for callback
 * registration, each with an empty body. Its helpers turn a handler or action into a short text
 * label and decide for each event type whether it should be logged, leaving out UpdateEvent and
 * the types it can be assigned to.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.DomainEventHandlers
{
    public class DomainEventConsoleLogger : IDomainEventObserver
    {
        /// <summary>
        /// Static, so one list is shared by every logger instance.
        /// </summary>
        private static readonly List<string> EventLogs = new List<string>();

        public void OnRaise<T>(T args) where T : class, IDomainEvent
        {
        }

        public void OnHandle<T>(IDomainEventHandler<T> handler, T args) where T : class, IDomainEvent
        {
        }

        public void OnAction<T>(Action<T> act, T args) where T : class, IDomainEvent
        {
        }

        public void OnRegisterCallback<T>(Action<T> action) where T : IDomainEvent
        {
        }

        public void OnUnregisterCallback<T>(Action<T> action) where T : IDomainEvent
        {
        }

        private void Log(string str)
        {
        }

        public static void DumpLogToConsole()
        {
        }

        private string GetActionString<T>(Action<T> action)
        {
            // Delegate does not override ToString, so this gives the delegate's type name rather
            // than its target method.
            return action.ToString();
        }

        private string GetHandlerString<T>(IDomainEventHandler<T> handler) where T : IDomainEvent
        {
            // The label is keyed by the event type parameter and reads EventName -> HandlerName.
            return typeof(T).ShortenedName() + " -> " + handler.GetType().ShortenedName();
        }

        /// <summary>
        /// Returns false when the type can be assigned from UpdateEvent, which
        /// keeps per-frame update events out of any log.
        /// </summary>
        private bool ShouldLog(Type t)
        {
            // Because t is the receiving side, a base class or interface of UpdateEvent also gives
            // false, while a subclass of UpdateEvent gives true.
            if (t.IsAssignableFrom(typeof (UpdateEvent)))
            {
                return false;
            }

            return true;
        } 
        
        private bool ShouldLog<T>() where T: class, IDomainEvent
        {
            return ShouldLog(typeof(T));
        }
    }
}
