/*
 * A row pairing a label with a toggle. Callers set the text and checked state through write-only
 * properties and read the label's height for layout.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class CheckBoxCell : MonoBehaviour
    {
        #region Fields and Properties

        [SerializeField]
        UILabel _text;

        [SerializeField]
        UIToggle _checkBox;

        public float Height {
            get { return _text.height; }
        }

        public string Text {
            set { _text.SafeSetText(value); }
        }

        public bool Toggle {
            set { _checkBox.value = value; }
        }
        #endregion
    }


}
