/*
 * Table cell that shows one clue string in its serialized label.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareClueCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _clueLabel;

        internal void SetClue(string clue)
        {
            _clueLabel.SafeSetText(clue);
        }
    }
}
