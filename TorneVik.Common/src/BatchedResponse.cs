/*
 * Batch reply whose Data is a list of byte arrays, with success and error taken from Response.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class BatchedResponse : Response<List<byte[]>> { }
}
