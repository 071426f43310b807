/*
 * Supplies the tip text shown to players: a fixed list of tips and a property that returns one of
 * them. The choice depends on whether the TutorialService singleton, read through the Singleton
 * alias, reports the PlayerIdle prompt as completed.
 */
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Tutorial;
using Singleton = TorneVik.Common.Singleton<MeldeVex.Client.Assets.Scripts.Services.Tutorial.TutorialService>;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class TutorialTip
    {
        public const string TipPrefix = "";
        
        /// <summary>
        /// Order matters: the //0, //10 and //20 markers track indices, and index 0 is read
        /// directly as the fallback tip, so inserting a tip above it changes what that fallback
        /// shows.
        /// </summary>
        private static readonly string[] TutorialTips =
        {
            //0
            "Tap your picture on the world map to change your name!",
            "Earn unique profile Frames by completing Souvenir collections.",
            "Stuck on the Bonus Round? Use Hints to reveal a tile.",
            "Reach the next destination by earning Cash and collecting all Souvenirs.",
            "Can't get that final Souvenir? Spin the Prize Wheel!",
            "Free Play lets you choose a vowel for free and go again.",
            "Before & After puzzles are two puzzles that share a word. For example: 'World Cup of Tea.'",
            "Same Letter puzzles have words that all start with the same letter.",
            "Earn bonus Cash for every turn you solve faster than a friend in Head-To-Head.",
            "Win a Head-To-Head game by solving quickly and having the highest score.",
            //10
            "Complete your Daily Goals every day to earn Diamonds.",
            "Daily Goals reset every day. Finish them before time runs out!",
            "Don't forget to play your free Daily Tournament entry.",
            "Daily Tournaments are your best single show, while Special Tournaments are the combination of your 3 best shows.",
            "Earn the most Cash to compete in the Wheel Championships.",
            "Level up to compete in higher Leagues in the Wheel Championships.",
            "Change your name and profile Frame in your player profile.",
            "Connect to Facebook to see where your friends are on the map.",
            "Connect to Facebook to get a free Diamond prize.",
            "Turn on your sound to hear me announce your game.",
            //20
            "You'll enjoy the experience more if you turn on your sound.",
            "Your Lifetime Goals have multiple levels. Complete one to move to the next.",
        };

        public static string RandomTutorialTip
        {
            get
            {
                // Until PlayerIdle is completed every read returns index 0, the name-change tip;
                // afterwards each read goes through RandomUtil.PickOne over the whole array, which
                // still includes index 0.
                return Singleton.Instance.HasCompletedPrompt(TutorialPrompt.PlayerIdle)
                    ? RandomUtil.PickOne(TutorialTips)
                    : TutorialTips[0];
            }
        }
    }
}
