/*
 * Lets controllers that hold the base type force guest mode and set the write-only google
 * authentication state.
 */
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Enums;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public abstract class FacebookLoginViewBase : LoginViewBase
    {
    	internal abstract void ForceGuest();
    	internal abstract bool IsGoogleAuthenticated { set; }
    }
}
