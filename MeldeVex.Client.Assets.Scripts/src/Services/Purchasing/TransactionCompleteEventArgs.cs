/*
 * Carries a purchase outcome to listeners: each constructor sets just one of Transaction or Error,
 * and the other keeps its default value.
 */
using System;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class TransactionCompleteEventArgs : EventArgs
    {
        public TransactionCompleteEventArgs(ITransaction transaction)
        {
            Transaction = transaction;
        }

        public TransactionCompleteEventArgs(Error error)
        {
            Error = error;
        }

        public ITransaction Transaction { get; private set; }

        public Error Error { get; private set; }
    }
}
