/*
 * Shows a trait's header, body and texture, and toggles a dialogue bubble. Tapping the cell's
 * button opens the bubble, and any screen press reported by UIService's generic event handler
 * closes it. The screen-press subscription is added in Awake and removed in OnDestroy, so a
 * destroyed cell stops listening.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    [RequireComponent(typeof(UIButton))]
    public class TraitCell : MonoBehaviour
    {
        [SerializeField] private GameObject _dialogueBubble = null;
        [SerializeField] private UILabel _headerLabel = null;
        [SerializeField] private UILabel _bodyLabel = null;
        [SerializeField] private UITexture _texture = null;

        #region public interface

        /// <summary>
        /// Looked up with GetComponent on each access; RequireComponent keeps a UIButton on this
        /// object.
        /// </summary>
        private UIButton Button { get { return this.GetComponent<UIButton>(); } }
        private bool IsDialogueBubbleShowing { get { return _dialogueBubble.activeInHierarchy; } }
        #endregion public interface

        public string HeaderText { set { _headerLabel.text = value; } }
        public string BodyText { set { _bodyLabel.text = value; } }
        public Texture2D Texture { set { _texture.mainTexture = value; } }

        #region unity events

        private void Awake()
        {
            _dialogueBubble.SafeDeactivate();
            Button.RegisterOnClickDelegate(OnTraitPressed);
            Singleton<UIService>.Instance.UIGenericEventHandler.onPress += ScreenPressedHandler;
        }


        private void OnDestroy()
        {
            Singleton<UIService>.Instance.UIGenericEventHandler.onPress -= ScreenPressedHandler;
        }

        #endregion unity events


        #region private

        /// <summary>
        /// Opening is skipped when the bubble is already active in the hierarchy.
        /// </summary>
        private void OnTraitPressed()
        {
            if (IsDialogueBubbleShowing)
            {
                return;
            }

            _dialogueBubble.SafeActivate();
        }

        /// <summary>
        /// Reacts to every press anywhere, whatever the pressed object or isPressed flag, and
        /// closes the bubble only if it is showing.
        /// </summary>
        private void ScreenPressedHandler(GameObject go, bool isPressed)
        {
            if (!IsDialogueBubbleShowing)
            {
                return;
            }

            _dialogueBubble.SafeDeactivate();
        }

        #endregion private
    }
}
