/*
 * Parses a Google purchase receipt JSON string into its signature and its embedded purchase data
 * string.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using TorneVik.Client.Services;
using MiniJSON;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
	public class GoogleReceipt
	{
	    public GoogleReceipt(string json)
	    {
	        var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

	        // A missing field gives an empty string; the JSON must parse to an object, or the null
	        // dictionary fails here.
	        Signature = dictionary.GetValueOrDefault(SignatureKey, String.Empty).ToString();
            OriginalJson = dictionary.GetValueOrDefault(GoogleReceiptDataKey, String.Empty).ToString();
	    }

		public string OriginalJson { get; private set; } 
        public string Signature { get; private set; }

        private const String SignatureKey = "signature";
        private const String GoogleReceiptDataKey = "json";

	}
}
