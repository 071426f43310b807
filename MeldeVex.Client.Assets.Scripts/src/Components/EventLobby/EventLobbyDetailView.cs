/*
 * Shows the detail page for one event: its title, subtitle, description, button caption and a
 * downloaded image. It reports presses of the back and action buttons to listeners. DisplayEvent
 * fills every field and stores the event's deep link. RefreshEvent later replaces only the
 * subtitle. A press on the action button sends the stored link in EventDetailEventArgs, and Init
 * must run first because it wires that button's click.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    public class EventLobbyDetailView : View
    {
        //Setup and Events
        [SerializeField] private UILabel           _title;
        [SerializeField] private UILabel           _subtitle;
        [SerializeField] private UITexture         _detailedImage;
        [SerializeField] private UIButton          _actionButton;
        [SerializeField] private UILabel           _actionButtonText;
        [SerializeField] private UILabel           _detailedDescription;
        [SerializeField] private AnimaticCollection _animatic;
        
        internal event EventHandler BackButtonPressed;
        internal event EventHandler<EventDetailEventArgs> ActionButtonPressed;
        public override  ISkippableIntroOutro      IntroOutroAnimation => _animatic;
        public override HardwareBackButtonSupport HardwareBackButtonResponse =>
            HardwareBackButtonSupport.Respond;
        /// <summary>
        /// Holds the link from the last DisplayEvent call. It stays null until that call, so a
        /// press before it sends null.
        /// </summary>
        private string DeepLink { get; set; }

        internal void Init()
        {
            _actionButton.RegisterOnClickDelegateIfButtonNotNull(OnActionButtonPressed);
        }
        
        internal void DisplayEvent(EventModel evt, string descriptionLine)
        {
            _title.text             = evt.Title;
            _detailedDescription.text = evt.DetailsPageDescription;
            _actionButtonText.text  = evt.DetailsPageButtonText;

            DeepLink = evt.DetailsPageButtonDeepLinkUrl;
            RefreshEvent(evt, descriptionLine);
            
            // The image arrives asynchronously through a coroutine on CoEx's instance, not on this
            // view, so the callback can run after the view has gone. Unity's null check on the
            // destroyed texture widget stops it from writing to a dead object.
            CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(evt.DetailsPageImageUrl, tex =>
            {
                if (_detailedImage != null)
                {
                    _detailedImage.mainTexture = tex;
                }
            }));
        }

        /// <summary>
        /// Only the subtitle changes here. The title, description, button and image keep what
        /// DisplayEvent set.
        /// </summary>
        internal void RefreshEvent(EventModel evt, string descriptionLine)
        {
            _subtitle.text = descriptionLine;
        }
        
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }
        
        private void OnActionButtonPressed()
        {
            ActionButtonPressed.InvokeIfNotNull(this, new EventDetailEventArgs(DeepLink));
        }
    }
}
