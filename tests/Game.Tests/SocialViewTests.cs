using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleVote;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SocialViewTests
{
    [Fact]
    public void AVotePressedTwiceIsWithdrawn_TheClosingViewSendsNone()
    {
        var vote = new GameObject("UI Root").transform.InstantiateViewController<PuzzleVoteViewController>();
        ViewManager.Instance.AddViewController(vote);
        // Searches inactive children too, by the button's name; First throws if the button is
        // absent.
        var up = vote.GetComponentsInChildren<UIButton>(true).First(b => b.name == "_voteUpButton").gameObject;
        UICamera.Notify(up, "OnClick", null);
        UICamera.Notify(up, "OnClick", null);
        bool closed = false;

        // A vote still held would be sent for the current show's puzzle, of which there is none here.
        ViewManager.Instance.RemoveViewController(vote, () => closed = true);
        // One frame lets the removal finish, so closed is already set when the assert checks it.
        Engine.RunFrame(0.1f);

        Assert.True(closed);
    }

    [Fact]
    public void AnchorsAskedOfTheWeeklyProgressBeforeItsViewLoadsAreSetOnceItLoads()
    {
        var progress = ViewControllerExtensions.InstantiateViewController<SocialChallengeWeeklyProgressViewController>(new GameObject("UI Root").transform, defaultViewVisibility: false);
        var container = new GameObject("Container").AddComponent<UIWidget>();
        container.leftAnchor.target = new GameObject("Left").transform;
        bool loaded = false;

        // The view was created hidden, so this request comes before it loads and has to be kept
        // until AddViewController loads it.
        progress.ResetHorizontalAnchorsToWidget(container);
        ViewManager.Instance.AddViewController(progress, () => loaded = true);

        // The load completes within AddViewController, since no frame has run.
        Assert.True(loaded);
        Assert.Contains(progress.GetComponentsInChildren<UIWidget>(true), w => w.leftAnchor == container.leftAnchor);
        ViewManager.Instance.RemoveViewController(progress);
        Engine.RunFrame(0.1f);
    }

    [Fact]
    public void ThePuzzleMakerButtonShownAsksForItsBadgeAgainWhenThePlayListIsUpdated()
    {
        // The puzzle share service keeps its state in memory only here.
        TorneVikServices.IsFilePersistenceEnabled = false;
        var content = new GameObject("UI Root").transform.InstantiateViewController<SocialLandingButtonPuzzleMakerContentViewController>();
        ViewManager.Instance.AddViewController(content);
        int requests = 0;
        content.NotificationBadgeUpdateRequested += (sender, args) => requests++;

        // The event is handled at once, so the handler has run exactly once by the next line.
        DomainEvents.Raise(new PuzzleSharePlayListUpdatedEvent());

        Assert.Equal(1, requests);
        ViewManager.Instance.RemoveViewController(content);
        Engine.RunFrame(0.1f);
        TorneVikServices.IsFilePersistenceEnabled = true;
    }
}
