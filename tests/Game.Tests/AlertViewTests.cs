/*
 * Checks that AlertView shows only the parts its model fills. It loads a placeholder view, puts
 * hand-made labels and buttons into its private lists by reflection, and asserts which of them
 * stay active.
 */
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using UnityEngine;
using Xunit;

public class AlertViewTests
{
    static T Child<T>(AlertView view, string name) where T : Component
    {
        // Each part is a new object placed under the view's transform.
        var child = new GameObject(name).AddComponent<T>();
        child.transform.parent = view.transform;
        return child;
    }

    // The lists a prefab's inspector fills.
    static void Set(AlertView view, string field, object value) =>
        typeof(AlertView).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, value);

    [Fact]
    public void ALabelWithoutItsTextIsHidden_AndOnlyAMissingListEntryHidesItsListButton()
    {
        // The placeholder's lists come out empty, so the Set calls below supply the entries.
        var view = Resources.Load<AlertView>("AlertView");
        var subtitle = Child<UILabel>(view, "subtitle");
        var listLabels = new List<UILabel> { Child<UILabel>(view, "list0"), Child<UILabel>(view, "list1") };
        UIButton buyNow = Child<UIButton>(view, "button0"), directBuy = Child<UIButton>(view, "button1");
        Set(view, "_subtitleLabels", new List<UILabel> { subtitle });
        Set(view, "_listLabels", listLabels);
        Set(view, "_listButtons", new List<UIButton> { buyNow, directBuy });
        Set(view, "_listButtonsTypes", new List<AlertButtonType> { AlertButtonType.Accept, AlertButtonType.Custom });

        // One list text for two list slots: entry 0 gets "BUY NOW" and shows with its button,
        // while entry 1 has no text, so it and its button hide. The model gives no subtitle text,
        // so the subtitle hides.
        var model = new AlertModel(AlertType.ButtonList, "OUT OF TICKETS", "You're out of tickets!");
        model.ListText.Add("BUY NOW");
        view.SetAlertModel(model);

        Assert.False(subtitle.gameObject.activeSelf);
        Assert.Equal("BUY NOW", listLabels[0].text);
        Assert.True(listLabels[0].gameObject.activeSelf);
        Assert.True(buyNow.gameObject.activeSelf);
        Assert.False(listLabels[1].gameObject.activeSelf);
        Assert.False(directBuy.gameObject.activeSelf);
    }
}
