/*
 * Event arguments for a continue press, carrying a flag for opening souvenirs that stays settable
 * after construction.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class ContinuePressedEventArgs : EventArgs {
        public ContinuePressedEventArgs(bool openSouvenirs) {
            IsOpenSouvenirs = openSouvenirs;
        }

        public bool IsOpenSouvenirs { get; set; }
    }
}
