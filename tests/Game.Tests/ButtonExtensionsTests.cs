/*
 * Tests ButtonExtensions' two ways of adding and removing click callbacks on a UIEventListener's
 * onClick delegate.
 */
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using UnityEngine;
using Xunit;

public class ButtonExtensionsTests
{
    [Fact]
    public void ACallbackRegisteredOnAListenersClickFiresUntilItIsUnregistered()
    {
        var listener = new GameObject("Button").AddComponent<UIEventListener>();
        int clicks = 0;
        UIEventListener.VoidDelegate onClick = go => clicks++;

        // The field is passed by ref so the field itself changes; removing the only handler leaves
        // it null, as the last assert checks.
        ButtonExtensions.RegisterCallback(ref listener.onClick, onClick);
        listener.onClick?.Invoke(listener.gameObject);
        ButtonExtensions.UnregisterCallback(ref listener.onClick, onClick);

        Assert.Equal(1, clicks);
        Assert.Null(listener.onClick);
    }

    [Fact]
    public void TheHelperRegistersOnAListenersClickAndUnregistersAll()
    {
        var listener = new GameObject("Button").AddComponent<UIEventListener>();
        // This handler is already there before the helper registers, so the call after
        // UnregisterAll would throw on a null delegate if the helper had removed it too.
        listener.onClick = go => { };
        int clicks = 0;
        var helper = new ButtonExtensions.RegisterHelper();

        helper.Register(() => ref listener.onClick, go => clicks++);
        listener.onClick(listener.gameObject);
        helper.UnregisterAll();
        listener.onClick(listener.gameObject);

        Assert.Equal(1, clicks);
    }
}
