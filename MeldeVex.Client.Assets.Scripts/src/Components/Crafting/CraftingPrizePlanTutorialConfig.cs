/*
 * Carries the callbacks, target transform and flag that the prize-plan tutorial manager reads to
 * drive a particular crafting screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanTutorialConfig
    {
        #region Properties

        public bool PrizePlanAlreadyGranted { get; set; }

        public Action<List<Ingredient>, Action> PlayTutorialRewardAnimation { get; set; }
        public Action TutorialPromptPreInit { get; set; }
        public Transform TutorialPromptTransform { get; set; }
        public Vector3? TutorialPromptCustomArrowPosition { get; set; }

        #endregion
    }
}
