/*
 * Holds the details of one inventory change: which commodity, how many, the ledger entry and
 * reference types, a free-text memo and a reference id.
 */
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
	public class InventoryAdjustment
	{
		public string              CommodityKey    { get; private set; }
		public int                 Quantity        { get; private set; }
		public LedgerEntryType     LedgerEntryType { get; private set; }
		public ReferenceType       ReferenceType   { get; private set; }
		public string              Memo            { get; private set; }
		public string              ReferenceId     { get; private set; }

		/// <summary>
		/// Every property is set here and has a private setter, so an instance cannot change after
		/// it is built. No argument is checked, so null strings or a zero quantity are stored
		/// unchanged.
		/// </summary>
		public InventoryAdjustment(string commodityKey,
		                           int quantity,
		                           LedgerEntryType ledgerEntryType,
		                           ReferenceType referenceType,
		                           string memo,
		                           string referenceId)
		{
			CommodityKey = commodityKey;
			Quantity = quantity;
			LedgerEntryType = ledgerEntryType;
			ReferenceType = referenceType;
			Memo = memo;
			ReferenceId = referenceId;
		}
	}
}
