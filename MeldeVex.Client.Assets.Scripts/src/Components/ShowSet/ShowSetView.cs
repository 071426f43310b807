/*
 * Scene view for the show stage: it holds the background renderer, the set decoration, the board
 * platform and the round-win fireworks and confetti. Its controller calls Init, swaps in a custom
 * decoration, nudges the platform's position, tilt and height, and triggers the effects. Setting
 * the background texture goes through the renderer's material, which makes Unity create a
 * per-renderer copy; Instanced records this so OnDestroy destroys that copy. Confetti systems are
 * replaced by fresh clones on each play, and ClearEffects stops whatever is in the array when the
 * object is disabled.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.ShowSet {
  public class ShowSetView : View {
    private const string BackgroundShaderTexturePropertyName = "_MainTex";

    [SerializeField] private Renderer _backgroundRenderer;
    [SerializeField] private FireworkEffect[] _fireworkEffects;
    [SerializeField] private ParticleSystem[] _confettiParticles;
    [SerializeField] private float _fireworksDelay = 0;
    [SerializeField] private float _confettiDelay = 0;
    [SerializeField] private SurfaceReflection _surfaceReflection;
    [SerializeField] private ShowCameraTransitionAgent _cameraTransitionAgent;
    [SerializeField] private GameObject _defaultSetDecoration;
    [SerializeField] private GameObject _boardPlatform;

    /// <summary>
    /// True once SetBackgroundTexture has touched the renderer's material, meaning an instance
    /// material now exists that OnDestroy must destroy.
    /// </summary>
    private bool Instanced { get; set; }

    public override HardwareBackButtonSupport HardwareBackButtonResponse {
      get { return HardwareBackButtonSupport.Ignore; }
    }

    public ShowCameraTransitionAgent CameraTransitionAgent { get { return _cameraTransitionAgent; } }

    internal void Init() {
      CameraTransitionAgent.Init(Singleton<UIService>.Instance.WorldSpaceCamera);
    }

    internal void SetCustomDecoration(GameObject customSetDecorationPrefab) {
      // Nothing changes unless both the prefab and the default decoration exist; the default is
      // deactivated and the clone is placed under its parent.
      if (customSetDecorationPrefab != null && _defaultSetDecoration != null) {
        _defaultSetDecoration.SafeDeactivate();
        var customSetDecoInstance = (GameObject.Instantiate(customSetDecorationPrefab));
        customSetDecoInstance.name = "customSetDecoration";
        customSetDecoInstance.InitTransform(_defaultSetDecoration.transform.parent, _defaultSetDecoration);
      }
    }

    internal void AdjustVerticalPosition(float y) {
      transform.SetLocalY(y);
    }

    internal void AdjustPlatformVerticalPosition(float y){
      if(_boardPlatform != null){
        _boardPlatform.transform.SetLocalY(y);
      }
    }

    internal void AdjustPlatformRotationX(float angleX){
      if(_boardPlatform != null){
        // Only the X Euler angle changes; for example, angleX 10 on a rotation of (0, 90, 0)
        // yields (10, 90, 0).
        Quaternion rotation = _boardPlatform.transform.localRotation;
        Vector3 e = rotation.eulerAngles;
        rotation = Quaternion.Euler(angleX, e.y, e.z);
        _boardPlatform.transform.localRotation = rotation;
      }
    }

    internal void AdjustPlatformScaleY(float scaleY){
      if(_boardPlatform != null){
        // Only the Y scale is replaced; X and Z keep their current values.
        _boardPlatform.transform.localScale = new Vector3(_boardPlatform.transform.localScale.x, scaleY, _boardPlatform.transform.localScale.z);
      }
    }

    public void SetBackgroundTexture(Texture2D texture) {
      Instanced = true;
      _backgroundRenderer.material.SetTexture(BackgroundShaderTexturePropertyName, texture);
    }

    public void OnDisable() {
      ClearEffects();
    }

    public void ClearEffects() {
      // Each system is stopped and cleared inside its own try block, so an exception from one does
      // not stop the rest from being cleared.
      foreach (var particle in _confettiParticles) {
        try {
          particle.Stop();
          particle.Clear();
        }
        catch (System.Exception) {
        }
      }
    }
    
    protected void OnDestroy() {
      if (Instanced && _backgroundRenderer.material != null) {
        DestroyImmediate(_backgroundRenderer.material);
      }
    }

    [EditorButton]
    public void PlayFireworks() {
      // All fireworks start together after one shared delay, not one after another.
      this.WaitAndCallback(_fireworksDelay, () => {
        foreach (var effect in _fireworkEffects) {
          effect.Play();
        }
      });
    }

    [EditorButton]
    public void PlayConfetti() {
      this.WaitAndCallback(_confettiDelay, () => {
        for (int i = 0; i < _confettiParticles.Length; i++) {
          // Each confetti system is replaced by a clone under the same parent and the array slot
          // is updated, so later plays and ClearEffects work on the new clone rather than the
          // destroyed original.
          var particleInit = Instantiate(_confettiParticles[i]);
          particleInit.transform.parent = _confettiParticles[i].transform.parent;
          Destroy(_confettiParticles[i].gameObject);
          _confettiParticles[i] = particleInit;
          particleInit.gameObject.SetActive(true);
          particleInit.Play();
        }
      });
    }
 
  }
}
