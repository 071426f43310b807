/*
 * Attaches and detaches click and press callbacks on NGUI buttons, with variants that do nothing
 * when the button is null. Click callbacks go into a button's onClick list of EventDelegates
 * through list extension methods. Press callbacks and VoidDelegate callbacks are combined into a
 * UIEventListener field with += or -=. RegisterHelper records each registration so a later
 * UnregisterAll can remove them together. For listener fields it keeps an accessor that returns
 * the field by reference, not the delegate value, because delegates are immutable and a stored
 * copy could not reach the field.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
    public static class ButtonExtensions {
        /// <summary>A listener's delegate field, handed back by reference so that it can be changed in place.</summary>
        public delegate ref UIEventListener.VoidDelegate VoidDelegateField();

        /// <summary>
        /// Adds onClick through the list's RegisterCallback extension; UnregisterOnClickDelegate
        /// needs the same callback to remove it.
        /// </summary>
        public static void RegisterOnClickDelegate(this UIButton button, EventDelegate.Callback onClick)
        {
            button.onClick.RegisterCallback(onClick);
        }

        public static void RegisterOnClickDelegateIfButtonNotNull(this UIButton button, EventDelegate.Callback onClick)
        {
            if (button != null)
            {
                button.RegisterOnClickDelegate(onClick);
            }
        }

        /// <summary>
        /// Goes to the UIButton held by the purchase button, so the callback lands in the same
        /// onClick list as with the UIButton overload.
        /// </summary>
        public static void RegisterOnClickDelegate(this PurchaseButton button, EventDelegate.Callback onClick)
        {
            button.Button.onClick.RegisterCallback(onClick);
        }

        public static void RegisterOnClickDelegateIfButtonNotNull(this PurchaseButton button, EventDelegate.Callback onClick)
        {
            if (button != null)
            {
                button.Button.RegisterOnClickDelegate(onClick);
            }
        }

        public static void RegisterOnPressDelegate(this UIButton button, UIEventListener.BoolDelegate onPress)
        {
            // Delegate += appends, so adding the same handler twice makes it run twice per press;
            // each -= in UnregisterOnPressDelegate removes one occurrence.
            button.GetEventListener().onPress += onPress;
        }

        public static void RegisterOnPressDelegateIfButtonNotNull(this UIButton button, UIEventListener.BoolDelegate onPress)
        {
            if (button != null)
            {
                button.RegisterOnPressDelegate(onPress);
            }
        }

        public static void RegisterCallback(ref UIEventListener.VoidDelegate voidDelegate, UIEventListener.VoidDelegate callback)
        {
            // The delegate is passed by reference, so += changes the caller's delegate.
            voidDelegate += callback;
        }

        /// <summary>
        /// Skips null buttons; otherwise isEnabled is assigned even when it already holds the
        /// value.
        /// </summary>
        public static void SafeIsEnabled(this UIButton button, bool isEnabled)
        {
            if(button != null)
            {
                button.isEnabled = isEnabled;
            }
        }

        public static void UnregisterOnClickDelegate(this UIButton button, EventDelegate.Callback onClick)
        {
            button.onClick.UnregisterCallback(onClick);
        }

        public static void UnregisterOnClickDelegateIfButtonNotNull(this UIButton button, EventDelegate.Callback onClick)
        {
            if (button != null)
            {
                button.UnregisterOnClickDelegate(onClick);
            }
        }

        public static void UnregisterOnPressDelegate(this UIButton button, UIEventListener.BoolDelegate onPress)
        {
            // If onPress was never added, -= leaves the listener unchanged; removing the last
            // handler leaves onPress null.
            button.GetEventListener().onPress -= onPress;
        }

        public static void UnregisterOnPressDelegateIfButtonNotNull(this UIButton button, UIEventListener.BoolDelegate onPress)
        {
            if (button != null)
            {
                button.UnregisterOnPressDelegate(onPress);
            }
        }

        public static void UnregisterCallback(ref UIEventListener.VoidDelegate voidDelegate, UIEventListener.VoidDelegate callback)
        {
            // As with RegisterCallback, -= reaches the caller's delegate.
            voidDelegate -= callback;
        }

        /// <summary>
        /// Records each registration so that UnregisterAll can undo all of them in one call, for
        /// example when a view is torn down.
        /// </summary>
        public class RegisterHelper
        {
            /// <summary>
            /// Both lists stay null until the matching Register overload first runs, which is why
            /// UnregisterAll checks them before looping.
            /// </summary>
            private PairList<VoidDelegateField, UIEventListener.VoidDelegate> VoidDelegatePairs { get; set; }
            private PairList<List<EventDelegate>, EventDelegate.Callback> EventDelegatePairs { get; set; }

            public void Register(VoidDelegateField voidDelegate, UIEventListener.VoidDelegate callback)
            {
                if (VoidDelegatePairs == null)
                {
                    VoidDelegatePairs = new PairList<VoidDelegateField, UIEventListener.VoidDelegate>();
                }

                // voidDelegate() is called to get the listener's field by reference, so the
                // callback is combined into that field and not into a local copy.
                RegisterCallback(ref voidDelegate(), callback);
                // The accessor itself is saved, so UnregisterAll can call it again and edit
                // whatever the field holds at that time.
                VoidDelegatePairs.Add(new KeyValuePair<VoidDelegateField, UIEventListener.VoidDelegate>(voidDelegate, callback));
            }

            public void Register(List<EventDelegate> delegateList, EventDelegate.Callback callback)
            {
                if (EventDelegatePairs == null)
                {
                    EventDelegatePairs = new PairList<List<EventDelegate>, EventDelegate.Callback>();
                }

                delegateList.RegisterCallback(callback);
                // Duplicate registrations are recorded separately, so UnregisterAll tries to
                // remove the callback once for each registration.
                EventDelegatePairs.Add(delegateList, callback);
            }

            public void RegisterOnClick(UIButton button, EventDelegate.Callback callback)
            {
                // Example: RegisterOnClick(b, f) records the pair (b.onClick, f), and
                // UnregisterAll later unregisters f from that same list.
                Register(button.onClick, callback);
            }

            /// <summary>
            /// Removes every recorded callback and then clears the records, so a second call does
            /// nothing.
            /// </summary>
            public void UnregisterAll()
            {
                if (VoidDelegatePairs != null)
                {
                    for (int i = 0; i < VoidDelegatePairs.Count; i++)
                    {
                        KeyValuePair<VoidDelegateField, UIEventListener.VoidDelegate> voidDelegatePair = VoidDelegatePairs[i];
                        // Key() is invoked again here to get a fresh reference to the field at
                        // unregister time.
                        UnregisterCallback(ref voidDelegatePair.Key(), voidDelegatePair.Value);
                    }

                    VoidDelegatePairs.Clear();
                }

                if (EventDelegatePairs != null)
                {
                    for (int i = 0; i < EventDelegatePairs.Count; i++)
                    {
                        KeyValuePair<List<EventDelegate>, EventDelegate.Callback> eventDelegatePair =
                            EventDelegatePairs[i];
                        eventDelegatePair.Key.UnregisterCallback(eventDelegatePair.Value);
                    }

                    EventDelegatePairs.Clear();
                }
            }

            /// <summary>
            /// A list of pairs rather than a dictionary, so it keeps registration order and accepts
            /// repeated keys, with a two-argument Add for convenience.
            /// </summary>
            private class PairList<T, U> : List<KeyValuePair<T, U>>
            {
                public void Add(T key, U pair)
                {
                    Add(new KeyValuePair<T, U>(key, pair));
                }
            }
        }
    }
}
