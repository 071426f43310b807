namespace TorneVik.Common
{
    public class GameTypeDto
    {
        /// <summary>
        /// Game ids as DeviceInfo.Game carries them; only the dice games are named here.
        /// </summary>
        public enum Name
        {
            Yahtzee = 1,
            YahtzeeMusical = 2
        }
    }
}
