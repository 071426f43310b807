/*
 * Wraps a VanityFrameView and turns its click and seen events into VanityFrameArgs events that
 * carry the frame currently assigned. The view's events are subscribed only between ViewDidAppear
 * and ViewWillDisappear, so nothing is forwarded while the view is hidden. Assigning Frame
 * initialises the view and looks up the frame's location; ConfigureViewState and the event
 * handlers read Frame, so Frame has to be assigned before they are used.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Constants;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Commodities;
    using MeldeVex.Client.Assets.Scripts.Services.Inventory;
    using MeldeVex.Client.Assets.Scripts.Services.Locations;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;
    using MeldeVex.Common.Models.Locations;

    /// <summary>
    /// Carries the frame to event subscribers; the frame can only be set through the constructor.
    /// </summary>
    public class VanityFrameArgs : EventArgs
    {
        public VanityFrameArgs(VanityFrame frame)
        {
            Frame = frame;
        }

        public VanityFrame Frame { get; private set; }
    }

    public class VanityFrameViewController : ViewController
    {
        private VanityFrame _frame;

        public event EventHandler<VanityFrameArgs> VanityFrameClicked;

        public event EventHandler<VanityFrameArgs> VanityFrameSeen;

        /// <summary>
        /// Filled in from the frame's LocationKey each time a frame is assigned.
        /// </summary>
        private Location Location { get; set; }

        public Transform ViewTransform
        {
            get
            {
                VanityFrameView vanityFrameView = GetView<VanityFrameView>();

                // Returns null instead of throwing when the view is gone, so callers must check
                // the result.
                return vanityFrameView.IsInvalidOrDestroyed() ? null : vanityFrameView.FrameTransform;
            }
        }

        public string Name
        {
            set
            {
                GetView<VanityFrameView>().gameObject.name = value;
            }
        }

        protected override void ViewDidAppear()
        {
            VanityFrameView vanityFrameView = GetView<VanityFrameView>();

            // Subscribing here and unsubscribing in ViewWillDisappear keeps the handler count at
            // one across repeated show and hide cycles.
            vanityFrameView.FrameClicked += FrameClickedHandler;
            vanityFrameView.FrameSeen += FrameSeenHandler;
        }

        protected override void ViewWillDisappear()
        {
            VanityFrameView vanityFrameView = GetView<VanityFrameView>();

            vanityFrameView.FrameClicked -= FrameClickedHandler;
            vanityFrameView.FrameSeen -= FrameSeenHandler;
        }

        public VanityFrame Frame
        {
            get
            {
                return _frame;
            }
            set
            {
                VanityFrameView vanityFrameView = GetView<VanityFrameView>();
                // A null frame, or a missing view, is ignored and any previously assigned frame is
                // kept.
                if (vanityFrameView == null || value == null)
                {
                    return;
                }

                _frame = value;
                // InitFrame forces the unlocked look and clears the label, so ConfigureViewState
                // has to run after this assignment for its settings to stick.
                vanityFrameView.InitFrame(_frame);
                Location = LocationService.Instance.GetLocation(_frame.LocationKey, true);
            }
        }

        public void ConfigureViewState(bool isUnlocked, bool showProgress, bool isNew)
        {
            VanityFrameView view = GetView<VanityFrameView>();
            // IsUnlocked is applied before the label is written, because unlocking clears the
            // label; in this order an unlocked frame can still show progress.
            view.IsUnlocked = isUnlocked;
            view.IsNew = isNew;

            // Reads Frame directly, so calling this before a frame is assigned dereferences null.
            VanityFrameProgress progress = Frame.GetProgress();
            if (showProgress && progress.IsValid)
            {
                string progressString = progress.GetProgressString();
                string targetString = progress.GetTargetString();
                const string noPadFormat = "{0}/{1}";

                // Long pairs are split over two lines: progress "1200" and target "5000" give 8
                // characters, and once that sum reaches the UISettings threshold the label reads
                // "1200/" above "5000"; shorter pairs stay as "1200/5000".
                string format = (progressString.Length + targetString.Length >= UISettings.VanityFrameProgressSplitMinCharacterCount) ? "{0}/\n{1}" : noPadFormat;

                view.ProgressLabel = string.Format(format, progressString, targetString);
            }
            else
            {
                view.ProgressLabel = string.Empty;
            }
        }

        public void Select(bool selected, bool marked = false)
        {
            VanityFrameView view = GetView<VanityFrameView>();
            view.Selected = selected;
            view.SelectedMarkVisible = marked;
            // Selecting clears the new badge; deselecting does not bring it back.
            if (selected)
            {
                view.IsNew = false;
            }
        }

        public float FrameScale
        {
            set
            {
                VanityFrameView view = GetView<VanityFrameView>();
                view.LocalScale = value;
            }
        }

        private void FrameClickedHandler(object sender, EventArgs eventArgs)
        {
            // A click also clears the new badge before listeners are told.
            GetView<VanityFrameView>().IsNew = false;
            VanityFrameClicked.InvokeIfNotNull(this, new VanityFrameArgs(Frame));
        }

        private void FrameSeenHandler(object sender, EventArgs eventArgs)
        {
            VanityFrameSeen.InvokeIfNotNull(this, new VanityFrameArgs(Frame));
        }
    }
}
