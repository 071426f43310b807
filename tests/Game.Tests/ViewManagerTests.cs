using MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in and the game's singletons are shared statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ViewManagerTests
{
    [Fact]
    public void AddedControllerLoadsItsViewUnderItsPanelAndShowsIt_RemovedOneHidesAndGoes()
    {
        var blocker = new GameObject("UI Root").transform.InstantiateViewController<InputBlockerViewController>();
        bool appeared = false, disappeared = false;

        // The callback is asserted straight after this call with no frame run, so adding loads and
        // shows the view within AddViewController itself.
        ViewManager.Instance.AddViewController(blocker, () => appeared = true);

        Assert.True(appeared);
        Assert.True(blocker.IsViewVisible);
        // The panel depth this controller type gets is pinned at 7003, so a change to that depth
        // shows up here.
        Assert.Equal(7003, blocker.ControllerPanel.depth);
        var view = blocker.ControllerPanel.GetComponentInChildren<InputBlockerView>();
        Assert.NotNull(view);
        Assert.True(view.gameObject.activeInHierarchy);

        ViewManager.Instance.RemoveViewController(blocker, () => disappeared = true);
        // Removal is checked only after one 0.1 s frame, which lets the hide finish and the
        // destroy take effect.
        Engine.RunFrame(0.1f);

        Assert.True(disappeared);
        // This uses == rather than Assert.Null because Unity's overloaded equality reports a
        // destroyed object as null while the C# reference still exists.
        Assert.True(view == null, "the view is destroyed with its controller");
    }

    [Fact]
    public void ControllerHiddenByDefaultLoadsWithoutShowing_UntilAskedToBeVisible()
    {
        // The static form is used so that defaultViewVisibility can be passed by name.
        var blocker = ViewControllerExtensions.InstantiateViewController<InputBlockerViewController>(new GameObject("UI Root").transform, defaultViewVisibility: false);
        bool loaded = false, shown = false;

        ViewManager.Instance.AddViewController(blocker, () => loaded = true);

        Assert.True(loaded);
        Assert.False(blocker.IsViewVisible);

        blocker.SetViewIsVisible(true, true, () => shown = true);

        Assert.True(shown);
        Assert.True(blocker.IsViewVisible);
        ViewManager.Instance.RemoveViewController(blocker);
        Engine.RunFrame(0.1f);
    }

    [Fact]
    public void ControllerShowingALoadingWheelIsRemoved_ItsRemovalCompletes()
    {
        var blocker = new GameObject("UI Root").transform.InstantiateViewController<InputBlockerViewController>();
        ViewManager.Instance.AddViewController(blocker);
        LoadingWheelViewController.ShowLoadingAnimation(blocker, blocker.transform);
        bool disappeared = false;

        ViewManager.Instance.RemoveViewController(blocker, () => disappeared = true);
        // Twenty 0.1 s frames give two seconds of engine time for the removal to finish while the
        // loading wheel is still under the controller.
        for (int i = 0; i < 20; i++) Engine.RunFrame(0.1f);

        Assert.True(disappeared);
    }
}

public class ViewControllerDepthTests
{
    [Fact]
    public void MaximumDepthCountsWidgetsBelowAPlainContainer()
    {
        var root = new GameObject("View").AddComponent<UIWidget>();
        root.depth = 3;
        var container = new GameObject("Container").transform;
        container.parent = root.transform;
        var inner = new GameObject("Label").AddComponent<UIWidget>();
        inner.depth = 9;
        inner.transform.parent = container;
        var controller = new GameObject("Controller").AddComponent<InputBlockerViewController>();

        // The root widget has depth 3, and the label with depth 9 sits under a transform that has
        // no widget. Getting 9 shows the search goes through that container rather than stopping
        // at it.
        Assert.Equal(9, controller.MaximumDepthInHierarchy(root.transform));
    }
}
