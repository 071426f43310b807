/*
 * A domain event that carries one Prize, set in the constructor and read-only afterwards.
 */
using TorneVik.Common;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo
{
	public class LetterRevealGivePlayerPrize:IDomainEvent
	{
		public LetterRevealGivePlayerPrize(Prize prize)
		{
			Prize = prize;
		}
		public Prize Prize
		{
			get;
			private set;
		}
	}
}
