/*
 * Controls the show stage view and picks its prefab name by game mode; the daily puzzle reuses the
 * world tour set. Init resolves the show's location, and ViewDidLoad uses it to load a custom set
 * decoration, so Init must run before the view loads. Calling it later leaves the default
 * decoration in place. The remaining public methods forward layout tweaks and round-win effects to
 * ShowSetView.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.ShowSet {
  public class ShowSetViewController : ViewController {
    public static readonly string WorldTourShowSetPrefab = "ShowSetViewWorldTour";
    public static readonly string TournamentShowSetPrefab = "ShowSetViewTournamentPalace";
    public static readonly string FastPlayTournamentShowSetPrefab = "ShowSetViewTournament";
    public static readonly string DailyPuzzleShowSetPrefab = WorldTourShowSetPrefab;

    public bool ViewIsPreloaded { get; set; }

    /// <summary>
    /// An existing view is only searched for in the scene when the caller has marked it as
    /// preloaded.
    /// </summary>
    protected override bool LookForOrphanViewInScene {
      get { return ViewIsPreloaded; }
    }

    private Location ShowLocation { get; set; }

    public void Init(ShowModel show) {
      ShowLocation = Singleton<LocationService>.Instance.GetLocation(show.Show.LocationId);
    }

    protected override void ViewDidLoad() {
      var view = GetView<ShowSetView>();
      view.Init();
      // With no location resolved, the default decoration stays and no prefab is requested.
      if(ShowLocation != null){
        Singleton<LocationAssetHelper>.Instance.GetShowSetDecorationPrefabSynchronous(ShowLocation, (GameObject customSetDecorationPrefab) => {
          view.SetCustomDecoration(customSetDecorationPrefab);
        });
      }
    }

    public ShowCameraTransitionAgent CameraTransitionAgent {
      get { var view = GetView<ShowSetView>();
        return view.CameraTransitionAgent;
      }
    }

    /// <summary>
    /// The sound plays at once, while fireworks and confetti each wait for their own delay set on
    /// the view.
    /// </summary>
    public void PlayRoundWinEffects() {
      var view = GetView<ShowSetView>();
      view.PlayFireworks();
      view.PlayConfetti();
      Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSolveFireworks);
    }

    public void AdjustView(float y) {
      var view = GetView<ShowSetView>();
      view.AdjustVerticalPosition(y);
    }

    public void AdjustPlatformVerticalPosition(float y){
      var view = GetView<ShowSetView>();
      view.AdjustPlatformVerticalPosition(y);
    }

    public void AdjustPlatformRotationX(float angleX){
      var view = GetView<ShowSetView>();
      view.AdjustPlatformRotationX(angleX);
    }

    public void AdjustPlatformScaleY(float scaleY){
      var view = GetView<ShowSetView>();
      view.AdjustPlatformScaleY(scaleY);
    }
  }
}
