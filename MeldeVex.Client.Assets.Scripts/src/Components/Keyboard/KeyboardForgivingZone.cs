/*
 * Adds a release trigger to its object so releasing a touch there repeats the click on
 * KeyboardLabelButton.CurrentButton, the key last dragged over, if one is set.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    public class KeyboardForgivingZone : MonoBehaviour
    {
        private void Awake()
        {
            UIEventTrigger trigger = gameObject.AddComponent<UIEventTrigger>();
            // EventDelegate finds the method by the name "OnClick", so renaming OnClick breaks
            // this hookup.
            trigger.onRelease.Add(new EventDelegate(this, "OnClick"));
        }

        public void OnClick()
        {
            if (KeyboardLabelButton.CurrentButton != null)
            { KeyboardLabelButton.CurrentButton.OnClick(); }
        }
    }
}
