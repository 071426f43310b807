/*
 * A labeled button whose data is a Letter, with no members of its own.
 */
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    public class VowelButton : GenericLabeledButton<Letter>
    {
    }
}
