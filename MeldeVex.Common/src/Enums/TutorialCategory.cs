/*
 * Tutorial categories numbered from None at 0 to TrialSubscription at 3. None is what an unset
 * field reads as.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum TutorialCategory
    {
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        Vanity = 1,
        [ProtoEnum]
        XpToLevel2 = 2,
        [ProtoEnum]
        TrialSubscription = 3,
    }
}
