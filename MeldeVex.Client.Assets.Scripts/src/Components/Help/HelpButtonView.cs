/*
 * Provides a help button whose controller opens the help page stored by Setup when clicked, and
 * can show a badge with the platform's help notification count. Setup copies the container's depth
 * and size and, if notifications are allowed, subscribes to the count and requests a refresh. The
 * click handler is added in ViewWillAppear and removed in ViewDidDisappear, and the count
 * subscription is also removed there when AllowNotification is set. The view hides the badge at
 * Init and shows it only for positive counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Help
{
    public class HelpButtonViewController : ViewController
    {
        /// <summary>
        /// Nullable page key; a null value is passed as is to UIService.ShowHelp.
        /// </summary>
        private KeyValuePair<int, HelpShiftSettings.FaqType>? HelpPageId { get; set; }

        /// <summary>
        /// Read again in ViewDidDisappear, so the unsubscription matches the subscription made in
        /// Setup.
        /// </summary>
        private bool AllowNotification { get; set; }

        protected override void ViewDidLoad()
        {
            var view = GetView<HelpButtonView>();
            view.Init();
        }

        protected override void ViewWillAppear()
        {
            HelpButtonView view = GetView<HelpButtonView>();

            view.HelpButtonClicked += HelpButtonClickedHandler;
        }

        protected override void ViewDidDisappear()
        {
            HelpButtonView view = GetView<HelpButtonView>();

            view.HelpButtonClicked -= HelpButtonClickedHandler;

            if (AllowNotification)
            {
                Cymetec.CymetecPlatform.Instance.OnHelpNotificationCountReceived -= HelpNotificationCountReceivedHandler;
            }
        }

        /// <summary>
        /// The container's width and height become the button size, and its depth becomes
        /// BaseDepth. The count refresh is requested only after the handler is attached, so the
        /// reply can reach it.
        /// </summary>
        public void Setup(KeyValuePair<int, HelpShiftSettings.FaqType>? helpPageId, UIWidget container, bool allowNotification = false, bool allowSound = true)             
        {
            HelpButtonView view = GetView<HelpButtonView>();
            HelpPageId = helpPageId;
            BaseDepth = container.depth;
            AllowNotification = allowNotification;
            view.HelpButtonSize = new Vector2(container.width, container.height);

            if (allowNotification)
            {
                Cymetec.CymetecPlatform.Instance.OnHelpNotificationCountReceived += HelpNotificationCountReceivedHandler;
                Cymetec.CymetecPlatform.Instance.UpdateHelpNotificationCount();
            }
            view.SetPlaySoundButtonActive(allowSound);
        }

        private void HelpButtonClickedHandler(object sender, EventArgs args)
        {
            Singleton<UIService>.Instance.ShowHelp(HelpPageId);
        }

        /// <summary>
        /// Passes the count to the view, which shows or hides the badge from it.
        /// </summary>
        private void HelpNotificationCountReceivedHandler(int count)
        {
            HelpButtonView view = GetView<HelpButtonView>();
            view.NotificationLabelText = count;
        }
    }

    public class HelpButtonView : View
    {
        [SerializeField]
        private UIButton _helpButton;
        [SerializeField]
        private GameObject _notificationBG;
        [SerializeField]
        private UILabel _notificationLabel;

        internal event EventHandler HelpButtonClicked;

        private PlayDefaultButtonSound ButtonSound { get; set; }

        /// <summary>
        /// The click delegate and the cached sound component are set up only when a button is
        /// assigned; the badge starts hidden either way.
        /// </summary>
        internal void Init()
        {
            if (_helpButton != null)
            {
                _helpButton.RegisterOnClickDelegateIfButtonNotNull(OnHelpButtonClicked);
                ButtonSound = _helpButton.GetComponent<PlayDefaultButtonSound>();
            }
            _notificationBG.Deactivate();         
        }

        /// <summary>
        /// Does nothing when no sound component was cached in Init.
        /// </summary>
        internal void SetPlaySoundButtonActive(bool value)
        {
            if (ButtonSound != null)
            {
                ButtonSound.enabled = value;
            }
        }

        /// <summary>
        /// For example, 0 hides the badge but still sets the label to "0"; 3 shows the badge with
        /// "3".
        /// </summary>
        internal int NotificationLabelText
        {
            set
            {
                _notificationBG.SetActive(value > 0);
                _notificationLabel.text = value.ToString();   
            }
        }

        /// <summary>
        /// The float size is cast to int, so 120.7 becomes a width of 120.
        /// </summary>
        internal Vector2 HelpButtonSize
        {
            set
            {
                UIWidget widget = _helpButton.GetComponent<UIWidget>();
                widget.width    = (int)value.x;
                widget.height   = (int)value.y;
            }
        }

        /// <summary>
        /// Tells the view system to ignore the hardware back button on this view.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        private void OnHelpButtonClicked()
        {
            HelpButtonClicked.InvokeIfNotNull(this);
        }
    }
}
