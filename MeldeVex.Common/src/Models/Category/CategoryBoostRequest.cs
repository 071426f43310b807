/*
 * A request naming, by ShowId, the show a category boost is asked for.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Category
{
    [ProtoContract]
    public class CategoryBoostRequest : Request
    {
        [ProtoMember(1)]
        public string ShowId { get; set; }
    }
}
