/*
 * A generic UI button whose value is a LoginButtonType, read by the login views' click handlers.
 */
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class LoginButton : GenericUiButton<LoginButtonType>
    {
    }
}
