/*
 * Raises the Stamped event, with this component as sender, each time OnStamp is called; OnStamp
 * does nothing else.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class SouvenirStampedTrigger : MonoBehaviour
    {
        public event EventHandler Stamped;
        public void OnStamp()
        {
            Stamped.InvokeIfNotNull(this);
        }
    }
}
