/*
 * Contract for switching among indexed views by index or to the next one, animated unless told
 * otherwise, plus show and hide.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.ViewController {
  public interface IMultiViewController {
    int ActiveIndex { get; }
    void Activate(int index, bool animate = true);
    void ActivateNext(bool animate = true);
    void Show();
    void Hide();
  }
}
