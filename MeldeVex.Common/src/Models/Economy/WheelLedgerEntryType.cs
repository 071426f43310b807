/*
 * Adds wheel-specific ledger entry types on top of LedgerEntryType. Each static instance pairs an
 * internal value with a transaction type string and leaves the legacy value null. Some internal
 * values differ from the field names; for example, RedeemRecipe stores "PrizePlanRedeemRecipe" and
 * CraftingFtueGrant stores "FtueGrant".
 */
using TorneVik.Common;

namespace MeldeVex.Common.Models.Economy
{
  public class WheelLedgerEntryType : LedgerEntryType
  {
    public WheelLedgerEntryType(string internalValue, string titanTransactionType, int? legacyValue = null)
      : base(internalValue, titanTransactionType, legacyValue)
    {
    }

    /// <summary>
    /// These fields are typed as the base LedgerEntryType, so callers see only base members.
    /// </summary>
    public static readonly LedgerEntryType CategoryBoost = new WheelLedgerEntryType("CategoryBoost", "buy");
    public static readonly LedgerEntryType RedeemRecipe = new WheelLedgerEntryType("PrizePlanRedeemRecipe", "convert");
    public static readonly LedgerEntryType CraftingFtueGrant = new WheelLedgerEntryType("FtueGrant", "incentive");

    public static readonly LedgerEntryType OpenGachaPack = new WheelLedgerEntryType("OpenGachaPack", "convert");

    public static readonly LedgerEntryType MidShowRecovery = new WheelLedgerEntryType("MidShowRecovery", "earn");

    public static readonly LedgerEntryType LevelAchievementRewardBackfill = new WheelLedgerEntryType("LevelAchievementRewardBackfill", "earn");

    public static readonly LedgerEntryType PeriodicGrant = new WheelLedgerEntryType("PeriodicGrant", "iap");
  }
}
