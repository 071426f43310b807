/*
 * Read-only outcome of one vowel keyboard session: why it ended and the chosen letter. The manager
 * passes a letter only for VowelSelected; otherwise it is Letter.None.
 */
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    public class VowelKeyboardResult
    {
        public VowelKeyboardResult(VowelKeyboardEndReason endReason, Letter letter = Letter.None)
        {
            EndReason = endReason;
            Letter = letter;
        }

        public VowelKeyboardEndReason EndReason { get; private set; }

        public Letter Letter { get; private set; }
    }
}
