using UnityEngine;

/// <summary>
/// The popup of the guide quest window telling the reward of a step just claimed: the step, the
/// reward product's picture and name, and that the reward went to the mailbox. The last step's
/// form says that the guide quest is complete. It stays hidden until opened; its OK button hides
/// it and the guide quest window shows the step it is on now.
/// </summary>
public class GuideQuestRewardPopup : MonoBehaviour
{
    public UILabel uiTitleLabel;
    public UILabel uiQuestTitleLabel;
    public UISprite uiRewardImage;
    public UILabel uiRewardNameLabel;
    public UILabel uiMessageLabel;
    public UIButton uiOKButton;

    [System.NonSerialized]
    public GuideQuestSub questSub;
    [System.NonSerialized]
    public bool isFinalReward;

    private bool isPopupOpened;

    void Awake()
    {
        UIEventListener.Get(uiOKButton.gameObject).onClick += OnOKButtonPressed;
        uiOKButton.titleText = StringTableManager.GetString(UIText.OK);
    }

    // Part of the window's prefab, it shows only once opened (the window's reward button waits
    // while it shows).
    void OnEnable()
    {
        if (isPopupOpened == false)
            gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (uiOKButton != null)
            UIEventListener.Get(uiOKButton.gameObject).onClick -= OnOKButtonPressed;
    }

    public void OpenPopup(GuideQuestSub sub)
    {
        Open(sub, false);
    }

    public void OpenPopupForFinalReward(GuideQuestSub sub)
    {
        Open(sub, true);
    }

    public void ClosePopup()
    {
        isPopupOpened = false;
        gameObject.SetActive(false);
    }

    private void Open(GuideQuestSub sub, bool isFinal)
    {
        if (sub == null || sub.questSubTable == null)
            return;

        questSub = sub;
        isFinalReward = isFinal;
        LobbyQuestSub table = sub.questSubTable;

        uiTitleLabel.text = StringTableManager.GetString(isFinal ? UIText.GuideQuestFinalRewardTitle : UIText.GuideQuestRewardName);
        uiQuestTitleLabel.text = StringTableManager.GetStringAtValue(table.questTitle);
        uiMessageLabel.text = StringTableManager.GetString(isFinal ? UIText.GuideQuestFinalRewardDesc : UIText.GuideQuestRewardDesc);

        ShopData shopData = ShopDataManager.GetData(table.rewardShopId);
        uiRewardImage.gameObject.SetActive(shopData != null);
        if (shopData != null)
        {
            ResourceManager.SetImageFromShopData(uiRewardImage, shopData);
            uiRewardNameLabel.text = shopData.name;
        }
        else
        {
            uiRewardNameLabel.text = string.Empty;
        }

        isPopupOpened = true;
        gameObject.SetActive(true);
    }

    private void OnOKButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ClosePopup();

        GuideQuestGUI guideQuest = GetComponentInParent<GuideQuestGUI>();
        if (guideQuest != null && guideQuest.isOpened)
            guideQuest.UpdateDisplay();
    }
}
