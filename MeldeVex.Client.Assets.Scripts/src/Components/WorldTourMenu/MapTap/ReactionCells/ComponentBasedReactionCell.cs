/*
 * Base for reaction cells that act on one Unity component of type T on their own GameObject,
 * fetched through a cached lookup.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public abstract class ComponentBasedReactionCell<T> : ReactionCell where T : Component
  {
    private ComponentCacher<T> _componentCacher;

    protected T CachedComponent
    {
      get { return this.GetCachedComponent(ref _componentCacher); }
    }

    /// <summary>
    /// Logs and returns false when the component is absent, so callers can return early instead of
    /// touching a null reference.
    /// </summary>
    protected bool ValidateComponentExists()
    {
      if (CachedComponent == null)
      {
        var runtimeErrorMessage = string.Format("could not find {0} on: {1}", typeof (T), gameObject);
        WoFDebug.LogError(runtimeErrorMessage, this);
        return false;
      }
      return true;
    }
  }
}
