/*
 * Links an expandable content provider with its container view. Init subscribes to the content's
 * resize and config events. Once the view is loaded, it pushes the header and toggle settings and
 * the expanded flag into the view and schedules a later resize. Toggle presses flip the expanded
 * flag and pass it to both view and content, while header presses go straight to the content.
 * Button handlers are attached when the view appears and detached before it disappears.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class ExpandableContainerViewController : ViewController
    {
        public event EventHandler ContentResized;
        public event EventHandler ContentMinimized;

        public IExpandableContent ExpandableContent { get; private set; }
        public bool Expanded { get; private set; }

        public Transform ContainerTopTransform
        {
            get
            {
                ExpandableContainerView expandableView = GetView<ExpandableContainerView>();
                return expandableView.ContainterTopPointTransform;
            }
        }

        public Transform ContentRoot
        {
            get
            {
                ExpandableContainerView expandableView = GetView<ExpandableContainerView>();
                return expandableView.ContentRoot;
            }
        }

        public void Init(IExpandableContent expandableContent, string customCollapsedButtonText = null, string customExpandedButtonText = null)
        {
            this.ExpandableContent = expandableContent;
            // Subscribed before the view loads; the handlers null-check the view, so events
            // arriving early are still handled.
            this.ExpandableContent.ContentResized += ContentResizedHandler;
            this.ExpandableContent.ContainerConfigChanged += HeaderChangedHandler;
            
            ExecuteWhenLoaded(() => 
            {
                ExpandableContainerView view = GetView<ExpandableContainerView>();
                
                // Custom toggle texts apply only when both are non-empty. Otherwise the view keeps
                // its own labels.
                if (!string.IsNullOrEmpty(customCollapsedButtonText) && !string.IsNullOrEmpty(customExpandedButtonText))
                {
                    view.SetToggleButtonText(customCollapsedButtonText, customExpandedButtonText);
                }
                
                UpdateContainerState();
                this.UpdateExpandedState();
                // A further resize runs after a wait via CoEx. The Unity null check skips it if
                // the view has been destroyed by then.
                CoEx.WaitAndCallback(CoEx.Instance, 1, () => 
                {
                    if (view != null) 
                    {
                        view.ResizeContainers();
                    }
                });
            });
        }

        /// <summary>
        /// Collapses and pushes that state to both view and content without raising
        /// ContentMinimized.
        /// </summary>
        public void Reset()
        {
            this.Expanded = false;
            this.UpdateExpandedState();
        }

        protected override void ViewDidAppear()
        {
            ExpandableContainerView view = GetView<ExpandableContainerView>();
            // Removed again in ViewWillDisappear. The pair must stay balanced, since a second
            // subscription would make each press run twice.
            view.ToggleButtonPressed += ToggleButtonPressedHandler;
            view.HeaderButtonPressed += HeaderButtonPressedHandler;

        }

        protected override void ViewWillDisappear()
        {
            ExpandableContainerView view = GetView<ExpandableContainerView>();
            view.ToggleButtonPressed -= ToggleButtonPressedHandler;
            view.HeaderButtonPressed -= HeaderButtonPressedHandler;
        }

        /// <summary>
        /// Relayouts the view and reapplies the content's config, and only then raises
        /// ContentResized for outer listeners.
        /// </summary>
        private void ContentResizedHandler(object sender, EventArgs eventArgs)
        {
            ExpandableContainerView view = GetView<ExpandableContainerView>();
            if (view != null)
            {
                view.ResizeContainers();
            }

            UpdateContainerState();
            this.ContentResized.InvokeIfNotNull(this);
        }

        private void HeaderChangedHandler(object sender, EventArgs e)
        {
            this.UpdateContainerState();
        }

        private void ToggleButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            this.Expanded = !this.Expanded;
            this.UpdateExpandedState();

            // ContentMinimized fires only on collapse, after view and content already show the
            // collapsed state.
            if (!this.Expanded)
            {
                this.ContentMinimized.InvokeIfNotNull(this);
            }
        }

        private void HeaderButtonPressedHandler(object sender, EventArgs e)
        {
            if (ExpandableContent != null)
            {
                ExpandableContent.ContainerHeaderButtonPressed();
            }
        }

        /// <summary>
        /// Each target is null-checked, so this can run before the view loads or without content.
        /// </summary>
        private void UpdateExpandedState()
        {
            ExpandableContainerView containerView = GetView<ExpandableContainerView>();
            if (containerView != null)
            {
                containerView.Expanded = this.Expanded;
            }

            if (this.ExpandableContent != null)
            {
                this.ExpandableContent.Expand(this.Expanded);
            }
        }

        private void UpdateContainerState()
        {
            ExpandableContainerView containerView = GetView<ExpandableContainerView>();
            if (containerView != null && ExpandableContent != null)
            {
                // ToggleButtonState goes first, because its setter may trigger a relayout when the
                // toggle's visibility changes.
                ExpandableContainerConfig config = ExpandableContent.ContainerConfig;
                containerView.ToggleButtonState = config.ToggleButtonState;
                containerView.HeaderText = config.HeaderTitleText;
                containerView.HeaderTextPositionCentered = config.HeaderTitlePositionCentered;
                containerView.HeaderButtonState = config.HeaderButtonState;
                containerView.HeaderButtonText = config.HeaderButtonText;
            }
        }

        public void PlayIntroAnimation(Action onComplete = null)
        {
            var view = GetView<ExpandableContainerView>();
            // A missing or destroyed view still completes the callback.
            if (!view.IsInvalidOrDestroyed())
            {
                view.PlayIntroAnimations(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }

        }
    }
}
