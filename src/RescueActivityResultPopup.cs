/*
 * Shows the result of a rescue activity with one reward from a world boss reward table row.
 * OpenWindow sets the fixed labels, hooks the close button and back action, and creates the reward
 * icon under rewardIconParent once. UpdateContributeReward then picks one of the row's three
 * reward slots and fills in the icon and the count label. CloseWindow removes the close handlers.
 */
using UnityEngine;

public class RescueActivityResultPopup : WindowGUI
{
    [SerializeField]
    private UILabel uiTitleLabel;

    [SerializeField]
    private UILabel uiMessageLabel;

    [SerializeField]
    private UILabel uiRewardTitleLabel;

    [SerializeField]
    public GameObject rewardIconParent;

    private RewardIcon _rewardIcon;

    /// <summary>
    /// If a caller assigns an icon before OpenWindow, no new icon is instantiated.
    /// </summary>
    public RewardIcon rewardIcon { get { return _rewardIcon; } set { _rewardIcon = value; } }

    [SerializeField]
    private UILabel uiRewardCountLabel;

    [SerializeField]
    private UIButton uiCloseButton;

    public override bool OpenWindow()
    {
        
        if (uiTitleLabel != null)
            uiTitleLabel.text = StringTableManager.GetString(UIText.RescueActivityResultPopupTitle);

        if (uiRewardTitleLabel != null)
            uiRewardTitleLabel.text = StringTableManager.GetString(UIText.RescueActivityResultPopupReward);

        if (uiCloseButton != null)
        {
            uiCloseButton.titleText = StringTableManager.GetString(UIText.OK);
            // Added on every open and removed in CloseWindow, so handlers do not stack as long as
            // each open is paired with a close.
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnPressedCloseButton; 
        }
 
        // The icon is created only once and reused on later opens.
        if (_rewardIcon == null)
        {
            WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

            _rewardIcon = Instantiate(widgetGUIPrefabs.rewardIconPrefab) as RewardIcon;
            UtilFunc.SetTransform(_rewardIcon.gameObject, rewardIconParent.transform, widgetGUIPrefabs.rewardIconPrefab.transform);
        }
        
        InputController.instance.PushPopup(OnPressedCloseButton, false);

        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        if (uiCloseButton != null)
        {
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnPressedCloseButton;
        }

        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnPressedCloseButton);
        return base.CloseWindow();
    }


    /// <summary>
    /// Indices 0 to 2 select reward1 to reward3. For each, Value01 is the amount or id and Value02
    /// is the rank. Any other index, or a missing row, leaves the type as None, which hides the
    /// icon and clears the count label. Ids go through ConverHexToDec before each lookup.
    /// </summary>
    public void UpdateContributeReward(int rescueCount,int worldBossRewardId, int worldBossRewardIndex, int worldBossRewardCount)
    {
        if (uiMessageLabel != null)
            uiMessageLabel.text = string.Format(StringTableManager.GetString(UIText.RescueActivityResultPopupResult), rescueCount);

        
        WorldBossReward data = WorldBossRewardManager.GetData(DataFunc.ConverHexToDec(worldBossRewardId));

        RewardType rewardType = RewardType.None;
        int rewardValue = Global.INVALID_VALUE;
        int rewardRank = Global.INVALID_VALUE;

        if (data != null)
        {
            switch (worldBossRewardIndex)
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
                default:
                    break;
            }
        }



        // With no icon, nothing below runs, including the count label. Reward types not listed
        // leave both unchanged.
        if (rewardIcon != null)
        {
            switch (rewardType)
            {
                case RewardType.Gold:
                case RewardType.RedRuby:
                case RewardType.ManaStone:
                case RewardType.Coin:
                    {
                        if (_rewardIcon != null)
                        {
                            // The icon shows rewardValue, while the count label shows
                            // worldBossRewardCount.
                            rewardIcon.ShowIconAsCost(rewardType, rewardValue, false, true);
                            rewardIcon.gameObject.SetActive(true);
                        }
                        
                        if (uiRewardCountLabel != null)
                        {
                            uiRewardCountLabel.text = string.Format(StringTableManager.GetString(UIText.RescueActivityResultPopupCount), StringTableManager.GetString(rewardType), worldBossRewardCount);
                        }
                    }
                    break;
                case RewardType.Item:
                    {
                        // If no item matches, neither the icon nor the label changes.
                        Item item = ItemManager.GetItem(DataFunc.ConverHexToDec(rewardValue));

                        if (item != null)
                        {
                            if (_rewardIcon != null)
                            {
                                rewardIcon.ShowIconAsItem(item, (int)rewardRank, false, true);
                                rewardIcon.gameObject.SetActive(true);
                            }
                            
                            if (uiRewardCountLabel != null)
                            {
                                uiRewardCountLabel.text = string.Format(StringTableManager.GetString(UIText.RescueActivityResultPopupCount), item.name, worldBossRewardCount);
                            }
                        }
                    }
                    break;
                case RewardType.Monster:
                    // The monster icon is shown even when no creature data is found; the label is
                    // filled only when the data exists.
                    if (_rewardIcon != null)
                    {
                        rewardIcon.ShowIconAsMonster(DataFunc.ConverHexToDec(rewardValue), true, Global.INVALID_VALUE, rewardRank);
                        rewardIcon.gameObject.SetActive(true);
                    }

                    CreatureData creatureData = CreatureDataManager.GetData(DataFunc.ConverHexToDec(rewardValue));
                    if (uiRewardCountLabel != null && creatureData != null)
                    {
                        uiRewardCountLabel.text = string.Format(StringTableManager.GetString(UIText.RescueActivityResultPopupCount), creatureData.name, worldBossRewardCount);
                    }
                    break;
                case RewardType.None:
                    if (_rewardIcon != null)
                    {
                        rewardIcon.ShowIconEmpty();
                        rewardIcon.gameObject.SetActive(false);
                    }
                    
                    if (uiRewardCountLabel != null)
                    {
                        uiRewardCountLabel.text = string.Empty;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Used both as the button click handler and as the back action pushed in OpenWindow.
    /// </summary>
    private void OnPressedCloseButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
