/*
 * Carries one flag with the event that asks to move to the tournament hub, so the handler knows
 * whether to play the big transition.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class GoToTournamentHubEventArgs : EventArgs
    {
        public GoToTournamentHubEventArgs(bool bigTransition)
        {
            DoBigTransition = bigTransition;
        }

        public bool DoBigTransition { get; private set; }
    }
}
