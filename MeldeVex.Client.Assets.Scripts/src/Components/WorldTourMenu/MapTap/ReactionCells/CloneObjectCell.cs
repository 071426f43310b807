/*
 * Copies its own GameObject when tapped, places the copy beside the original, and passes the tap
 * on to the copy. The copy is then destroyed after the lifetime set through InitializeValues.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class CloneObjectCell : ReactionCell
  {
    [SerializeField]
    private float? _destructionTime;
    public void InitializeValues(float? destructionTime)
    {
      _destructionTime = destructionTime;
    }

    public override void OnTap(ColliderTappedArgs args = null)
    {
      // Instantiating the component copies the whole GameObject. Destroying the copied
      // CloneObjectCell component then stops the copy from cloning again.
      var cloned = Instantiate(this);
      var go = cloned.gameObject;
      Destroy(cloned);
      go.transform.parent = transform.parent;
      // For example, "tap_clone(lifetime:2)(Clone)" becomes "tap_cloned(lifetime:2)". "cloned" is
      // not a key in MapTapCellFactory's table.
      var name = go.name.ToLower();
      name = name.Replace("(clone)", string.Empty);
      name = name.Replace("clone", "cloned");
      go.name = name;
      var reactionCell = go.AddMissingComponent<MapTapRootCell>();
      reactionCell.ReactToTap(args);
      // Without a lifetime the error is logged and the copy is never scheduled for destruction.
      if (_destructionTime != null)
      {
        Destroy(go, _destructionTime.Value);
      }
      else
      {
        WoFDebug.LogError("_destructionTime was never set! " + gameObject.name, this);
      }
    }
  }
}
