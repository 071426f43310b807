/*
 * Reward screen that lists prizes under a header picked by HeaderType. Init stores the type, shows
 * or hides the optional extra text, activates the matching header and sets its text. It then runs
 * the inherited Init with the prizes and display options. Three header objects are handled. At
 * most one is active, and None activates none. Collection and milestone rewards get fixed header
 * text, and every other type clears it.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Pat;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class GeneralRewardView : ListRewardItemsView
    {
        #region Editor Fields
        [SerializeField]
        private UILabel _headerLabel;

        [SerializeField]
        private UILabel _additionalTextLabel;

        [SerializeField]
        private GameObject _additionalTextRoot;
        #endregion

        #region Properties

        private HeaderType RewardType
        {
            get;
            set;
        }

        private string AdditionalText
        {
            set 
            {
                // The root is shown only for non-empty text. Null or empty hides the whole block.
                _additionalTextRoot.SafeSetActive(!string.IsNullOrEmpty(value));
                _additionalTextLabel.SafeSetTextOrDeactivate(value);
            }
        }
        #endregion

        internal void Init(HeaderType headerType, List<Prize> prizes, bool showContinueButton, int? backgroundPanelLayer, bool hideBackground, string additionalText = null)
        {
            RewardType = headerType;
            AdditionalText = additionalText;

            // The header is set before the inherited Init with the prize list.
            SetActiveHeader(headerType);
            Init(prizes, showContinueButton, backgroundPanelLayer, hideBackground);
        }

        private GameObject GetHeaderGameObject(HeaderType headerType)
        {
            switch (headerType)
            {
                case HeaderType.CollectionComplete:
                    return _collectionHeader;
                case HeaderType.Milestone:
                    return _milestoneHeader;
                case HeaderType.ShowRewards:
                    return _showRewardsHeader;
                default:
                    // None and any unlisted value give null, which leads SetActiveIfTarget to
                    // deactivate all three headers.
                    return null;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can choose another header object or text.
        /// </summary>
        protected virtual void SetActiveHeader(HeaderType headerType)
        {
            SetActiveHeaderObject(GetHeaderGameObject(headerType));
            SetHeaderText(GetHeaderText(headerType));
        }

        private void SetActiveHeaderObject(GameObject activeHeader)
        {
            // The headers passed here are the only ones toggled, so a new header type also needs
            // to be added to this array.
            SetActiveIfTarget(activeHeader, new []{_collectionHeader, _milestoneHeader, _showRewardsHeader});
        }

        private void SetActiveIfTarget(GameObject target, params GameObject[] objects)
        {
            for (var i = 0; i < objects.Length; i++)
            {
                // The object matching the target is activated and every other one is deactivated.
                objects[i].SetActive(objects[i] == target);
            }
        }

        private string GetHeaderText(HeaderType headerType)
        {
            switch (headerType)
            {
                case HeaderType.CollectionComplete:
                    return "COLLECTION COMPLETED!";
                case HeaderType.Milestone:
                    return "MILESTONE COMPLETED!";
                case HeaderType.ShowRewards:
                    // Show rewards have a header object but no text, so the label is set to null.
                    return null;
                default:
                    return null;
            }
        }

        protected void SetHeaderText(string text)
        {
            _headerLabel.text = text;
        }
        #region Nested Types
        public enum HeaderType
        {
            /// <summary>
            /// None has no header object and no text.
            /// </summary>
            None,
            CollectionComplete,
            Milestone,
            ShowRewards
        }
        #endregion
    }
}
