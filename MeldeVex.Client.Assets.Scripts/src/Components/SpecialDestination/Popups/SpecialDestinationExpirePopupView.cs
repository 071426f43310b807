/*
 * Expire popup view: the base popup layout plus a label whose text the controller sets to say the
 * event has ended.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationExpirePopupView : SpecialDestinationBasePopupView
    {

        [Header("Expire popup specific")]
        [SerializeField]
        UILabel _eventHasEndedLabel;

        internal string EventHasEndedText { set { _eventHasEndedLabel.SafeSetText(value); } }
    }
}
