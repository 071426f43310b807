/*
 * Answers questions about a turn-based game list entry from the device user's side, comparing its
 * player ids with the device user's id from UserService and its status flags. The result checks
 * build on each other: IsGameActive relies on DevicePlayerHasActionToPerform, which relies on
 * IsGameOverForResults and DevicePlayerWonFromResignation. ToTurnBasedGame turns a list entry into
 * a full game, and GetQuickSolveBonusForTurnCount reads a bonus from that game's config.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
	using JetBrains.Annotations;

	public static class TurnBasedGameListItemExtensions
	{
		[System.Diagnostics.Contracts.Pure]
		public static bool IsPlayerOneDevicePlayer([NotNull] this TurnBasedGameListItem game)
		{
			// FindIndex gives -1 when the device user is absent, so this is true only when the
			// device user is first in PlayerIds.
			return game.PlayerIds.FindIndex(id => id == Singleton<UserService>.Instance.DeviceUserDtoId) == 0;
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsCurrentPlayerDevicePlayer([NotNull] this TurnBasedGameListItem game)
		{
			return game.CurrentPlayerId == Singleton<UserService>.Instance.DeviceUserDtoId;
		}

		[System.Diagnostics.Contracts.Pure]
		public static int GetDevicePlayerId([NotNull] this TurnBasedGameListItem game)
		{
			// List.Find returns default(int), which is 0, when nothing matches, so the result is
			// either the device user's id or 0.
			return game.PlayerIds.Find(id => id == Singleton<UserService>.Instance.DeviceUserDtoId);
		}

		[System.Diagnostics.Contracts.Pure]
		public static int GetOpponentPlayerId([NotNull] this TurnBasedGameListItem game)
		{
			// Takes the first id that is not the device user's; with two players that is the
			// opponent, and 0 if every id matches.
			return game.PlayerIds.Find(id => id != Singleton<UserService>.Instance.DeviceUserDtoId);
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsOpponentBlocked([NotNull] this TurnBasedGameListItem game)
		{
			var opponentId = game.PlayerIds.Find(id => id != Singleton<UserService>.Instance.DeviceUserDtoId);
			// Uses the same opponent lookup as GetOpponentPlayerId, so an id of 0 reaches
			// IsUserBlocked when no opponent is found.
			return Singleton<FriendsService>.Instance.IsUserBlocked(opponentId);
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsGamePlayable([NotNull] this TurnBasedGameListItem game)
		{
			return game.Status != GameStatus.Rejected &&
			       game.Status != GameStatus.Resigned &&
			       !game.IsGameOver &&
			       !game.IsOpponentBlocked();
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsGameActive([NotNull] this TurnBasedGameListItem game)
		{
			// DevicePlayerHasActionToPerform is true when it is the device user's turn or unseen
			// results are waiting, such as a win by the opponent's resignation.
			return
				!IsOpponentBlocked(game) &&
				!game.ShowedGameResults &&
				!game.DevicePlayerLostFromResignation() &&
				game.DevicePlayerHasActionToPerform();
		}

		[System.Diagnostics.Contracts.Pure]
		public static int GetDevicePlayerIndex([NotNull] this TurnBasedGameListItem game)
		{
			return game.PlayerIds.FindIndex(id => id == Singleton<UserService>.Instance.DeviceUserDtoId);
		}

		[System.Diagnostics.Contracts.Pure]
		public static int GetOpponentPlayerIndex([NotNull] this TurnBasedGameListItem game)
		{
			return game.PlayerIds.FindIndex(id => id != Singleton<UserService>.Instance.DeviceUserDtoId);
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsGameCompletedAndDevicePlayerWon([NotNull] this TurnBasedGameListItem game)
		{
			// Any winning id other than the opponent's counts as a device win once results were
			// shown.
			return game.ShowedGameResults && game.WinningPlayerId != game.GetOpponentPlayerId();
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsGameCompletedAndDevicePlayerLost([NotNull] this TurnBasedGameListItem game)
		{
			return game.ShowedGameResults && game.WinningPlayerId == game.GetOpponentPlayerId();
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool DevicePlayerWonFromResignation([NotNull] this TurnBasedGameListItem game)
		{
			return game.Status == GameStatus.Resigned && game.ResigningPlayerId.HasValue && game.ResigningPlayerId != Singleton<UserService>.Instance.DeviceUserDtoId;
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool DevicePlayerLostFromResignation([NotNull] this TurnBasedGameListItem game)
		{
			// ResigningPlayerId is nullable; HasValue keeps a missing id from ever matching.
			return game.Status == GameStatus.Resigned && game.ResigningPlayerId.HasValue && game.ResigningPlayerId == Singleton<UserService>.Instance.DeviceUserDtoId;
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool Player2Resigned([NotNull] this TurnBasedGameListItem game)
		{
			// PlayerIds[1] throws when fewer than two players are listed.
			return (game.Status == GameStatus.Resigned && game.ResigningPlayerId.HasValue && game.ResigningPlayerId == game.PlayerIds[1]);
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsGameOverAndNotElegableForBonus([NotNull] this TurnBasedGameListItem game)
		{
			// Expired is included here but not in IsGamePlayable.
			return game.Status == GameStatus.Rejected || game.Status == GameStatus.Resigned || game.Status == GameStatus.Expired;
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool IsGameOverForResults([NotNull] this TurnBasedGameListItem game)
		{
			var gameOverForResults = game.Status == GameStatus.Won ||
			       game.Status == GameStatus.Tied ||
			       game.DevicePlayerWonFromResignation();
			// A loss by the device user's own resignation is not included, so it never asks for a
			// results screen.
			return ! game.ShowedGameResults && gameOverForResults;
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool DevicePlayerHasActionToPerform([NotNull] this TurnBasedGameListItem game)
		{
			return !game.ShowedGameResults && (game.IsCurrentPlayerDevicePlayer() || game.IsGameOverForResults());
		}

		[System.Diagnostics.Contracts.Pure]
		public static bool MustRespondToGameRequest([NotNull] this TurnBasedGameListItem game)
		{
			// Only the second turn of a requested game asks the device user to accept or reject.
			return game.Status == GameStatus.Requested
			       && game.CurrentTurn == 2
			       && game.IsCurrentPlayerDevicePlayer()
			       && !game.StartContext.IsPhantom(); // Any phantom game should disappear
		}

		[System.Diagnostics.Contracts.Pure]
		public static TurnBasedGame ToTurnBasedGame([NotNull]this TurnBasedGameListItem listItem)
		{
			// Only the listed fields are carried over; PlayerIds is the same list instance, not a
			// copy.
			return new TurnBasedGame
					   {
							   PlayerIds = listItem.PlayerIds,
							   GameId = listItem.GameId,
							   CurrentTurn = listItem.CurrentTurn,
							   CurrentPlayerId = listItem.CurrentPlayerId,
							   Status = listItem.Status,
							   StartDate = listItem.StartDate,
							   LastTurnDate = listItem.LastTurnDate,
							   ResigningPlayerId = listItem.ResigningPlayerId,
							   WinningPlayerId = listItem.WinningPlayerId,
							   EndDate = listItem.EndDate,
							   Version = listItem.Version,
							   LastTurnDescription = listItem.LastTurnDescription
					   };
		}

		[System.Diagnostics.Contracts.Pure]
		public static int GetQuickSolveBonusForTurnCount(this TurnBasedGame game, int numTurns)
		{
			var fastSolveBonus = game.Config.FastSolveBonus;
			// For a bonus table of 3 entries, numTurns 1 uses index 0 and numTurns 5 is clamped to
			// index 2.
			var bonusIndex = Mathf.Clamp(numTurns - 1, 0, fastSolveBonus.Count - 1);
			var bonusAmount = fastSolveBonus.Get(bonusIndex);

			if (bonusAmount > 0)
			{
				// The player's buff is added only to a positive base bonus, so a zero bonus stays
				// zero.
				bonusAmount += game.CurrentPlayer.FastSolveBuffAmount;
			}

			return bonusAmount;
		}
	}
}
