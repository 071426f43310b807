/*
 * Event data that carries the product list delivered with a product list update.
 */
using System;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
	public class ProductListUpdatedEventArgs : EventArgs
	{
		public ProductListUpdatedEventArgs(IList<IProduct> products)
		{
			Products = products;
		}

		public IList<IProduct> Products { get; private set; }
	}
}
