/*
 * Swipe profile for medium screen widths whose required distance and speed ratios lie between the
 * default and the large-screen values.
 */
namespace MeldeVex.Client.Assets.Scripts.Profiles.Swipe
{
    public class SwipeProfileMediumScreenWidth : SwipeProfile
    {
        public SwipeProfileMediumScreenWidth()
        {
            RequiredScreenDistance = .2f;
            RequiredSpeedRatioInitial = .1775f;
            RequiredSpeedRatioMaxDistance = .08875f;
        }    
    }
}
