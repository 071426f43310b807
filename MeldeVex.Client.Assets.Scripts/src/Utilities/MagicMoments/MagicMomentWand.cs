/*
 * Inspector button component that raises its configured magic moment through MagicMomentManager; a
 * None type raises nothing.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments
{
    public class MagicMomentWand : MonoBehaviour
    {
        [SerializeField]
        private MagicMomentType _magicMomentType;

        [EditorButton]
        public void DispatchMagicMoment()
        {
            MagicMomentManager.Dispatch(_magicMomentType);
        }
    }
}
