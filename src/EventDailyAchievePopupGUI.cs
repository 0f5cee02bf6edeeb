/*
 * Shows the coin event's daily mission popup and lets the player claim its reward. OpenWindow
 * opens the window and then draws it from EventManager (title, coin sprite, time left, which coin
 * uses count) and from AchievementManager (progress and reward state). While the popup is enabled
 * it listens to EventGenerator's achievement network event and redraws on every reply, but only
 * while it is open. The reward button reads the mission again at press time and either shows a
 * no-reward alarm or sends the reward request, whose reply comes back through that same event.
 * Awake wires the buttons and fixed texts once, and OnDestroy unhooks them.
 */
using UnityEngine;

/// <summary>
/// The daily mission of the running coin event (the misc achievement MissionAchievementId): the
/// event's coin and the time it can still be spent, the ways to spend it that count for the
/// mission, and the mission's progress. Its reward button asks for the reward once the mission is
/// done; the achievement replies redraw the popup.
/// </summary>
public class EventDailyAchievePopupGUI : WindowGUI
{
    /// <summary>
    /// Number, within the misc tab, of the coin event's daily mission.
    /// </summary>
    public const int MissionAchievementId = 98;

    /// <summary>
    /// These references are Unity-serialized fields set outside this code; Awake and UpdateDisplay
    /// use them without null checks, so each must be assigned.
    /// </summary>
    public UILabel uiTitleLabel;
    public UISprite uiCoinSprite;
    public UILabel uiLeftTimeLabel;
    public UILabel uiShopUseLabel;
    public UILabel uiEquipGradeUseLabel;
    public UILabel uiProgressLabel;
    public UIButton uiRewardButton;
    public UIButton uiCloseButton;

    protected override void Awake()
    {
        // Awake runs once per object, so each click handler is added once; OnDestroy removes the
        // same handlers.
        UIEventListener.Get(uiRewardButton.gameObject).onClick += OnRewardButtonPressed;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;

        // These two texts never change afterwards; UpdateDisplay only toggles whether each label
        // is shown.
        uiShopUseLabel.text = StringTableManager.GetString(UIText.EventMissionShopUse);
        uiEquipGradeUseLabel.text = StringTableManager.GetString(UIText.EventMissionEquipGradeUse);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribing here and unsubscribing in OnDisable gives one subscription per enable cycle,
        // so a disabled popup receives no achievement replies.
        EventGenerator.instance.OnAchievementNetworkEvent += OnAchievementNetworkEvent;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The null check lets OnDisable pass if the shared generator reference is null during
        // teardown.
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnAchievementNetworkEvent -= OnAchievementNetworkEvent;
    }

    protected override void OnDestroy()
    {
        // The != null test on a Unity object is also false for an already destroyed component, so
        // teardown order does not matter.
        if (uiRewardButton != null)
            UIEventListener.Get(uiRewardButton.gameObject).onClick -= OnRewardButtonPressed;
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    public override bool OpenWindow()
    {
        // UpdateDisplay runs whatever base.OpenWindow returns, and that result is passed back
        // unchanged.
        bool result = base.OpenWindow();
        UpdateDisplay();
        return result;
    }

    public void UpdateDisplay()
    {
        string eventName = EventManager.instance.coinEventName;
        // An empty or null event name falls back to the generic mission title.
        uiTitleLabel.text = string.IsNullOrEmpty(eventName) ? StringTableManager.GetString(UIText.EventMissionTitle) : eventName;

        string coinSprite = EventManager.instance.coinEventSprite;
        // Only the sprite's visibility depends on coinSprite; its atlas and sprite name always
        // come from the CoinEvent reward type.
        uiCoinSprite.gameObject.SetActive(string.IsNullOrEmpty(coinSprite) == false);
        uiCoinSprite.atlas = AtlasManager.GetAtlasRewardType(RewardType.CoinEvent);
        uiCoinSprite.spriteName = SpriteManager.GetRewardType(RewardType.CoinEvent);

        string leftTime = EventManager.instance.GetCoinEventFuncTime();
        // With no time left string the label is blanked rather than formatted around an empty
        // value.
        uiLeftTimeLabel.text = string.IsNullOrEmpty(leftTime) ? string.Empty : string.Format(StringTableManager.GetString(UIText.EventMissionLeftTime), leftTime);

        uiShopUseLabel.gameObject.SetActive(EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseShop));
        uiEquipGradeUseLabel.gameObject.SetActive(EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseEquipGrade));

        Achievement mission = GetMission();
        // A missing mission shows a progress of 0.
        uiProgressLabel.text = string.Format(StringTableManager.GetString(UIText.EventMissionProgress), mission != null ? mission.subjectedConditionCount : 0);

        // The button is enabled, and titled as a reward, only when the mission exists and is
        // rewardable; otherwise it shows the in-progress text.
        bool isRewardable = mission != null && mission.isRewardable;
        uiRewardButton.isEnabled = isRewardable;
        uiRewardButton.titleText = StringTableManager.GetString(isRewardable ? UIText.GuideQuestGetReward : UIText.CommonInProgress);
    }

    private static Achievement GetMission()
    {
        return AchievementManager.instance.GetAchievement(AchievementType.Misc, MissionAchievementId);
    }

    private void OnRewardButtonPressed(GameObject go)
    {
        // The mission is read again because its state may have changed since the last redraw.
        Achievement mission = GetMission();
        if (mission == null || mission.isRewardable == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.AchiveNotHaveReward);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // The request uses the mission's managedId, not MissionAchievementId; the reply arrives
        // through OnAchievementNetworkEvent, which redraws the popup.
        NetworkManager.instance.SendReqAchievementReward(mission.managedId);
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    private void OnAchievementNetworkEvent(AchievementNetworkEventType eventType, ErrorCodes errorCode)
    {
        // eventType and errorCode are ignored: any achievement reply, failed or not, triggers a
        // full redraw, and only while the window is open.
        if (isOpened)
            UpdateDisplay();
    }
}
