/*
 * Represents one best-show slot in the premium tournament details. The view writes a score string
 * and a show number into its two labels and turns its highlight object on or off. The score and
 * number properties have setters only.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class TournamentDetailsShowCell : MonoBehaviour
    {
        [SerializeField] private UILabel _showScore;
        [SerializeField] private UILabel _showNumber;
        [SerializeField] private Transform _highlight;

        internal string ShowScore
        {
            set { _showScore.text = value; }
        }

        internal void Highlight(bool active)
        {
            _highlight.SafeSetActive(active);
        }

        internal int ShowNumber
        {
            set { _showNumber.text = value.ToString(); }
        }
    }
}
