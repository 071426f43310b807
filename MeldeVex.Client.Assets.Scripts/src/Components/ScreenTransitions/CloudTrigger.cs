/*
 * Runs a one-shot callback when the cloud cover reaches its trigger. CloudTriggerAction is static,
 * so all instances share it.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.UI;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    public class CloudTrigger : MonoBehaviour
    {
        public static Action CloudTriggerAction { get; set; }

        public void CloudCoverTrigger()
        {
            if (CloudTriggerAction == null)
            {
                // Default 
                UIService.Instance.EndScreenTransition(null);
            }
            else
            {
                CloudTriggerAction();
            }

            // Cleared after either path, so each action fires at most once and later triggers fall
            // back to ending the screen transition.
            CloudTriggerAction = null;
        }
    }
}
