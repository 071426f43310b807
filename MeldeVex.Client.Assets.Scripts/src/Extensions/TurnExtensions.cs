/*
 * Finds the last action of a given type in a turn's action list; FindLast returns the type's
 * default value when none matches.
 */
using System;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
	using JetBrains.Annotations;
	using MeldeVex.Common.Models.Turn;

	public static class TurnExtensions
	{
		[System.Diagnostics.Contracts.Pure]
		public static TurnAction GetLastActionOfType([NotNull] this Turn turn, TurnActionType turnActionType)
		{
			return turn.TurnActions.FindLast(turnAction => turnAction.Type == turnActionType);
		}
	}
}
