/*
 * Lists FAQ targets as KeyValuePair entries whose Key is a numeric id and whose Value is a FaqType
 * telling whether that id is a page or a section. After them come string constants for device,
 * user and purchase details. Every one of those strings equals its own field name except AppName.
 * All fields are static readonly, so each value is set once when the class is first used.
 */
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class HelpShiftSettings
    {
        /// <summary>
        /// Page is 0 and Section is 1 by enum default, so reordering the members changes their
        /// numeric values.
        /// </summary>
        public enum FaqType
        {
            Page,
            Section
        }

        /// <summary>
        /// Readers take the id from Key and the page or section kind from Value. KeyValuePair is a
        /// struct with get-only properties, so the pair can't be altered through these fields.
        /// </summary>
        public static readonly KeyValuePair<int, FaqType> SouvenirId = new KeyValuePair<int, FaqType>(380, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> ScorecardId = new KeyValuePair<int, FaqType>(436, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> TournamentsId = new KeyValuePair<int, FaqType>(448, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> TournamentsDetailId = new KeyValuePair<int, FaqType>(450, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> WheelChampionshipId = new KeyValuePair<int, FaqType>(879, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> PuzzleShareMainId = new KeyValuePair<int, FaqType>(314, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> PuzzleShareCategoriesId = new KeyValuePair<int, FaqType>(314, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> PuzzleShareEnterPuzzleId = new KeyValuePair<int, FaqType>(1212, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> AchievementsId = new KeyValuePair<int, FaqType>(75, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> SocialId = new KeyValuePair<int, FaqType>(76, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> DailyShowId = new KeyValuePair<int, FaqType>(77, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> SouvenirsId = new KeyValuePair<int, FaqType>(1195, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> EventLobbyId = new KeyValuePair<int, FaqType>(1551, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> DiamondsId = new KeyValuePair<int, FaqType>(433, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> CraftingId = new KeyValuePair<int, FaqType>(790, FaqType.Section);
        public static readonly KeyValuePair<int, FaqType> InboxId = new KeyValuePair<int, FaqType>(2147, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> SocialLandingId = new KeyValuePair<int, FaqType>(2148, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> FriendsId = new KeyValuePair<int, FaqType>(2149, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> ChatId = new KeyValuePair<int, FaqType>(2150, FaqType.Page);
        public static readonly KeyValuePair<int, FaqType> SpecialDestinationsId = new KeyValuePair<int, FaqType>(2215, FaqType.Page);

        /// <summary>
        /// Device detail keys whose values repeat their field names.
        /// </summary>
        public static readonly string DeviceToken = "DeviceToken";
        public static readonly string App = "App";
        /// <summary>
        /// The only string in this class whose value differs from its field name; it holds the app
        /// name itself.
        /// </summary>
        public static readonly string AppName = "MeldeVex";
        public static readonly string AppVersion = "AppVersion";
        public static readonly string Platform = "Platform";
        public static readonly string DeviceManufacturer = "DeviceManufacturer";

        /// <summary>
        /// User detail keys, each with a value equal to its field name.
        /// </summary>
        public static readonly string UserName = "UserName";
        public static readonly string UserId = "UserId";
        public static readonly string Level = "Level";
        public static readonly string Email = "Email";
        public static readonly string DollarsCount = "DollarsCount";
        public static readonly string DiamondsCount = "DiamondsCount";
        public static readonly string TicketCount = "TicketCount";
        public static readonly string FacebookConnection = "FacebookConnection";

        /// <summary>
        /// A purchase date key and the two strings Payer and NonPayer.
        /// </summary>
        public static readonly string DateOfLastPurchase = "DateOfLastPurchase";
        public static readonly string Payer = "Payer";
        public static readonly string NonPayer = "NonPayer";
    }
}
