using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The result of a world boss raid battle (WindowType.WorldBossRaidRewardGUI): won, lost or given
/// up (a raid left unfinished and reported afterwards), the points earned, the ship's HP, the
/// player's rank and the rewards. Init says which result it is, OpenWindow shows it waiting, and
/// ReadyReward shows the rewards once the reply has been applied; the OK button then leads back to
/// the world boss lobby.
/// </summary>
public class DungeonResultWorldBossGUI : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiScoreLabel;
    public UILabel uiShipHpLabel;
    public UILabel uiRankLabel;
    public UILabel uiWaitLabel;
    public UILabel[] uiRewardLabels;
    public UIButton uiOkButton;

    [System.NonSerialized]
    public bool isWin;

    /// <summary>
    /// True for a raid left unfinished and reported afterwards.
    /// </summary>
    [System.NonSerialized]
    public bool isCancellation;

    [System.NonSerialized]
    public bool isRewardReady;

    protected override void Awake()
    {
        UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButtonPressed;
        uiOkButton.titleText = StringTableManager.GetString(UIText.OK);
    }

    // The result is left with its OK button only.
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    public void Init(bool isWin, bool isCancellation)
    {
        this.isWin = isWin;
        this.isCancellation = isCancellation;
        isRewardReady = false;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();

        UIText title = isCancellation ? UIText.InGameWorldBossResultCancel : (isWin ? UIText.InGameVictory : UIText.InGameDefeat);
        uiTitleLabel.text = StringTableManager.GetString(title);
        uiWaitLabel.text = StringTableManager.GetString(UIText.InGameWaitResult);

        ShowResult();
        return result;
    }

    /// <summary>
    /// The reply has been applied: the rewards show and the window can be left.
    /// </summary>
    public void ReadyReward()
    {
        isRewardReady = true;
        ShowResult();
    }

    private void ShowResult()
    {
        WorldBossRaidManager raidManager = WorldBossRaidManager.instance;

        uiScoreLabel.text = string.Format(StringTableManager.GetString(UIText.InGameScore), raidManager.raidScoreManager.addPoint);
        uiShipHpLabel.text = InGamePanelGUI.GetValueOfMax(raidManager.currentShipHp, raidManager.maxHpOfShip);

        long rank = raidManager.myRankInfo != null ? raidManager.myRankInfo.rank : 0;
        uiRankLabel.gameObject.SetActive(isRewardReady && rank > 0);
        uiRankLabel.text = string.Format(StringTableManager.GetString(UIText.RankInteger), rank);

        uiWaitLabel.gameObject.SetActive(isRewardReady == false);
        uiOkButton.isEnabled = isRewardReady;

        List<string> rewards = isRewardReady ? GetRewardTexts() : new List<string>();
        for (int i = 0; i < uiRewardLabels.Length; i++)
        {
            uiRewardLabels[i].gameObject.SetActive(i < rewards.Count);
            uiRewardLabels[i].text = i < rewards.Count ? rewards[i] : string.Empty;
        }
    }

    /// <summary>
    /// One line a reward the reply gave (those it gave nothing of are left out).
    /// </summary>
    private static List<string> GetRewardTexts()
    {
        DungeonServerReward reward = LordUserManager.instance.dungeonServerReward;
        List<string> texts = new List<string>();
        AddRewardText(texts, RewardType.Gold, reward.gold);
        AddRewardText(texts, RewardType.RedRuby, reward.jewelry);
        AddRewardText(texts, RewardType.LordEXP, reward.lordExp);
        AddRewardText(texts, RewardType.CoinEvent, reward.rewardEventCoin);
        return texts;
    }

    private static void AddRewardText(List<string> texts, RewardType rewardType, int count)
    {
        if (count <= 0)
            return;

        texts.Add(string.Format(StringTableManager.GetString(UIText.InGameRewardCount), StringTableManager.GetString(rewardType), count));
    }

    private void OnOkButtonPressed(GameObject go)
    {
        if (isRewardReady == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
        WorldBossRaidManager.instance.EnterWorldBossLobby();
    }
}
