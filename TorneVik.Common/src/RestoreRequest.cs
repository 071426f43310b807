/*
 * Asks to restore purchases from receipt data, which is marked Required, and an optional receipt
 * signature.
 */
using System;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class RestoreRequest : Request
    {
        [ProtoMember(1)]
        [System.ComponentModel.DataAnnotations.Required]
        public string StoreReceiptData { get; set; }

        [ProtoMember(2)]
        public String StoreReceiptSignature { get; set; }
    }
}
