using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleVote;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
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
        var up = vote.GetComponentsInChildren<UIButton>(true).First(b => b.name == "_voteUpButton").gameObject;
        UICamera.Notify(up, "OnClick", null);
        UICamera.Notify(up, "OnClick", null);
        bool closed = false;

        // A vote still held would be sent for the current show's puzzle, of which there is none here.
        ViewManager.Instance.RemoveViewController(vote, () => closed = true);
        Engine.RunFrame(0.1f);

        Assert.True(closed);
    }
}
