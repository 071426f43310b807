/*
 * A ScriptableObject asset holding one upgradable slice definition per slice kind, covering money,
 * bankrupt, lose turn, free spin, prize, three metal tiers, free play, multiplier, three-in-one,
 * surprise and six league slices. Each entry carries its own base look plus any upgrades chosen by
 * active buff categories through GetSliceDefinition.
 */
using UnityEngine;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class SliceDefinitionCollection : ScriptableObject
    {
        public UpgradableSliceDefinition Money;
        public UpgradableSliceDefinition Bankrupt;
        public UpgradableSliceDefinition LoseTurn;
        public UpgradableSliceDefinition FreeSpin;
        public UpgradableSliceDefinition Prize;
        public UpgradableSliceDefinition Bronze;
        public UpgradableSliceDefinition Silver;
        public UpgradableSliceDefinition Gold;
        public UpgradableSliceDefinition FreePlay;
        public UpgradableSliceDefinition Multiplier;
        public UpgradableSliceDefinition ThreeInOne;
        public UpgradableSliceDefinition Surprise;
        public UpgradableSliceDefinition BrassLeague;
        public UpgradableSliceDefinition BronzeLeague;
        public UpgradableSliceDefinition SilverLeague;
        public UpgradableSliceDefinition GoldLeague;
        public UpgradableSliceDefinition PlatinumLeague;
        public UpgradableSliceDefinition DiamondLeague;

        /// <summary>
        /// Filling every field here means a newly created asset starts with all eighteen entries
        /// present as empty definitions rather than null, so each can be edited and read without a
        /// null check until one is cleared.
        /// </summary>
        public SliceDefinitionCollection ()
        {
            Money = new UpgradableSliceDefinition();
            Bankrupt = new UpgradableSliceDefinition();
            LoseTurn = new UpgradableSliceDefinition();
            FreeSpin = new UpgradableSliceDefinition();
            Prize = new UpgradableSliceDefinition();
            Bronze = new UpgradableSliceDefinition();
            Silver = new UpgradableSliceDefinition();
            Gold = new UpgradableSliceDefinition();
            FreePlay = new UpgradableSliceDefinition();
            Multiplier = new UpgradableSliceDefinition();
            ThreeInOne = new UpgradableSliceDefinition();
            Surprise = new UpgradableSliceDefinition();
            BrassLeague = new UpgradableSliceDefinition();
            BronzeLeague = new UpgradableSliceDefinition();
            SilverLeague = new UpgradableSliceDefinition();
            GoldLeague = new UpgradableSliceDefinition();
            PlatinumLeague = new UpgradableSliceDefinition();
            DiamondLeague = new UpgradableSliceDefinition();
        }
    }
}
