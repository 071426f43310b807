/*
 * Shows exactly one of two labels for the notification pre-prompt: the no-prizes label when the
 * model has no sprite names, and the prizes label otherwise. Whichever label is visible receives
 * the model's accept button text.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class iOSNotificationPrePromptAlertView : AlertView
    {
        #region Inspector

        [Space(20)]

        [SerializeField]
        private UILabel _noPrizesLabel;

        [SerializeField]
        private UILabel _prizesLabel;

        #endregion

        public override void SetAlertModel(AlertModel model)
        {
            base.SetAlertModel(model);

            // A null or empty SpriteNames counts as no prizes.
            _noPrizesLabel.SafeSetActive(model.SpriteNames.IsNullOrEmpty());
            _prizesLabel.SafeSetActive(!model.SpriteNames.IsNullOrEmpty());

            if(model.SpriteNames.IsNullOrEmpty())
            {
                _noPrizesLabel.SafeSetText(model.AcceptButtonText);
            }
            else
            {
                _prizesLabel.SafeSetText(model.AcceptButtonText);
            }
        }
    }
}
