/*
 * Checks that a MutableUIAnimation plays its intro on frames advanced by Engine.RunFrame and fires
 * its completion callback exactly once. That happens when the clip's length has elapsed, when the
 * clip is skipped, or immediately when the object is inactive. An animation replaced by another
 * never calls back. Each test builds its own object through AnimationWithIntro and moves time
 * forward with RunFrames in 0.1-second steps.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class AnimationTests
{
    /// <summary>
    /// Gives a fresh component whose intro clip has the given length, so no two tests share an
    /// animation.
    /// </summary>
    static MutableUIAnimation AnimationWithIntro(float seconds)
    {
        var animation = new GameObject("Animated").AddComponent<MutableUIAnimation>();
        animation.SetIntro(new AnimationClip { name = "intro", length = seconds });
        return animation;
    }

    /// <summary>
    /// Each frame advances 0.1 s, so count frames cover count × 0.1 seconds; for example, 3 frames
    /// are 0.3 s.
    /// </summary>
    static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++) Engine.RunFrame(0.1f);
    }

    [Fact]
    public void IntroRunsOnTheEngineClockAndCallsBackWhenItEnds()
    {
        var animation = AnimationWithIntro(0.5f);
        int calls = 0;

        animation.PlayIntro(() => calls++);
        // Only 0.3 s of the 0.5 s clip has run, so it must still be playing with no callback.
        RunFrames(3);

        Assert.Equal(0, calls);
        Assert.True(animation.IsPlaying);

        // Seven frames in all make 0.7 s, which is past the 0.5 s length.
        RunFrames(4);

        Assert.Equal(1, calls);
        Assert.False(animation.IsPlaying);
    }

    [Fact]
    public void SkippingToTheEndCallsBackAtOnceAndOnlyOnce()
    {
        var animation = AnimationWithIntro(5f);
        int calls = 0;

        animation.PlayIntro(() => calls++);
        animation.SkipToEndIntro();

        Assert.Equal(1, calls);
        // 60 frames are 6 s, past the 5 s clip, so the clip's natural end must not call back a
        // second time.
        RunFrames(60);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void AnimationOnAnInactiveObjectCallsBackAtOnce_ANewAnimationDropsThePendingCallback()
    {
        var hidden = AnimationWithIntro(0.5f);
        hidden.gameObject.SetActive(false);
        bool hiddenDone = false;
        hidden.PlayIntro(() => hiddenDone = true);
        Assert.True(hiddenDone);

        var animation = AnimationWithIntro(0.5f);
        animation.SetOutro(new AnimationClip { name = "outro", length = 0.5f });
        bool introDone = false, outroDone = false;
        animation.PlayIntro(() => introDone = true);
        // The outro replaces the intro 0.2 s in, so only the outro's callback may fire.
        RunFrames(2);
        animation.PlayOutro(() => outroDone = true);
        RunFrames(10);

        Assert.False(introDone);
        Assert.True(outroDone);
    }
}
