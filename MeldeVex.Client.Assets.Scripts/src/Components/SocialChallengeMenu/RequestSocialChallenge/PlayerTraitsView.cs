/*
 * Shows one suggested player's traits, average score and nearby state. OnAwake builds a fixed pool
 * of trait cells under the grid, sized by the configured maximum. Each later SuggestedUser
 * assignment reuses that pool, filling one cell per trait and hiding the rest. Each cell's image
 * is fetched asynchronously and attached when it arrives, so a cell can show its text before its
 * texture.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    using System.Collections.Generic;
    using Configuration;
    using Extensions.CymetecExtensions;
    using UnityEngine;
    using ViewManagement;
    using MeldeVex.Common.Models.SuggestedUsers;
    using Services.Image;
    using Utilities;
    using Trait = MeldeVex.Common.Models.SuggestedUsers.Trait;
    using Extensions.NGUIExtensions;
    using Extensions;

    public class PlayerTraitsView : View
    {
        [SerializeField] private UIGrid _traitsGrid;
        [SerializeField] private UILabel _score;
        [SerializeField] private GameObject _nearbyOn;
        [SerializeField] private GameObject _nearbyOff;
        [SerializeField] private TraitCell _traitPrefab;

        private List<TraitCell> TraitCells
        {
            get; set;
        }

        private static int MaxTraitsToShow
        {
            get
            {
                return GameConfigurations.SocialChallenge.SuggestedPlayersMaxTraitsToShow;
            }
        }

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return View.HardwareBackButtonSupport.Ignore;
            }
        }

        /// <summary>
        /// Starts with the nearby-off indicator and a zero score, so the view has defined content
        /// before any user is assigned.
        /// </summary>
        protected override void OnAwake()
        {
            IsNearby = false;
            AverageScore = 0;

            TraitCells = new List<TraitCell>();
            // The pool size is read only here, so traits beyond this count are never shown on this
            // view.
            for (int i = 0; i < MaxTraitsToShow; i++)
            {
                TraitCell newTraitCell = Instantiate(_traitPrefab);
                newTraitCell.transform.parent = _traitsGrid.transform;
                newTraitCell.transform.ResetLocalTransform();
                // Cells are offset by this view's base depth so they draw in its layer, and they
                // stay hidden until SetTraits fills them.
                newTraitCell.AddWidgetDepth(BaseDepth);
                newTraitCell.SafeDeactivate();
                TraitCells.Add(newTraitCell);
            }
        }

        internal SuggestedUser SuggestedUser
        {
            set
            {
                // A null user is ignored, which leaves whatever the previous user set still on
                // screen.
                if (value == null)
                {
                    return;
                }

                SetTraits(value.Traits);
                AverageScore = value.AverageScore;
                IsNearby = value.Nearby;
            }
        }

        private int AverageScore
        {
            set
            {
                _score.text = ((decimal)value).CurrencyFormat();
            }
        }

        private bool IsNearby
        {
            set
            {
                _nearbyOff.SafeSetActive(!value);
                _nearbyOn.SafeSetActive(value);
            }
        }

        private void SetTraits(List<Trait> traitsData)
        {
            // A null or empty list hides every cell, so cells from an earlier user are not shown.
            if (traitsData.IsNullOrEmpty())
            {
                for (int i = 0; i < TraitCells.Count; i++)
                {
                    TraitCells[i].SafeDeactivate();
                }

                _traitsGrid.repositionNow = true;
            }
            else
            {
                // Runs to the larger of the two counts. With 5 cells and 3 traits, cells 0 to 2
                // are filled and cells 3 and 4 are hidden. With 7 traits and 5 cells, cells 0 to 4
                // are filled, the loop logs an error at i = 5, and traits 5 and 6 are dropped.
                for (int i = 0; i < traitsData.Count || i < TraitCells.Count; i++)
                {
                    if (i >= TraitCells.Count)
                    {
                        WoFDebug.LogError("Current Suggested Player has more traits than UI allows room for!");
                        break;
                    }

                    if (i >= traitsData.Count)
                    {
                        TraitCells[i].SafeDeactivate();
                        continue;
                    }

                    Trait data = traitsData[i];
                    TraitCell cell = TraitCells[i];

                    cell.HeaderText = data.DisplayName;
                    cell.BodyText = data.Description;

                    // The lambda captures this iteration's own cell variable, so each downloaded
                    // texture lands on the cell for its own trait.
                    CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(data.NewGameImage, (tex) => cell.Texture = tex));
                    cell.SafeActivate();
                }

                // Lays out the grid again so that hidden cells leave no gaps.
                _traitsGrid.repositionNow = true; 
            }
        }
    }
}
