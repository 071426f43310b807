/*
 * A puzzle vote: thumb down at 0, thumb up at 1.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum PuzzleVoteType
    {
        [ProtoEnum]
        ThumbDown = 0,
        [ProtoEnum]
        ThumbUp = 1
    }
}
