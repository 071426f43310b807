/*
 * A header cell for the challenge list that holds its header type and text and can be stretched to
 * a given width. After Awake, its foldout button is disabled and the foldout root hidden until
 * UseFoldout is set true.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeScrollHeaderCell : FoldoutCell
    {
        [SerializeField] private UILabel _headerLabel;
        [SerializeField] private GameObject _foldoutRoot;

        internal EntryHeaderType HeaderType { get; set; }

        internal string HeaderText { set { _headerLabel.text = value; } }
        internal bool UseFoldout
        {
            set
            {
                // _button is inherited from FoldoutCell. Disabling it together with hiding the
                // foldout root keeps a header without a foldout from toggling.
                _button.SafeIsEnabled(value);
                _foldoutRoot.SafeSetActive(value);
            }
        }
        /// <summary>
        /// Needs a GridCellStretch component on the same object; without one, GetComponent returns
        /// null and this setter throws.
        /// </summary>
        internal Transform WidthStretchTransform { set { GetComponent<GridCellStretch>().StretchToWidth(value); } }
        protected override void Awake()
        {
            base.Awake();
            UseFoldout = false;
        }
    }
}
