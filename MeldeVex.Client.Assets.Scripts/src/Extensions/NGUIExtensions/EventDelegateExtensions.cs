/*
 * Extension-method shorthands over NGUI's static EventDelegate.Add and Remove for callback lists,
 * and over UIEventListener.Get for any component's GameObject.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
    public static class EventDelegateExtensions {
        public static EventDelegate RegisterCallback(this List<EventDelegate> delegates, EventDelegate.Callback callback)
        {
            return EventDelegate.Add(delegates, callback);
        }

        /// <summary>
        /// Returns the result of EventDelegate.Remove, which reports whether the callback was found
        /// and removed.
        /// </summary>
        public static bool UnregisterCallback(this List<EventDelegate> delegates, EventDelegate.Callback callback)
        {
            return EventDelegate.Remove(delegates, callback);
        }

        public static UIEventListener GetEventListener(this Component component)
        {
            return UIEventListener.Get(component.gameObject);
        }
    }
}
