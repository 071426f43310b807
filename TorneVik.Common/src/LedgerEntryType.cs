/*
 * Defines a closed set of ledger entry kinds as shared static instances, each carrying a string
 * key, an optional transaction category string and an optional integer legacy code. All static
 * field initializers run in textual order before the static constructor body. So by the time the
 * constructor runs, every instance and the three lookup collections already exist, and reflection
 * can register the instances into them. Equality, hashing and both operators compare only the
 * string key. As a result, an instance rebuilt by protobuf deserialization, which is a new object,
 * still matches the static instance with the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;

namespace TorneVik.Common
{
    [ProtoContract]
    public class LedgerEntryType
    {
        /// <summary>
        /// Unknown registers legacy code 0 and has no transaction category. Code reading
        /// TitanTransactionType must handle null here and on every entry built with null.
        /// </summary>
        public static readonly LedgerEntryType Unknown = new LedgerEntryType("Unknown", null, legacyValue: 0);
        /// <summary>
        /// The third positional argument is the legacy code. For example, PurchaseCredit is found
        /// in LegacyValueDictionary under 1 and in ValueDictionary under "PurchaseCredit".
        /// </summary>
        public static readonly LedgerEntryType PurchaseCredit = new LedgerEntryType("PurchaseCredit", TitanTransactionTypes.Buy, 1);
        public static readonly LedgerEntryType PurchaseDebit = new LedgerEntryType("PurchaseDebit", TitanTransactionTypes.Buy, 2);
        public static readonly LedgerEntryType InGameBonus = new LedgerEntryType("InGameBonus", TitanTransactionTypes.Earn, 3);
        public static readonly LedgerEntryType InGameUse = new LedgerEntryType("InGameUse", TitanTransactionTypes.Consume, 4);
        public static readonly LedgerEntryType IncentivizedInvite = new LedgerEntryType("IncentivizedInvite", TitanTransactionTypes.Incentive, 5);
        public static readonly LedgerEntryType HolidayPromotion = new LedgerEntryType("HolidayPromotion", null, legacyValue: 6);
        public static readonly LedgerEntryType CustomerServiceAdmin = new LedgerEntryType("CustomerServiceAdmin", null, legacyValue: 7);
        public static readonly LedgerEntryType DataMigration = new LedgerEntryType("DataMigration", null, legacyValue: 8);
        public static readonly LedgerEntryType AddressBookInvite = new LedgerEntryType("AddressBookInvite", TitanTransactionTypes.Incentive, 9);
        public static readonly LedgerEntryType OfferRedemption = new LedgerEntryType("OfferRedemption", TitanTransactionTypes.Incentive, 10);
        public static readonly LedgerEntryType OfferRedemptionRollback = new LedgerEntryType("OfferRedemptionRollback", null, legacyValue: 11);
        public static readonly LedgerEntryType V1Purchase = new LedgerEntryType("V1Purchase", TitanTransactionTypes.Buy, 12);
        public static readonly LedgerEntryType V2Purchase = new LedgerEntryType("V2Purchase", TitanTransactionTypes.Buy, 13);
        public static readonly LedgerEntryType V1RedeemFreeBonusRolls = new LedgerEntryType("V1RedeemFreeBonusRolls", null, legacyValue: 14);
        public static readonly LedgerEntryType V1CreditBonusRolls = new LedgerEntryType("V1CreditBonusRolls", null, legacyValue: 15);
        public static readonly LedgerEntryType V1DebitBonusRolls = new LedgerEntryType("V1DebitBonusRolls", TitanTransactionTypes.Consume, 16);
        /// <summary>
        /// Legacy codes are not contiguous (16 jumps to 20, 28 to 30, and so on). A lookup of an
        /// unassigned code such as 17 finds no entry, so callers need TryGetValue or ContainsKey
        /// rather than the indexer.
        /// </summary>
        public static readonly LedgerEntryType JoinGameIncentive = new LedgerEntryType("JoinGameIncentive", TitanTransactionTypes.Incentive, 20);
        public static readonly LedgerEntryType ReferralIncentive = new LedgerEntryType("ReferralIncentive", null, legacyValue: 21);
        public static readonly LedgerEntryType ReferredUserFinishedGame = new LedgerEntryType("ReferredUserFinishedGame", null, legacyValue: 22);
        public static readonly LedgerEntryType Achievement = new LedgerEntryType("Achievement", TitanTransactionTypes.Earn, 23);
        public static readonly LedgerEntryType EndOfGameIncentive = new LedgerEntryType("EndOfGameIncentive", TitanTransactionTypes.Earn, 24);
        public static readonly LedgerEntryType IncentivizedGameStart = new LedgerEntryType("IncentivizedGameStart", TitanTransactionTypes.Incentive, 25);
        public static readonly LedgerEntryType DailyAchievement = new LedgerEntryType("DailyAchievement", TitanTransactionTypes.Earn, 26);
        public static readonly LedgerEntryType SeasonalAchievement = new LedgerEntryType("SeasonalAchievement", TitanTransactionTypes.Earn, 27);
        public static readonly LedgerEntryType LevelAchievement = new LedgerEntryType("LevelAchievement", TitanTransactionTypes.Earn, 28);
        public static readonly LedgerEntryType TutorialFinishBonus = new LedgerEntryType("TutorialFinishBonus", TitanTransactionTypes.Earn, 30);
        public static readonly LedgerEntryType IncentivizedInviteAppRequest = new LedgerEntryType("IncentivizedInviteAppRequest", null, legacyValue: 31);
        public static readonly LedgerEntryType GameOverAward = new LedgerEntryType("GameOverAward", TitanTransactionTypes.Earn, 32);
        public static readonly LedgerEntryType TutorialFacebookConnectBonus = new LedgerEntryType("TutorialFacebookConnectBonus", TitanTransactionTypes.Incentive, 33);
        public static readonly LedgerEntryType FacebookConnectAward = new LedgerEntryType("FacebookConnectAward", TitanTransactionTypes.Incentive, 34);
        public static readonly LedgerEntryType OutageCredit = new LedgerEntryType("OutageCredit", null, legacyValue: 40);
        public static readonly LedgerEntryType PromoLaunchTool = new LedgerEntryType("PromoLaunchTool", null, legacyValue: 50);
        public static readonly LedgerEntryType IncentivizedVideoWatched = new LedgerEntryType("IncentivizedVideoWatched", TitanTransactionTypes.Incentive, 60);
        public static readonly LedgerEntryType HotfixSubscriptionBug = new LedgerEntryType("HotfixSubscriptionBug", null, legacyValue: 70);
        public static readonly LedgerEntryType TournamentEntry = new LedgerEntryType("TournamentEntry", TitanTransactionTypes.Consume, 80);
        public static readonly LedgerEntryType TournamentPrize = new LedgerEntryType("TournamentPrize", TitanTransactionTypes.Earn, 81);
        public static readonly LedgerEntryType TournamentBuddiesListPrize = new LedgerEntryType("TournamentBuddiesListPrize", TitanTransactionTypes.Earn, 82);
        public static readonly LedgerEntryType PremiumTournamentEntry = new LedgerEntryType("PremiumTournamentEntry", TitanTransactionTypes.Consume, 83);
        public static readonly LedgerEntryType PremiumTournamentPrize = new LedgerEntryType("PremiumTournamentPrize", TitanTransactionTypes.Earn, 84);
        public static readonly LedgerEntryType PremiumTournamentBuddiesListPrize = new LedgerEntryType("PremiumTournamentBuddiesListPrize", TitanTransactionTypes.Earn, 85);
        public static readonly LedgerEntryType TournamentSeasonPrize = new LedgerEntryType("TournamentSeasonPrize", null, legacyValue: 86);
        public static readonly LedgerEntryType UnlockAchievementWithCoins = new LedgerEntryType("UnlockAchievementWithCoins", null, legacyValue: 90);
        public static readonly LedgerEntryType IAPCorrection = new LedgerEntryType("IAPCorrection", null, legacyValue: 100);
        public static readonly LedgerEntryType SinglePlayerLevelEntryFee = new LedgerEntryType("SinglePlayerLevelEntryFee", TitanTransactionTypes.Consume, 110);
        public static readonly LedgerEntryType SinglePlayerAward = new LedgerEntryType("SinglePlayerAward", TitanTransactionTypes.Earn, 111);
        public static readonly LedgerEntryType InitialCappedInventoryRefil = new LedgerEntryType("InitialCappedInventoryRefil", TitanTransactionTypes.Earn, 120);
        public static readonly LedgerEntryType GiftDebit = new LedgerEntryType("GiftDebit", TitanTransactionTypes.Gift, 131);
        public static readonly LedgerEntryType GiftCredit = new LedgerEntryType("GiftCredit", TitanTransactionTypes.Gift, 132);
        public static readonly LedgerEntryType GiftDebitRollback = new LedgerEntryType("GiftDebitRollback", TitanTransactionTypes.Gift, 133);
        public static readonly LedgerEntryType DiceUltimateRandomSkinAward = new LedgerEntryType("DiceUltimateRandomSkinAward", null, legacyValue: 140);
        public static readonly LedgerEntryType DiceUltimateNoAdsForPaidUsers = new LedgerEntryType("DiceUltimateNoAdsForPaidUsers", null, legacyValue: 141);
        public static readonly LedgerEntryType IncentivizePhoneNumber = new LedgerEntryType("IncentivizePhoneNumber", TitanTransactionTypes.Incentive, 150);
        public static readonly LedgerEntryType AcceptAid = new LedgerEntryType("AcceptAid", TitanTransactionTypes.Gift, 160);
        public static readonly LedgerEntryType RequestAid = new LedgerEntryType("RequestAid", TitanTransactionTypes.Gift, 161);
        public static readonly LedgerEntryType RemoveUnknownScratcher = new LedgerEntryType("RemoveUnknownScratcher", null, legacyValue: 170);
        public static readonly LedgerEntryType AddKnownScrather = new LedgerEntryType("AddKnownScrather", null, legacyValue: 171);
        public static readonly LedgerEntryType ClearAndroidScratchers = new LedgerEntryType("ClearAndroidScratchers", null, legacyValue: 172);
        public static readonly LedgerEntryType RetentionBonus = new LedgerEntryType("RetentionBonus", TitanTransactionTypes.Earn, 180);
        public static readonly LedgerEntryType CollectibleRewards = new LedgerEntryType("CollectibleRewards", null, legacyValue: 190);
        public static readonly LedgerEntryType StatCompetitionPrize = new LedgerEntryType("StatCompetitionPrize", TitanTransactionTypes.Earn, 200);
        public static readonly LedgerEntryType Redemption = new LedgerEntryType("Redemption", null, legacyValue: 201);
        public static readonly LedgerEntryType DiceMasterShowdownPrize = new LedgerEntryType("DiceMasterShowdownPrize", TitanTransactionTypes.Earn, 202);
        public static readonly LedgerEntryType DiceMasterShowdownSpend = new LedgerEntryType("DiceMasterShowdownSpend", TitanTransactionTypes.Consume, 203);
        public static readonly LedgerEntryType DiceMasterShowdownInGameUse = new LedgerEntryType("DiceMasterShowdownInGameUse", TitanTransactionTypes.Consume, 204);
        public static readonly LedgerEntryType DiceMasterShowdownPayAhead = new LedgerEntryType("DiceMasterShowdownPayAhead", TitanTransactionTypes.Consume, 205);
        public static readonly LedgerEntryType SitAndGoTournamentEntry = new LedgerEntryType("SitAndGoTournamentEntry", TitanTransactionTypes.Consume, 210);
        public static readonly LedgerEntryType SitAndGoPrize = new LedgerEntryType("SitAndGoPrize", TitanTransactionTypes.Earn, 211);
        public static readonly LedgerEntryType PhantomGameJoin = new LedgerEntryType("PhantomGameJoin", TitanTransactionTypes.Incentive, 212);
        public static readonly LedgerEntryType CommunityEventPrize = new LedgerEntryType("CommunityEventPrize", TitanTransactionTypes.Earn, 213);
        public static readonly LedgerEntryType CommunityEventPvPPrize = new LedgerEntryType("CommunityEventPvPPrize", TitanTransactionTypes.Earn, 214);
        public static readonly LedgerEntryType RankedPlayAnte = new LedgerEntryType("RankedPlayAnte", TitanTransactionTypes.Consume, 220);
        public static readonly LedgerEntryType RankedPlayWin = new LedgerEntryType("RankedPlayWin", TitanTransactionTypes.Earn, 221);
        public static readonly LedgerEntryType RankedPlayLevelPrize = new LedgerEntryType("RankedPlayLevelPrize", TitanTransactionTypes.Earn, 222);
        public static readonly LedgerEntryType RankedPlayTierPrize = new LedgerEntryType("RankedPlayTierPrize", TitanTransactionTypes.Earn, 223);
        public static readonly LedgerEntryType RankedPlayGameOverNoSeason = new LedgerEntryType("RankedPlayGameOverNoSeason", null, legacyValue: 224);
        public static readonly LedgerEntryType DoOver = new LedgerEntryType("DoOver", TitanTransactionTypes.Consume, 230);
        public static readonly LedgerEntryType IncentivizedDoOverUsage = new LedgerEntryType("IncentivizedDoOverUsage", null, legacyValue: 231);
        public static readonly LedgerEntryType CreateTeam = new LedgerEntryType("CreateTeam", TitanTransactionTypes.Consume, 240);
        public static readonly LedgerEntryType TeamPrizeLeaderboardPrize = new LedgerEntryType("TeamPrizeLeaderboardPrize", null, legacyValue: 241);
        public static readonly LedgerEntryType GachaMechanic = new LedgerEntryType("GachaMechanic", TitanTransactionTypes.Earn, 250);
        public static readonly LedgerEntryType IncentivizedPlayOnMobile = new LedgerEntryType("IncentivizedPlayOnMobile", null, legacyValue: 251);
        public static readonly LedgerEntryType DebugMenu = new LedgerEntryType("DebugMenu", TitanTransactionTypes.Earn, 260);
        public static readonly LedgerEntryType EnergyRecharge = new LedgerEntryType("EnergyRecharge", TitanTransactionTypes.Buy, 270);
        public static readonly LedgerEntryType GiftBoxPurchase = new LedgerEntryType("GiftBoxPurchase", TitanTransactionTypes.Buy, 280);
        public static readonly LedgerEntryType BonusRoundAccess = new LedgerEntryType("BonusRoundAccess", TitanTransactionTypes.Consume, 400);
        public static readonly LedgerEntryType BonusRoundReplay = new LedgerEntryType("BonusRoundReplay", TitanTransactionTypes.Consume, 401);
        public static readonly LedgerEntryType EndGameReward = new LedgerEntryType("EndGameReward", TitanTransactionTypes.Earn, 402);
        /// <summary>
        /// From here to the end of the list no legacy code is passed, so these entries are absent
        /// from LegacyValueDictionary and can only be found through List or ValueDictionary.
        /// </summary>
        public static readonly LedgerEntryType DmsSeasonPrize = new LedgerEntryType("DmsSeasonPrize", null);
        public static readonly LedgerEntryType DiceMasterShowdownDynamicPrize = new LedgerEntryType("DiceMasterShowdownDynamicPrize", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType PrizeBoxReward = new LedgerEntryType("PrizeBoxReward", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType ClaimPrizeBox = new LedgerEntryType("ClaimPrizeBox", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType GiftingGameReward = new LedgerEntryType("GiftingGameReward", TitanTransactionTypes.Gift);
        public static readonly LedgerEntryType GiftingGameDebit = new LedgerEntryType("GiftingGameDebit", TitanTransactionTypes.Gift);
        public static readonly LedgerEntryType GiftingGameRefund = new LedgerEntryType("GiftingGameRefund", TitanTransactionTypes.Gift);
        public static readonly LedgerEntryType WeeklyChallengeReward = new LedgerEntryType("WeeklyChallengeReward", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType PushNotificationIncentive = new LedgerEntryType("PushNotificationIncentive", TitanTransactionTypes.Earn);
        /// <summary>
        /// The string key differs from the field name here and in the next three entries.
        /// ValueDictionary is keyed by "WagerPlaced", not "PvPWageringChallenge", and equality
        /// compares that string.
        /// </summary>
        public static readonly LedgerEntryType PvPWageringChallenge = new LedgerEntryType("WagerPlaced", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType PvPWageringAcceptChallenge = new LedgerEntryType("WagerAccepted", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType PvPWageringRefund = new LedgerEntryType("WagerRejected", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType PvPWageringGameEndPayout = new LedgerEntryType("WagerWon", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType BossChallengeRetry = new LedgerEntryType("BossChallengeRetry", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType BossChallengeReward = new LedgerEntryType("BossChallengeReward", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType BossChallengeInGameUse = new LedgerEntryType("BossChallengeInGameUse", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType LuckyDiceReward = new LedgerEntryType("LuckyDiceReward", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType RemoveLegacyScratcher = new LedgerEntryType("RemoveLegacyScratcher", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType RedeemLegacyScratcher = new LedgerEntryType("RedeemLegacyScratcher", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType TreeClimbFixedReward = new LedgerEntryType("TreeClimbFixedReward", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType TreeClimbTimedReward = new LedgerEntryType("TreeClimbTimedReward", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType TreeClimbPayAhead = new LedgerEntryType("TreeClimbPayAhead", TitanTransactionTypes.Consume);
        public static readonly LedgerEntryType TreeClimbPayAheadRefund = new LedgerEntryType("TreeClimbPayAheadRefund", TitanTransactionTypes.Gift);
        public static readonly LedgerEntryType TreeClimbCompletion = new LedgerEntryType("TreeClimbCompletion", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType TreeClimbGame = new LedgerEntryType("TreeClimbGame", TitanTransactionTypes.Earn);
        public static readonly LedgerEntryType Subscription = new LedgerEntryType("Subscription", TitanTransactionTypes.Buy);

        /// <summary>
        /// Holds every public static instance of this type, including Unknown. Entries appear in
        /// whatever order reflection returns the fields.
        /// </summary>
        public static readonly List<LedgerEntryType> List = new List<LedgerEntryType>();
        /// <summary>
        /// Maps legacy code to instance, only for entries whose legacy code is non-null.
        /// </summary>
        public static readonly Dictionary<int, LedgerEntryType> LegacyValueDictionary = new Dictionary<int, LedgerEntryType>();
        /// <summary>
        /// Maps the InternalValue string to instance. Keys are the strings present when the type
        /// was initialized; later changes to an instance's InternalValue through its public setter
        /// are not reflected here.
        /// </summary>
        public static readonly Dictionary<string, LedgerEntryType> ValueDictionary = new Dictionary<string, LedgerEntryType>();

        static LedgerEntryType()
        {
            // Only public static fields declared on this type are scanned. A non-public instance,
            // or a static instance declared on a subclass, is not registered in any collection.
            var fields = typeof(LedgerEntryType).GetFields(BindingFlags.Public | BindingFlags.Static);
            // GetValue(null) reads the static field's value. OfType keeps only LedgerEntryType
            // values, which excludes the three collection fields that are also public static, and
            // excludes any field holding null.
            foreach (var field in fields.Select(field => field.GetValue(null)).OfType<LedgerEntryType>())
            {
                List.Add(field);
                // Dictionary.Add throws on a duplicate key, which makes type initialization fail.
                // Every legacy code must therefore be unique across all instances.
                if(field.LegacyValue != null)
                    LegacyValueDictionary.Add(field.LegacyValue.Value, field);

                // The same rule applies to string keys: two instances with the same InternalValue
                // would make the type unusable.
                if(field.InternalValue != null)
                    ValueDictionary.Add(field.InternalValue, field);
            }
        }

        /// <summary>
        /// The ProtoMember tag numbers identify the fields on the wire. Changing a tag stops
        /// previously serialized data from mapping back onto the same property.
        /// </summary>
        [ProtoMember(1)]
        public string InternalValue { get; set; }
        /// <summary>
        /// Holds one of the TitanTransactionTypes strings or null. The constructor does not check
        /// the value against that set.
        /// </summary>
        [ProtoMember(2)]
        public string TitanTransactionType { get; set; }
        /// <summary>
        /// Nullable, so entries without a legacy code serialize with this field absent.
        /// </summary>
        [ProtoMember(3)]
        public int? LegacyValue { get; set; }

        /// <summary>
        /// Do not use, for protobuf only
        /// </summary>
        [Obsolete("For serializer use only", true)]
        public LedgerEntryType()
        {
        }

        /// <summary>
        /// Protected, so new instances can only be created inside this type or a subclass. Only the
        /// ones declared as public static fields here are registered by the static constructor.
        /// </summary>
        protected LedgerEntryType(string internalValue, string titanTransactionType, int? legacyValue = null)
        {
            InternalValue = internalValue;
            TitanTransactionType = titanTransactionType;
            LegacyValue = legacyValue;
        }

        /// <summary>
        /// Any object that is not a LedgerEntryType, including null, is unequal. Otherwise the
        /// result depends on the string keys alone, compared ordinally by string ==, so two
        /// instances whose keys are both null count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as LedgerEntryType;

            if (item == null)
            {
                return false;
            }

            return InternalValue == item.InternalValue;
        }

        /// <summary>
        /// The p == null check goes through the overloaded operator, which returns true only when p
        /// is null. A non-null p then falls through to the key comparison.
        /// </summary>
        public bool Equals(LedgerEntryType p)
        {
            if (p == null)
            {
                return false;
            }

            return InternalValue == p.InternalValue;
        }

        /// <summary>
        /// Returns -1 for a null key so that two instances with null keys, which Equals treats as
        /// equal, also share a hash code. Otherwise it uses the string's hash, which keeps equal
        /// keys hashing alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (InternalValue == null)
                return -1;
            return InternalValue.GetHashCode();
        }

        /// <summary>
        /// ReferenceEquals covers the same instance and the case where both sides are null. The
        /// casts to object make the single-null check skip this operator and avoid endless
        /// recursion. For example, null == Unknown reaches that check and returns false.
        /// </summary>
        public static bool operator ==(LedgerEntryType left, LedgerEntryType right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if ((object)left == null || (object)right == null)
            {
                return false;
            }

            return left.InternalValue == right.InternalValue;
        }

        /// <summary>
        /// Defined as the negation of ==, so both operators always agree, including on null
        /// operands.
        /// </summary>
        public static bool operator !=(LedgerEntryType left, LedgerEntryType right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Lowercase category strings stored in TitanTransactionType. They are plain string
        /// constants, so a comparison against them is case-sensitive and exact.
        /// </summary>
        public static class TitanTransactionTypes
        {
            public const string Incentive = "incentive";
            public const string Buy = "buy";
            public const string Convert = "convert";
            public const string Gift = "gift";
            public const string Earn = "earn";
            public const string Consume = "consume";
            public const string Iap = "iap";
        }
    }
}
