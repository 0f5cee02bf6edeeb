/*
 * Checks the count tweens, the fill tween and the animated alpha and colour components. Add resets
 * the engine and then puts the component under test on a fresh object named after its type.
 * RunAndRead runs a number of frames and records the label text after each one, so an index in the
 * list stands for a frame count.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WidgetTests
{
    static T Add<T>() where T : Component
    {
        EngineLoop.Reset();
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static List<string> RunAndRead(UILabel label, int frames)
    {
        List<string> shown = new List<string>();
        // Entry i holds the text after i + 1 frames.
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.RunFrame();
            shown.Add(label.text);
        }
        return shown;
    }

    [Fact]
    public void ACountRunsToEachQueuedScoreInTurn()
    {
        TweenCount count = Add<TweenCount>();
        int reached = 0;
        // The event is to fire once, when the count reaches 50, although two scores are queued
        // past it.
        count.SetSpecificCount(50);
        count.OnSpecificCountEvent += () => reached++;

        count.AddCount(100);
        count.AddCount(200);
        List<string> shown = RunAndRead(count.uiText, 70);

        // Each shown text must be a plain integer, or parsing throws.
        List<int> values = shown.ConvertAll(int.Parse);
        // The shown count never goes down from one frame to the next.
        for (int i = 1; i < values.Count; i++)
            Assert.True(values[i] >= values[i - 1]);
        // Half a second in, the first score is half counted; the second waits its turn.
        Assert.InRange(values[15], 40, 60);
        Assert.Contains(100, values);
        // A value strictly between 100 and 200 shows the second score is counted on from 100, not
        // jumped to.
        Assert.Contains(values, v => v > 100 && v < 200);
        Assert.Equal("200", shown[shown.Count - 1]);
        Assert.Equal(1, reached);
    }

    [Fact]
    public void ALongCountEndsOnTheExactScore()
    {
        TweenCountLong count = Add<TweenCountLong>();

        // The score is beyond the int range of 2147483647, so it needs the long count.
        count.AddCount(123456789012L);
        List<string> shown = RunAndRead(count.uiText, 40);

        Assert.Equal("123456789012", shown[shown.Count - 1]);
    }

    [Fact]
    public void ASlicedCountTakesItsTimeFromTheScoreAndNeverCallsBack()
    {
        TweenCountWithSlice count = Add<TweenCountWithSlice>();
        int reached = 0;
        count.SetSpecificCount(10);
        count.OnSpecificCountEvent += () => reached++;

        count.AddCount(800);

        // The test expects 800 to take 2 seconds.
        Assert.Equal(2f, count.duration);
        List<string> shown = RunAndRead(count.uiText, 70);
        // Sixteen frames are about half a second, so entry 30, after 31 frames, is about one of
        // the two seconds, near 400 of 800.
        Assert.InRange(int.Parse(shown[30]), 350, 450);
        Assert.Equal("800", shown[shown.Count - 1]);
        // The count passes 10, yet the event is never raised.
        Assert.Equal(0, reached);
    }

    [Fact]
    public void AFillTweenMovesTheSpriteFillFromItsStartToItsEnd()
    {
        UISprite sprite = Add<UISprite>();
        TweenFillAmount tween = TweenFillAmount.Begin(sprite.gameObject, 1f);
        tween.from = 0.2f;
        tween.to = 0.8f;

        // The first frame puts the fill at its start value.
        EngineLoop.RunFrame();
        Assert.Equal(0.2f, sprite.fillAmount, 3);
        EngineLoop.RunFrame();
        Assert.InRange(sprite.fillAmount, 0.2f, 0.8f);
        // The tween turns itself off when it ends; waiting stops after 60 frames at most.
        EngineLoop.RunUntil(() => !tween.enabled, 60);
        Assert.Equal(0.8f, sprite.fillAmount, 3);

        // Resetting puts the fill back at its start right away, without a frame.
        tween.ResetToBeginning();
        Assert.Equal(0.2f, sprite.fillAmount, 3);
    }

    [Fact]
    public void AnimatedAlphaAndColourReachTheirWidgetOnEnableAndEveryFrame()
    {
        UILabel label = Add<UILabel>();
        UIPanel panel = label.gameObject.AddComponent<UIPanel>();
        // The object is off before AnimatedAlpha is added, so the SetActive(true) below is what
        // applies the alpha.
        label.gameObject.SetActive(false);
        AnimatedAlpha alpha = label.gameObject.AddComponent<AnimatedAlpha>();
        alpha.alpha = 0.5f;

        label.gameObject.SetActive(true);
        Assert.Equal(0.5f, label.alpha);
        // The alpha reaches the label and the panel on the same object.
        Assert.Equal(0.5f, panel.alpha);

        alpha.alpha = 0.25f;
        // A change after enabling is applied on the next frame.
        EngineLoop.RunFrame();
        Assert.Equal(0.25f, label.alpha);
        Assert.Equal(0.25f, panel.alpha);

        GameObject plain = new GameObject("Plain");
        plain.SetActive(false);
        AnimatedColor color = plain.AddComponent<AnimatedColor>();
        color.color = Color.red;
        plain.SetActive(true);
        // The test adds no UIWidget itself, yet one is there for AnimatedColor to colour.
        UIWidget widget = plain.GetComponent<UIWidget>();
        Assert.Equal(Color.red, widget.color);
        color.color = Color.blue;
        EngineLoop.RunFrame();
        Assert.Equal(Color.blue, widget.color);
    }
}
