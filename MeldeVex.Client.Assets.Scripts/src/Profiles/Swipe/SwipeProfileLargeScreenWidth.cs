/*
 * Swipe profile for large screen widths that lowers the required distance and speed ratios and
 * keeps every other default.
 */
namespace MeldeVex.Client.Assets.Scripts.Profiles.Swipe
{
    public class SwipeProfileLargeScreenWidth : SwipeProfile
    {
        public SwipeProfileLargeScreenWidth()
        {            
            RequiredScreenDistance = .15f;
            RequiredSpeedRatioInitial = .155f;
            RequiredSpeedRatioMaxDistance = .0775f;                 
        }       
    }
}
