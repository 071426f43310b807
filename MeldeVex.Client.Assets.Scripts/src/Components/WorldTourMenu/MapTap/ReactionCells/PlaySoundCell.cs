/*
 * Plays a sound on tap, using the GameObject's AudioSource only as a holder for the clip.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class PlaySoundCell : ComponentBasedReactionCell<AudioSource>
  {
    public override void OnTap(ColliderTappedArgs args = null)
    {
      if (!ValidateComponentExists())
        return;

      AudioClip audioClip = CachedComponent.clip;
      // The clip is played through the AudioManager singleton rather than through the AudioSource
      // itself.
      Singleton<AudioManager>.Instance.PlaySound(audioClip, false, 1f, null, null);
    }
  }
}
