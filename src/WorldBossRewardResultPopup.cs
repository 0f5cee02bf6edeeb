using UnityEngine;

/// <summary>
/// The popup of the last cycle's reward, opened when the lobby claims it (GET_REWARD reply): the
/// cycle's score next to the one before it, the grade it reached, the rank out of the players of
/// the cycle and the share of players at or above it. OK or the back key closes it.
/// </summary>
public class WorldBossRewardResultPopup : WindowGUI
{
    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UILabel uiScoreTitle;
    [SerializeField]
    private UILabel uiScore;
    [SerializeField]
    private UILabel uiPrevScoreTitle;
    [SerializeField]
    private UILabel uiPrevScore;
    [SerializeField]
    private UILabel uiScoreChange;
    [SerializeField]
    private UISprite uiGradeSprite;
    [SerializeField]
    private UISprite uiGradePlusSprite;
    [SerializeField]
    private UILabel uiRankTitle;
    [SerializeField]
    private UILabel uiRank;
    [SerializeField]
    private UILabel uiUpperRate;
    [SerializeField]
    private UILabel uiDesc;
    [SerializeField]
    private UIButton uiOkButton;

    private long _score;
    private long _prevScore;
    private long _rank;
    private long _totalUsers;

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(UIText.WorldBossRewardResultTitle);
        if (uiScoreTitle != null)
            uiScoreTitle.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
        if (uiPrevScoreTitle != null)
            uiPrevScoreTitle.text = StringTableManager.GetString(UIText.WorldBossPrevScoreText);
        if (uiRankTitle != null)
            uiRankTitle.text = StringTableManager.GetString(UIText.WorldBossMyRankText);
        if (uiDesc != null)
            uiDesc.text = StringTableManager.GetStringAtValue(103952);
        if (uiOkButton != null)
        {
            uiOkButton.titleText = StringTableManager.GetString(UIText.OK);
            UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButtonPressed;
        }
    }

    protected override void OnDestroy()
    {
        if (uiOkButton != null)
            UIEventListener.Get(uiOkButton.gameObject).onClick -= OnOkButtonPressed;
    }

    /// <summary>
    /// Shows the cycle's result: its score, the previous cycle's, the rank (0 or less: unranked)
    /// out of totalUsers.
    /// </summary>
    public void UpdateReward(long score, long prevScore, long rank, long totalUsers)
    {
        _score = score;
        _prevScore = prevScore;
        _rank = rank;
        _totalUsers = totalUsers;

        string statInteger = StringTableManager.GetString(UIText.StatInteger);
        if (uiScore != null)
            uiScore.text = string.Format(statInteger, score);
        if (uiPrevScore != null)
            uiPrevScore.text = string.Format(statInteger, prevScore);
        if (uiScoreChange != null)
        {
            long change = score - prevScore;
            if (change > 0)
                uiScoreChange.text = GameRule.GainColor + "+" + string.Format(statInteger, change);
            else if (change < 0)
                uiScoreChange.text = GameRule.LossColor + "-" + string.Format(statInteger, -change);
            else
                uiScoreChange.text = string.Empty;
        }

        WorldBossScoreGradeType gradeType = WorldBossRaidManager.instance.GetGradeTypeAsWorldBossScore(score);
        if (uiGradeSprite != null)
            uiGradeSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGrade(gradeType);
        if (uiGradePlusSprite != null)
            uiGradePlusSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGradePlus(gradeType);

        bool isRanked = rank > 0 && totalUsers > 0;
        if (uiRank != null)
        {
            uiRank.text = isRanked
                ? string.Format(StringTableManager.GetString(UIText.WorldBossRankOfTotal), GameRule.instance.GetRankingString(rank), totalUsers)
                : "-";
        }
        if (uiUpperRate != null)
        {
            if (isRanked)
            {
                // The share of players at or above the rank, rounded up to a whole percent (never 0).
                long percent = (rank * 100 + totalUsers - 1) / totalUsers;
                if (percent < 1)
                    percent = 1;
                uiUpperRate.text = string.Format(StringTableManager.GetString(UIText.WorldBossUpperRate), percent);
            }
            else
            {
                uiUpperRate.text = string.Empty;
            }
        }
    }

    private void OnOkButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
