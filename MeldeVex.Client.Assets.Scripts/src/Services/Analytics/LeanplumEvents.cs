/*
 * Constant analytics event names, kept in one static class so callers share exact spellings for
 * store, collection, tournament, transaction, level, show, round and map events.
 */
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Analytics {
  public static class LeanplumEvents {
    public const string LeftStore = "LeftStore";
    /// <summary>
    /// Unlike its neighbours, this value is lower snake case and does not match the constant's
    /// name.
    /// </summary>
    public const string LeftStoreWithoutPurchase = "left_store_without_purchase";
    public const string CollectionRedeem = "CollectionRedeem";
    public const string TournamentRank = "TournamentRank";
    public const string GameTransaction = "GameTransaction";
    public const string LevelUp = "LevelUp";
    public const string ShowStart = "ShowStart";
    public const string ShowEnd = "ShowEnd";
    public const string RoundEnd = "RoundEnd";
    public const string MapShown = "MapShown";
  }
}
