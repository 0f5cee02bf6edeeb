/*
 * Checks the title screen a fresh GameWorld starts on, and what closing and reopening the title
 * window does to that same window object. Each test builds its world in a using block, so the
 * world is disposed when the test ends, even if an assertion fails.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheStartAsksForTheServerInfoAndThenForATouch()
    {
        using (GameWorld world = new GameWorld())
        {
            TitleGUI_CN title = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);

            // The update step is expected to be skipped, so the start goes straight on to the
            // title with its touch label shown and its wait label hidden.
            Assert.Equal(GameUpdateStatus.UpdateSkipped, NetworkManager.instance.gameUpdateStatus);
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            Assert.Same(title.gameObject, GameObject.Find("GUI/TitleGUI_CN"));
            Assert.True(title.uiTouchToStartLabel.gameObject.activeInHierarchy);
            Assert.Equal("Touch to start", title.uiTouchToStartLabel.text);
            Assert.False(title.uiWaitLabel.gameObject.activeInHierarchy);
            // No exception may have been recorded by the engine loop during the start-up.
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AClosedWindowIsHiddenAndKeptForItsNextOpening()
    {
        using (GameWorld world = new GameWorld())
        {
            TitleGUI_CN title = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
            int closes = 0;
            title.OnCloseEvent += () => closes++;

            GUIManager.instance.CloseWindow(WindowType.Title);
            // The second close is a duplicate; the count of one below shows that closing an
            // already closed window does not raise OnCloseEvent again.
            GUIManager.instance.CloseWindow(WindowType.Title);
            // One frame runs before the checks, so they see the state after a frame and not only
            // right after the calls.
            EngineLoop.RunFrame();

            Assert.Equal(1, closes);
            Assert.False(GUIManager.instance.IsOpen(WindowType.Title));
            // GameObject.Find only finds active objects, so null here means the window is hidden;
            // the reopening below shows it was kept.
            Assert.Null(GameObject.Find("GUI/TitleGUI_CN"));

            GUIManager.instance.OpenWindow(WindowType.Title);
            // Reopening hands back the very component fetched before the close, not a new one.
            Assert.Same(title, GUIManager.instance.GetWindow(WindowType.Title));
            Assert.True(title.gameObject.activeInHierarchy);
        }
    }
}
