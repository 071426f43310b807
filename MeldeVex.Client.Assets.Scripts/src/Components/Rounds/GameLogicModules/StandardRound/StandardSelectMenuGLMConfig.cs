/*
 * Holds two options for the standard round's select menu, set once through the constructor and
 * read-only afterwards: whether the action timer resumes, and an optional custom prompt.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound
{
    /// <summary>
    /// A plain value holder with no behaviour; code outside the class cannot change either property
    /// after construction, so one instance can be passed around without being altered.
    /// </summary>
    public class StandardSelectMenuGLMConfig
    {
        /// <summary>
        /// Both default to off or null, which means the select menu restarts its timer normally and
        /// shows its usual prompt.
        /// </summary>
        public StandardSelectMenuGLMConfig(bool resumeActionTimer = false, string customActionPromptMessage = null)
        {
            this.ResumeActionTimer = resumeActionTimer;
            this.CustomActionPromptMessage = customActionPromptMessage;
        }

        public bool ResumeActionTimer { get; private set; }
        public string CustomActionPromptMessage { get; private set; }
    }
}
