/*
 * An extensible set of reference kinds, held as shared static instances that are also protobuf-net
 * messages. When the type initializes, the static constructor reflects over the class's public
 * static fields. It files each ReferenceType instance in LegacyValueDictionary under its optional
 * int and in ValueDictionary under its string name. RegisterType does the same for a subclass's
 * own static fields. Lookups by legacy number or by name return the shared instances, while a
 * decoded message is a separate object carrying the same three values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class ReferenceType
    {
        /// <summary>
        /// Each value passes a name, an optional TitanGameType and an optional legacy number. For
        /// example, SitAndGo is filed under 13 and under "SitAndGo", with TitanGameType
        /// "fast_play".
        /// </summary>
        public static readonly ReferenceType Game = new ReferenceType("Game", "pvp", 0);
        public static readonly ReferenceType Invite = new ReferenceType("Invite", null, 1);
        public static readonly ReferenceType Offer = new ReferenceType("Offer", null, 2);
        public static readonly ReferenceType AchievementSet = new ReferenceType("AchievementSet", null, 3);
        public static readonly ReferenceType OfferwallConversion = new ReferenceType("OfferwallConversion", null, 4);
        public static readonly ReferenceType User = new ReferenceType("User", null, 5);
        public static readonly ReferenceType PromoLaunch = new ReferenceType("PromoLaunch", null, 6);
        public static readonly ReferenceType Tournament = new ReferenceType("Tournament", "tournament", 7);
        public static readonly ReferenceType AchievementV4 = new ReferenceType("AchievementV4", null, 8);
        public static readonly ReferenceType SinglePlayerLevel = new ReferenceType("SinglePlayerLevel", null, 9);
        public static readonly ReferenceType Gift = new ReferenceType("Gift", null, 10);
        public static readonly ReferenceType CommoditySetExchange = new ReferenceType("CommoditySetExchange", null, 11);
        public static readonly ReferenceType StatSeason = new ReferenceType("StatSeason", null, 12);
        public static readonly ReferenceType SitAndGo = new ReferenceType("SitAndGo", "fast_play", 13);
        public static readonly ReferenceType CommunityEvent = new ReferenceType("CommunityEvent", null, 14);
        public static readonly ReferenceType Tower = new ReferenceType("Tower", "dms", 15);
        public static readonly ReferenceType RankedPlaySeason = new ReferenceType("RankedPlaySeason", "ranked_match", 16);
        public static readonly ReferenceType Team = new ReferenceType("Team", null, 17);
        public static readonly ReferenceType TeamPrizeLeaderboard = new ReferenceType("TeamPrizeLeaderboard", null, 18);
        public static readonly ReferenceType GiftBox = new ReferenceType("GiftBox", null, 19);
        public static readonly ReferenceType TournamentSeason = new ReferenceType("TournamentSeason", null, 20);
        /// <summary>
        /// From here on no legacy number is passed, so these values go into ValueDictionary only,
        /// and none of them adds a key to LegacyValueDictionary.
        /// </summary>
        public static readonly ReferenceType DmsSeason = new ReferenceType("DmsSeason");
        public static readonly ReferenceType RankedPlaySeasonV2 = new ReferenceType("RankedPlaySeasonV2");
        public static readonly ReferenceType StoreListingName = new ReferenceType("StoreListingName");
        public static readonly ReferenceType PvPWageringTier = new ReferenceType("PvPWageringTier");
        public static readonly ReferenceType PrizeBox = new ReferenceType("PrizeBox");
        public static readonly ReferenceType BossChallenge = new ReferenceType("BossChallenge");
        public static readonly ReferenceType TreeClimb = new ReferenceType("TreeClimb", "tree_climb");
        public static readonly ReferenceType Maze = new ReferenceType("Maze", "maze");
        public static readonly ReferenceType SubscriptionId = new ReferenceType("SubscriptionId");
        public static readonly ReferenceType BuffId = new ReferenceType("BuffId"); 

        /// <summary>
        /// Static field initializers run in declaration order before the static constructor body.
        /// Both dictionaries therefore exist by the time AddTypeValues fills them, even though they
        /// are declared after the instances.
        /// </summary>
        public static readonly Dictionary<int, ReferenceType> LegacyValueDictionary = new Dictionary<int, ReferenceType>();
        public static readonly Dictionary<string, ReferenceType> ValueDictionary = new Dictionary<string, ReferenceType>();

        static ReferenceType()
        {
            AddTypeValues(typeof (ReferenceType));
        }

        /// <summary>
        /// Obsolete with the error flag turns any compiled call into a build error; the constructor
        /// stays public so a serializer can still create instances at runtime.
        /// </summary>
        [Obsolete("For serializer use only", true)]
        public ReferenceType() { }

        /// <summary>
        /// Protected so that subclasses can declare further values; both optional arguments default
        /// to null.
        /// </summary>
        protected ReferenceType(string internalValue, string titanGameType = null, int? legacyValue = null)
        {
            InternalValue = internalValue;
            TitanGameType = titanGameType;
            LegacyValue = legacyValue;
        }

        /// <summary>
        /// GetFields without FlattenHierarchy returns only the static fields declared on the given
        /// type, so a subclass pass never sees the base values again. OfType skips fields whose
        /// value is not a ReferenceType, such as the two dictionaries. Dictionary.Add throws
        /// ArgumentException on a repeated key, so two values sharing a legacy number or an
        /// InternalValue fail, and so does registering the same type twice.
        /// </summary>
        private static void AddTypeValues(Type referenceType)
        {
            var fields = referenceType.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var field in fields.Select(field => field.GetValue(null)).OfType<ReferenceType>())
            {
                if (field.LegacyValue.HasValue)
                {
                    LegacyValueDictionary.Add(field.LegacyValue.Value, field);
                }
                if (field.InternalValue != null)
                {
                    ValueDictionary.Add(field.InternalValue, field);
                }
            }
        }

        /// <summary>
        /// IsSubclassOf is false for ReferenceType itself, so passing typeof(ReferenceType) throws
        /// here instead of adding its values a second time.
        /// </summary>
        public static void RegisterType(Type referenceType)
        {
            if (!referenceType.GetTypeInfo().IsSubclassOf(typeof (ReferenceType)))
            {
                throw new ArgumentException("Must be a subclass of ReferenceType", "referenceType");
            }
            AddTypeValues(referenceType);
        }

        /// <summary>
        /// Only the three properties below are serialized. No equality override exists here, so ==
        /// between a decoded instance and a static value such as ReferenceType.Game compares
        /// references; to get the shared instance, resolve the decoded InternalValue through
        /// ValueDictionary.
        /// </summary>
        [ProtoMember(1)]
        public string InternalValue { get; set; }

        [ProtoMember(2)]
        public string TitanGameType { get; set; }

        [ProtoMember(3)] public int? LegacyValue { get; set; }

    }
}
