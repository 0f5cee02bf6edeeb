using UnityEngine;

/// <summary>
/// The result of a world boss contribution activity: which activity was done and the reward it
/// gave, taken from the world boss reward table (the reply names the reward row, the column of
/// the row and how many). Its OK button or the back key close it.
/// </summary>
public class ContributeActivityResultPopup : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    public UILabel uiRewardTitleLabel;
    public RewardIcon uiRewardIcon;
    public UILabel uiRewardCountLabel;
    public UIButton uiCloseButton;

    /// <summary>
    /// What the popup shows: the activity's place in GameDefs.ContributeActivityId (-1 when not
    /// listed) and the reward's kind.
    /// </summary>
    [System.NonSerialized]
    public int activityIndex = Global.INVALID_VALUE;
    [System.NonSerialized]
    public RewardType rewardType = RewardType.None;

    protected override void Awake()
    {
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;

        uiTitleLabel.text = StringTableManager.GetString(UIText.ContributeActivityResultTitle);
        uiRewardTitleLabel.text = StringTableManager.GetString(UIText.ContributeActivityResultReward);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.OK);
    }

    protected override void OnDestroy()
    {
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    /// <summary>
    /// Shows the activity (index in GameDefs.ContributeActivityId) and its reward: the column
    /// rewardIndex (0 to 2) of the world boss reward row rewardId, rewardCount of it. An unknown
    /// row or column shows no reward.
    /// </summary>
    public void UpdateContributeReward(int index, int rewardId, int rewardIndex, int rewardCount)
    {
        activityIndex = index;
        uiMessageLabel.text = Global.IsValidValue(index)
            ? string.Format(StringTableManager.GetString(UIText.ContributeActivityResultMessage), index + 1)
            : StringTableManager.GetString(UIText.ContributeActivityResultDone);

        WorldBossReward data = WorldBossRewardManager.GetData(DataFunc.ConverHexToDec(rewardId));
        rewardType = RewardType.None;
        int rewardValue = Global.INVALID_VALUE;
        int rewardRank = Global.INVALID_VALUE;
        if (data != null)
        {
            switch (rewardIndex)
            {
                case 0:
                    rewardType = EnumFunctions.instance.GetRewardType((ServerResourceType)data.reward1Type);
                    rewardValue = data.reward1Value01;
                    rewardRank = data.reward1Value02;
                    break;
                case 1:
                    rewardType = EnumFunctions.instance.GetRewardType((ServerResourceType)data.reward2Type);
                    rewardValue = data.reward2Value01;
                    rewardRank = data.reward2Value02;
                    break;
                case 2:
                    rewardType = EnumFunctions.instance.GetRewardType((ServerResourceType)data.reward3Type);
                    rewardValue = data.reward3Value01;
                    rewardRank = data.reward3Value02;
                    break;
            }
        }

        string rewardName = null;
        switch (rewardType)
        {
            case RewardType.Gold:
            case RewardType.RedRuby:
            case RewardType.ManaStone:
            case RewardType.Coin:
                uiRewardIcon.ShowIconAsCost(rewardType, rewardValue, false, true);
                rewardName = StringTableManager.GetString(rewardType);
                break;

            case RewardType.Item:
                {
                    Item item = ItemManager.GetItem(DataFunc.ConverHexToDec(rewardValue));
                    if (item != null)
                    {
                        uiRewardIcon.ShowIconAsItem(item, rewardRank, false, true);
                        rewardName = item.name;
                    }
                }
                break;

            case RewardType.Monster:
                {
                    int monsterId = DataFunc.ConverHexToDec(rewardValue);
                    uiRewardIcon.ShowIconAsMonster(monsterId, true, Global.INVALID_VALUE, rewardRank);
                    CreatureData creature = CreatureDataManager.GetData(monsterId);
                    rewardName = creature != null ? creature.name : string.Empty;
                }
                break;
        }

        if (rewardName == null)
            uiRewardIcon.ShowIconEmpty();
        uiRewardIcon.gameObject.SetActive(rewardName != null);
        uiRewardCountLabel.text = rewardName != null
            ? string.Format(StringTableManager.GetString(UIText.RescueActivityResultPopupCount), rewardName, rewardCount)
            : string.Empty;
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
