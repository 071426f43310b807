using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    /// <summary>
    /// No member is 0, so an unset value is not a named type. None sits at 9999, far from the real
    /// types.
    /// </summary>
    [ProtoContract]
    public enum PuzzleType
    {

        [ProtoEnum]
        StandardRound = 1,
        [ProtoEnum]
        BonusRound = 2,

        //Not really a puzzle type, but used for mapping in the game logic.
		[ProtoEnum]
        None = 9999
    }
}
