/*
 * Carries the prizes won by claiming an achievement and the world position where their reward
 * display should start, both set once at construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
	public class AchievementClaimedEventArgs : EventArgs
	{
		public AchievementClaimedEventArgs(List<Prize> prizes, Vector3 position)
		{
			Prizes = prizes;
			Position = position;
		}

		public List<Prize> Prizes { get; private set; }
		public Vector3 Position { get; private set; }
	}
}
