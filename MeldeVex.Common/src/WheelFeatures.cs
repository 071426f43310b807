/*
 * Names three features as string constants and gathers all of them in Features, a read-only list
 * that callers can enumerate or search.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MeldeVex.Common 
{
    public static class WheelFeatures
    {
        public const string VanityFrameUpdate = "VanityFrameUpdate";
        public const string ServersideEmailRewards = "ServersideEmailRewards";
        public const string PrizeBoxPrizes = "PrizeBoxPrizes";

        public static readonly ReadOnlyCollection<string> Features = new ReadOnlyCollection<string>(new List<string>() { VanityFrameUpdate, ServersideEmailRewards, PrizeBoxPrizes });
    }
}
