/*
 * Exposes write-only Title and Description properties that pass their text straight to two
 * serialized labels through SafeSetText, adding intro-specific text on top of the shared
 * special-destination popup view.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationIntroPopupView : SpecialDestinationBasePopupView
    {
        [UnityEngine.Header("Intro popup specific")]
        [UnityEngine.SerializeField]
        private UILabel _titleLabel;
        [UnityEngine.SerializeField]
        private UILabel _descriptionLabel;

        internal string Title
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        internal string Description
        {
            set
            {
                _descriptionLabel.SafeSetText(value);
            }
        }
    }
}
