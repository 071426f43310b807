/*
 * Animates a player's icon between two points, starting the profile picture load and the movement
 * together. The picture is set on the UITexture whenever the load calls back, without holding up
 * the flight.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Common.Models.Game;

namespace  MeldeVex.Client.Assets.Scripts.Effects
{
    public class PlayerTransferParticle : GenericTransferParticle
    {
        public void AnimateParticle(Player player, Vector3 from, Vector3 to, Action onFinished = null)
        {
            StartCoroutine(ImageService.GetProfilePicture(player, (texture) => 
            {
                AnimatedParticle.GetComponent<UITexture>().mainTexture = texture;
            }));
            AnimateIcon(from, to, onFinished);
        }
    }
}
