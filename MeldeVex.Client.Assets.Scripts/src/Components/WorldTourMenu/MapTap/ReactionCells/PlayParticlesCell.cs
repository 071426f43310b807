/*
 * Restarts the GameObject's ParticleSystem on each tap.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class PlayParticlesCell : ComponentBasedReactionCell<ParticleSystem>
  {
    public override void OnTap(ColliderTappedArgs args = null)
    {
      if (!ValidateComponentExists())
        return;
      // Stopping first makes a tap restart an effect that is already playing.
      CachedComponent.Stop();
      CachedComponent.Play();
    }
  }
}
