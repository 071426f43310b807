/*
 * Round kinds. TossUp is marked obsolete as an error, so any use of it fails to build.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Enums.Round
{
    public enum RoundType
    {
        [Obsolete("toss up has been removed", true)]
        TossUp,
        Standard,
        Bonus,
    }
}
