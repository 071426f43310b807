/*
 * Restarts the GameObject's Animation when tapped, choosing a random clip when more than one is
 * present.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class PlayAnimationCell : ComponentBasedReactionCell<Animation>
  {
    public override void OnTap(ColliderTappedArgs args = null)
    {
      if (!ValidateComponentExists())
        return;

      CachedComponent.Stop();

      // Range is exclusive at the top, so with 3 clips the index is 0, 1 or 2. The loop then walks
      // the AnimationStates up to that index.
      if (CachedComponent.GetClipCount() > 1)
      {
        string clipName = null;
        int numclips = UnityEngine.Random.Range(0, CachedComponent.GetClipCount());
        int curClip = 0;
        foreach (AnimationState clip in CachedComponent)
        {
          if (curClip == numclips)
          {
            clipName = clip.name;
            break;
          }
          curClip++;
        }
        if (clipName != null)
        {
          CachedComponent.Play(clipName, PlayMode.StopAll);
        }
        else
        {
          WoFDebug.LogError("couldn't get valid animation " + gameObject.name, this);
          CachedComponent.Play(PlayMode.StopAll);
        }
      }
      else
      {
        // With one clip or none, the default clip is played.
        CachedComponent.Play(PlayMode.StopAll);
      }
    }
  }
}
