/*
 * Store transaction data keyed by SKU, with the transaction ID, receipt and store receipt
 * signature, all as strings.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
  public interface ITransaction
  {
    string Sku { get; }
    string TransactionID { get; }
    string Receipt { get; }
    string StoreReceiptSignature { get; }
  }
}
