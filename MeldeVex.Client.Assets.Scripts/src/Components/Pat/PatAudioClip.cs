/*
 * Names the Pat voice lines as typed constants, each wrapping a slash-separated identifier grouped
 * by feature. PatAudioManager.PlayAudio looks the identifier up in the voice bundle manifest and
 * appends a randomly chosen variant, so one constant can stand for several recordings. The nested
 * static classes only group constants and hold no state.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Pat
{
	public class PatAudioClip
	{
		/// <summary>
		/// The identifier is not checked here; a value with no manifest entry only shows up when
		/// PlayAudio asserts.
		/// </summary>
		public PatAudioClip(string identifier)
		{
			Identifier = identifier;
		}

		/// <summary>
		/// PlayAudio uses this as both the manifest key and the path prefix; for example,
		/// "show/round/win" with variant v loads clip "show/round/win/v" from the voice bundle.
		/// </summary>
		public string Identifier { get; private set; }

		public static class Ads
		{
			/// <summary>
			/// Static readonly instances are created once per class, so the same object can be
			/// passed to PlayAudio again and again.
			/// </summary>
			public static readonly PatAudioClip Interstitial = new PatAudioClip("ads/interstitial");
		}

		public static class IAP
		{
			public static readonly PatAudioClip Tickets = new PatAudioClip("iap/tickets");
			public static readonly PatAudioClip General = new PatAudioClip("iap/general");
		}

		public static class WorldTour
		{
			/// <summary>
			/// WorldTour identifiers use the lower-case segment "worldtour" rather than the class
			/// name.
			/// </summary>
			public static readonly PatAudioClip LevelUp = new PatAudioClip("worldtour/levelup");
			public static readonly PatAudioClip Souvenir = new PatAudioClip("worldtour/souvenir");
			public static readonly PatAudioClip CollectionComplete = new PatAudioClip("worldtour/collectioncomplete");
			public static readonly PatAudioClip NewLocation = new PatAudioClip("worldtour/newlocation");
		}

		public static class Tournaments
		{
			public static readonly PatAudioClip Summary = new PatAudioClip("tournaments/summary");
		}

		public static class Show
		{
			/// <summary>
			/// Identifiers under Show share the "show/" prefix followed by a sub-area such as
			/// "bonus" or "guess"; class names and path segments do not always match.
			/// </summary>
			public static class BonusRound
			{
				public static readonly PatAudioClip Start = new PatAudioClip("show/bonus/start");
				public static readonly PatAudioClip Enter = new PatAudioClip("show/bonus/enter");
				public static readonly PatAudioClip Win = new PatAudioClip("show/bonus/win");
				public static readonly PatAudioClip Lose = new PatAudioClip("show/bonus/lose");
				public static readonly PatAudioClip Prizes = new PatAudioClip("show/bonus/prizes");
			}

			public static class GuessLetter
			{
				/// <summary>
				/// Correct, Incorrect and Hint exist in both GuessLetter and Solve with different
				/// paths, so the enclosing class decides which line plays.
				/// </summary>
				public static readonly PatAudioClip Correct = new PatAudioClip("show/guess/correct");
				public static readonly PatAudioClip Incorrect = new PatAudioClip("show/guess/incorrect");
				public static readonly PatAudioClip Hint = new PatAudioClip("show/guess/hint");
			}

			public static class Solve
			{
				public static readonly PatAudioClip Correct = new PatAudioClip("show/solve/correct");
				public static readonly PatAudioClip Incorrect = new PatAudioClip("show/solve/incorrect");
				public static readonly PatAudioClip Hint = new PatAudioClip("show/solve/hint");
			}

			public static class StandardRound
			{
				/// <summary>
				/// Identifiers here use "round" as the path segment, not "standardround".
				/// </summary>
				public static readonly PatAudioClip Start = new PatAudioClip("show/round/start");
				public static readonly PatAudioClip Win = new PatAudioClip("show/round/win");
				public static readonly PatAudioClip Lose = new PatAudioClip("show/round/lose");
				public static readonly PatAudioClip NoMoreVowels =  new PatAudioClip("show/round/nomorevowels");
				public static readonly PatAudioClip NoMoreConsonants = new PatAudioClip("show/round/nomoreconsonants");
			}

			public static class Summary
			{
				public static readonly PatAudioClip Win = new PatAudioClip("show/summary/win");
			}

			public static class Matchmaking
			{
				/// <summary>
				/// Unlike its siblings, this path has no further segment, so Start resolves
				/// directly to "show/matchmaking" plus a variant.
				/// </summary>
				public static readonly PatAudioClip Start = new PatAudioClip("show/matchmaking");
			}

			public static class Wedge
			{
				public static readonly PatAudioClip Bankrupt = new PatAudioClip("show/wedge/bankrupt");
				public static readonly PatAudioClip BigMoney = new PatAudioClip("show/wedge/bigmoney");
				public static readonly PatAudioClip Prize = new PatAudioClip("show/wedge/prize");
				public static readonly PatAudioClip NearMissBad = new PatAudioClip("show/wedge/nearmissbad");
				public static readonly PatAudioClip NearMissGood = new PatAudioClip("show/wedge/nearmissgood");

				/// <summary>
				/// Special-wedge lines nest one level deeper, under "show/wedge/special/".
				/// </summary>
				public static class Special
				{
					
					public static readonly PatAudioClip New = new PatAudioClip("show/wedge/special/new");
					public static readonly PatAudioClip FirstTime = new PatAudioClip("show/wedge/special/firsttime");
					public static readonly PatAudioClip FreePlay = new PatAudioClip("show/wedge/special/freeplay");
					public static readonly PatAudioClip Surprise = new PatAudioClip("show/wedge/special/surprise");
					public static readonly PatAudioClip Mystery = new PatAudioClip("show/wedge/special/mystery");
					public static readonly PatAudioClip Express = new PatAudioClip("show/wedge/special/express");
					public static readonly PatAudioClip Multiplier = new PatAudioClip("show/wedge/special/multiplier");
					public static readonly PatAudioClip Jackpot = new PatAudioClip("show/wedge/special/jackpot");
					public static readonly PatAudioClip Solve = new PatAudioClip("show/wedge/special/solve");
					public static readonly PatAudioClip Hint = new PatAudioClip("show/wedge/special/hint");
					public static readonly PatAudioClip Equalizer = new PatAudioClip("show/wedge/special/equalizer");
					public static readonly PatAudioClip DoubleOrNothing = new PatAudioClip("show/wedge/special/doubleornothing");
					public static readonly PatAudioClip Theft = new PatAudioClip("show/wedge/special/theft");
					public static readonly PatAudioClip Joker = new PatAudioClip("show/wedge/special/joker");
				}
			}
		}
	}
}
