using System.Collections;
using UnityEngine;

/// <summary>
/// The end of a battle: victory or defeat (LordUserManager.dungeonClientReward.winner) shows for a
/// moment, then the window asks for the result. The result request was sent when the battle
/// ended; its handler keeps the reply in NetworkManager (dungeonPostString/dungeonResponseString)
/// and applies it at once only when this window waits for it (isExpectRefreshPacket). So when the
/// direction is over: a reply already kept is applied here (NetworkManager's Excute… of the
/// stage), otherwise the window waits with isExpectRefreshPacket set and the handler applies the
/// reply when it comes. Once the result is ready (DungeonEvent.ReadyDungeonResultData) the window
/// closes and opens the result window; a failed result (FailDungeonResultData) just closes it.
/// </summary>
public class GameOverGUI : WindowGUI
{
    /// <summary>
    /// Seconds victory or defeat shows before the result is asked for.
    /// </summary>
    public const float DirectionTime = 2f;

    public UISprite uiResultSprite;
    public UILabel uiResultTitleLabel;
    public UILabel uiWaitLabel;

    /// <summary>
    /// True while the window waits for the result reply: the result handlers then apply the reply
    /// as soon as it comes.
    /// </summary>
    [System.NonSerialized]
    public bool isExpectRefreshPacket;

    [System.NonSerialized]
    public bool isWin;

    /// <summary>
    /// True while victory or defeat shows, before the result is asked for.
    /// </summary>
    [System.NonSerialized]
    public bool isPlayingDirection;

    private EventGenerator subscribedGenerator;

    protected override void Awake()
    {
        SubscribeDungeonEvent();
    }

    // The end of a battle cannot be closed with the back key.
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    protected override void OnDestroy()
    {
        if (subscribedGenerator != null)
            subscribedGenerator.OnDungeonEvent -= OnDungeonEvent;
        subscribedGenerator = null;
    }

    public override bool OpenWindow()
    {
        SubscribeDungeonEvent();

        isExpectRefreshPacket = false;
        isWin = LordUserManager.instance.dungeonClientReward.winner;

        uiResultSprite.spriteName = isWin ? "GameOver_Victory" : "GameOver_Defeat";
        uiResultTitleLabel.text = StringTableManager.GetString(isWin ? UIText.InGameVictory : UIText.InGameDefeat);
        uiWaitLabel.text = StringTableManager.GetString(UIText.InGameWaitResult);
        uiWaitLabel.gameObject.SetActive(false);

        bool result = base.OpenWindow();

        if (isPreparingWindow == false)
        {
            isPlayingDirection = true;
            StopAllCoroutines();
            StartCoroutine(PlayDirection());
        }
        return result;
    }

    private IEnumerator PlayDirection()
    {
        TweenScale title = UITweener.Begin<TweenScale>(uiResultTitleLabel.gameObject, 0.3f);
        title.from = new Vector3(2f, 2f, 1f);
        title.to = Vector3.one;

        yield return new WaitForSeconds(DirectionTime);

        isPlayingDirection = false;
        RequestResult();
    }

    /// <summary>
    /// Applies the kept result reply of the stage now, or, when none is kept yet, waits for it
    /// (isExpectRefreshPacket). The flag is set before a kept reply is applied, so that a resend
    /// offered when the reply says the network was lost is applied in turn when it comes.
    /// </summary>
    public void RequestResult()
    {
        isExpectRefreshPacket = true;
        uiWaitLabel.gameObject.SetActive(true);

        if (NetworkManager.instance == null || string.IsNullOrEmpty(NetworkManager.instance.dungeonResponseString))
            return;

        switch (GameStage.instance.stageType)
        {
            case GameStageType.GuildRaidDungeon:
                NetworkManager.instance.ExcuteGuildRaidGameResult();
                break;
            case GameStageType.WorldBoss:
                NetworkManager.instance.ExcuteWorldBossRaidGameResult();
                break;
            case GameStageType.InfinityDungeon:
                NetworkManager.instance.ExcuteInfinityDungeonGameResult();
                break;
            default:
                NetworkManager.instance.ExcuteDungeonResult();
                break;
        }
    }

    private void OnDungeonEvent(DungeonEvent dungeonEvent)
    {
        if (isOpened == false)
            return;

        switch (dungeonEvent)
        {
            case DungeonEvent.ReadyDungeonResultData:
                isExpectRefreshPacket = false;
                CloseWindow();
                OpenResultWindow();
                break;
            case DungeonEvent.FailDungeonResultData:
                isExpectRefreshPacket = false;
                CloseWindow();
                break;
        }
    }

    /// <summary>
    /// The result window of the stage: the world boss raid's own, else the dungeon result.
    /// </summary>
    private void OpenResultWindow()
    {
        if (GameStage.instance.stageType == GameStageType.WorldBoss)
        {
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossRaidRewardGUI);
            DungeonResultWorldBossGUI gui = GUIManager.instance.GetWindow(WindowType.WorldBossRaidRewardGUI) as DungeonResultWorldBossGUI;
            if (gui != null)
            {
                gui.Init(isWin, false);
                gui.OpenWindow();
                gui.ReadyReward();
            }
            return;
        }

        GUIManager.instance.OpenWindow(WindowType.DungeonResult);
    }

    private void SubscribeDungeonEvent()
    {
        if (subscribedGenerator == EventGenerator.instance)
            return;

        if (subscribedGenerator != null)
            subscribedGenerator.OnDungeonEvent -= OnDungeonEvent;
        subscribedGenerator = EventGenerator.instance;
        if (subscribedGenerator != null)
            subscribedGenerator.OnDungeonEvent += OnDungeonEvent;
    }
}
