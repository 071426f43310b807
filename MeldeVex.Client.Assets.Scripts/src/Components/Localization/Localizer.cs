/*
 * On Awake, it replaces an assigned label's text with the LocalizationService result, using the
 * label's current text as the lookup key.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Localization;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Localization
{
    public class Localizer : MonoBehaviour
    {
        // Label that is about to be localized
        [SerializeField]
        UILabel _localizeElement;

        // Property for _localizeElement
        public UILabel LocalizeElement
        {
            get { return this._localizeElement; }
            set { this._localizeElement = value; }
        }

        // Localize value on awake
        public void Awake()
        {
            // With no label nothing happens. A label assigned through LocalizeElement after Awake
            // is not localized.
            if (_localizeElement != null)
            {
                // The label's text is both the key and the destination of the result.
                _localizeElement.text = Singleton<LocalizationService>.Instance.Localize(_localizeElement.text);
            }
        }
    }
}
