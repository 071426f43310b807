using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Clue
{
    /// <summary>
    /// The clue banner over the board: the puzzle's category, in a label that can be hidden while
    /// the banner itself stays up.
    /// </summary>
    public class ClueView : View
    {
        [SerializeField] private UILabel _clueLabel;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        public void SetClue(string clue)
        {
            _clueLabel.text = clue ?? string.Empty;
        }

        public void SetLabelIsVisible(bool visible)
        {
            _clueLabel.SafeSetActive(visible);
        }
    }
}
