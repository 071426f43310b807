/*
 * Contract for tab contents with will-show and did-hide hooks, a visibility flag, and a setter
 * that may animate and takes an optional completion callback.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Utilities.ViewController {
  public interface ITabContents {
    void TabContentsWillShow();
    void TabContentsDidHide();
    bool IsViewVisible { get; }
    void SetViewIsVisible(bool visible, bool animated, Action onComplete = null);
  }
}
