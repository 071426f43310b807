/*
 * Plain settings bag that the expandable container controller copies onto the view's header and
 * toggle whenever the content reports a config change.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    public class ExpandableContainerConfig
    {
        public ExpandableContainerConfig()
        {
        }

        public String HeaderTitleText { get; set; }
        public bool HeaderTitlePositionCentered { get; set; }
        public ExpandableContainerView.ButtonState HeaderButtonState { get; set; }
        public String HeaderButtonText { get; set; }

        public ExpandableContainerView.ButtonState ToggleButtonState { get; set; }
    }
}
