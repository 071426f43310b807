// Stand-in for GooglePlayGames.BasicApi (the Google Play Games plugin's configuration and achievement records).
namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public bool IsUnlocked { get; set; }
	}

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
