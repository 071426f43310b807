/*
 * Immutable record of one game transaction, holding a name, category, quantity and balance; every
 * property is set once in the constructor and has a private setter.
 */
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Models.Common
{
    public class TitanGameTransaction
    {
        public TitanGameTransaction(string name, string category, int quantity, int balance)
        {
            Name = name;
            Category = category;
            Quantity = quantity;
            Balance = balance;
        }

        public string Name { get; private set; }
        public string Category { get; private set; }
        public int Quantity { get; private set; }
        public int Balance { get; private set; }
    }
}
