/*
 * Keeps one shared constant, the header text pattern for a round summary. The pattern has one
 * placeholder, so formatting it needs at least one argument.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries
{
    public static class ShowSummaryMenuSettings
    {
        /// <summary>
        /// {0} is the round name, so "Bonus" gives "Bonus Winner".
        /// </summary>
        public const string RoundSummaryHeader = "{0} Winner";
    }
}
