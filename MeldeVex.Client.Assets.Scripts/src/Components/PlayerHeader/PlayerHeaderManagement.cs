/*
 * Declares the three states a header button can take and the seven header button kinds.
 */
using UnityEngine;


namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
    public enum ButtonState { Hidden, Disabled, Enabled }

    public enum ButtonType
    {
        Back, Achievements, Leaderboards, Tickets, Diamonds, ProgressBar, Inbox
    }
}
