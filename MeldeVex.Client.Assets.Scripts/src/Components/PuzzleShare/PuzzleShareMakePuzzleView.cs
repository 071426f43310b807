/*
 * Holds the make-puzzle screen's widgets: the category label, a prompt line, and the transforms
 * where the controller places the keyboard and the pat content. The controller calls Init once,
 * calls UpdateVariables whenever a category is chosen, and writes Prompt after each edit.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareMakePuzzleView : View
    {
        #region Init

        internal void Init()
        {
            // Init fixes the view's draw depth from the shared UI settings and clears any leftover
            // prompt.
            BaseDepth = UISettings.BaseDepths.PuzzleShareMenuDepths.PuzzleShareMakePuzzleDepth;
            Prompt = string.Empty;
        }

        internal void UpdateVariables(string categoryName)
        {
            _clueLabel.text = categoryName;
        }

        #endregion

        #region Unity hooks

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return View.HardwareBackButtonSupport.Ignore;
            }
        }
        #endregion

        #region Properties

        internal Transform KeyboardContainer
        {
            get
            {
                return _keyboardContainer;
            }
        }

        internal Transform PatContainer
        {
            get
            {
                return _patContainer;
            }
        }

        /// <summary>
        /// Prompt is write-only; the text goes through SafeSetTextOrDeactivate, and the controller
        /// passes an empty string when no prompt applies.
        /// </summary>
        internal string Prompt
        {
            set
            {
                _promptLabel.SafeSetTextOrDeactivate(value);
            }
        }
        #endregion

        #region Serialized variables

        [SerializeField]
        Transform _keyboardContainer;
        [SerializeField]
        Transform _patContainer;
        [SerializeField]
        UILabel _clueLabel;
        [SerializeField]
        UILabel _promptLabel;

        #endregion
    }
}
