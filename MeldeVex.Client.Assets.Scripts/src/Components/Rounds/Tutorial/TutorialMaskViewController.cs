/*
 * Puts a tutorial mask view on its own panel when the view loads, then passes each request to mask
 * a UI widget on to that view.
 */
using UnityEngine;
using UnityEngine.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{

  public class TutorialMaskViewController : ViewController
  {
    protected override void ViewDidLoad() {
      // Panel depth 7000 puts the tutorial overlay above lower-depth round UI.
      AddViewControllerPanel( UISettings.BaseDepths.TutorialMaskDepth,true);

      // The view is initialised only after the panel is added, so it gets that controller panel.
      GetView<TutorialMaskView>().Init( this.ControllerPanel );
    }

    public void EnableMask(UIWidget widget) {
      // The view is looked up again on every call rather than kept in a field.
      GetView<TutorialMaskView>().EnableMask( widget );
    }
  }
}
