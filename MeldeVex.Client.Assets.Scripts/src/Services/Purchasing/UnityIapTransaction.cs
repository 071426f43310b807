/*
 * Holds one completed store purchase for ProcessPurchaseEvent handlers: its sku, its store
 * transaction id, its receipt text and an optional receipt signature, all fixed at construction.
 */
using UnityEngine.Purchasing;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class UnityIapTransaction : ITransaction
    {
        /// <summary>
        /// The signature stays null when no store signature is given.
        /// </summary>
        public UnityIapTransaction(string sku, string transactionId, string receipt, string storeReceiptSignature = null)
        {
            this.Sku = sku;
            this.TransactionID = transactionId;
            this.Receipt = receipt;
            this.StoreReceiptSignature = storeReceiptSignature;
        }

        public string Sku { get; private set; }
        public string TransactionID { get; private set; }
        public string Receipt { get; private set; }
        public string StoreReceiptSignature { get; private set; }
    }
}
