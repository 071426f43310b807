/*
 * Fills one stats group prefab from a StatGroupData. The group setter writes the title, then hands
 * each stat, in enumeration order, to the serialized sub-entry at the same index. Each sub-entry
 * shows a title, at most one icon source and a value.
 */
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile.ProfileSections
{
    public class UserStatsSectionEntryCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UserStatsSectionEntryCellSubEntry[] _subEntries;

        /// <summary>
        /// Write-only: a null value is ignored and leaves the previous content. The sub-entry array
        /// length must equal the stat count; on a mismatch it asserts and returns after the title
        /// is already set, so the sub-entries keep their old content.
        /// </summary>
        public UserStatsSectionContentView.StatGroupData Data
        {
            set
            {
                if (value == null) return;

                _titleLabel.SafeSetText(value.Title);

                if (_subEntries.IsNullOrEmpty() || _subEntries.Length != value.Data.Count())
                {
                    WoFDebug.Assert(false, "Stats group prefab has different count of sub entries than provided with data. Don't do that.");
                    return;
                }

                // For example, three stats go to _subEntries[0], [1] and [2] in order.
                var subEntryIndex = 0;
                foreach (var stat in value.Data)
                {
                    _subEntries[subEntryIndex++].Data = stat;
                }
            }
        }

        [System.Serializable]
        public class UserStatsSectionEntryCellSubEntry
        {
            [SerializeField]
            private UILabel _titleLabel;

            [SerializeField]
            private UISprite _iconSprite;

            [SerializeField]
            private UITexture _texture;

            [SerializeField]
            private UILabel _valueLabel;

            /// <summary>
            /// Icon precedence: a non-empty sprite name wins, else a non-null texture, else both
            /// are hidden. The element not used is deactivated so that only one icon ever shows.
            /// </summary>
            public UserStatsSectionContentView.StatData Data
            {
                set
                {
                    _titleLabel.SafeSetText(value.Title);

                    if (!string.IsNullOrEmpty(value.IconSpriteName))
                    {
                        _texture.SafeDeactivate();
                        _iconSprite.SafeActivate();

                        _iconSprite.SetSpriteName(value.IconSpriteName);
                    }
                    else if (value.Texture != null)
                    {
                        _texture.SafeActivate();
                        _iconSprite.SafeDeactivate();

                        _texture.mainTexture = value.Texture;
                    }
                    else
                    {
                        _iconSprite.SafeDeactivate();
                        _texture.SafeDeactivate();
                    }

                    // A null or empty value shows "---" instead of a blank label.
                    _valueLabel.SafeSetText(string.IsNullOrEmpty(value.Value) ? "---" : value.Value);
                }
            }
        }
    }
}
