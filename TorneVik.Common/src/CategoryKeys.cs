/*
 * Holds string constants for commodity category keys, each value equal to its field name. Being
 * const, the values are copied into calling assemblies at compile time, so a changed value reaches
 * callers only once they are rebuilt.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    public static class CategoryKeys
    {
        public const string IAPCurrency = "IAPCurrency";
        public const string Coins = "Coins";
        public const string PowerUps = "PowerUps";
        public const string Advertisements = "Advertisements";
        public const string Achievements = "Achievements";
        public const string MachineUnlocks = "MachineUnlocks";
        /// <summary>
        /// MachineUnlockKeys differs from MachineUnlocks only by its suffix, so a typo silently
        /// yields the other key.
        /// </summary>
        public const string MachineUnlockKeys = "MachineUnlockKeys";
        public const string Tournaments = "Tournaments";
        public const string Energy = "Energy";
        public const string Themes = "Themes";
        public const string Scratchers = "Scratchers";
        public const string EventCurrency = "EventCurrency";
        public const string VanityDice = "VanityDice";
        public const string DiamondDice = "DiamondDice"; // Diamond Dice on Scratchers (Scratchers V2)
        public const string VanityFrames = "VanityFrames";
    }
}
