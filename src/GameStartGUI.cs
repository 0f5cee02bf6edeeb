using System.Collections;
using UnityEngine;

/// <summary>
/// The direction at the start (or resume) of a battle: the dungeon's name and the start title
/// show for a moment, then the window closes and raises OnCompleteGameStartEvent for the stage to
/// start the battle.
/// </summary>
public class GameStartGUI : WindowGUI
{
    /// <summary>
    /// Seconds the direction shows.
    /// </summary>
    public const float ShowTime = 2f;

    public delegate void OnCompleteGameStartHandler();
    public event OnCompleteGameStartHandler OnCompleteGameStartEvent;

    public UILabel uiDungeonNameLabel;
    public UILabel uiStartTitleLabel;

    [System.NonSerialized]
    public bool isPlaying;

    // The direction cannot be skipped with the back key.
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    public void OnShowStartGUIStart()
    {
        DungeonData dungeon = DungeonManager.instance.curDungeon;
        uiDungeonNameLabel.text = dungeon != null ? dungeon.dgName : string.Empty;
        uiStartTitleLabel.text = StringTableManager.GetString(UIText.InGameBattleStart);

        OpenWindow();

        isPlaying = true;
        StopAllCoroutines();
        StartCoroutine(PlayDirection());
    }

    private IEnumerator PlayDirection()
    {
        TweenScale title = UITweener.Begin<TweenScale>(uiStartTitleLabel.gameObject, 0.3f);
        title.from = new Vector3(2f, 2f, 1f);
        title.to = Vector3.one;

        yield return new WaitForSeconds(ShowTime);

        isPlaying = false;

        // The stage may destroy this window from the handler, so it is closed first.
        OnCompleteGameStartHandler handler = OnCompleteGameStartEvent;
        CloseWindow();
        if (handler != null)
            handler();
    }
}
