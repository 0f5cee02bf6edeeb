using UnityEngine;

/// <summary>
/// One achievement in an achievement tab: its name, the progress the server reported and the
/// reward button, which asks for the reward of an achievement that waits for it.
/// </summary>
public class AchievementListItem : MonoBehaviour
{
    public UILabel uiNameLabel;
    public UILabel uiProgressLabel;
    public UIButton uiRewardButton;

    [System.NonSerialized]
    public Achievement achievement;

    void Awake()
    {
        UIEventListener.Get(uiRewardButton.gameObject).onClick += OnRewardButtonPressed;
    }

    void OnDestroy()
    {
        if (uiRewardButton != null)
            UIEventListener.Get(uiRewardButton.gameObject).onClick -= OnRewardButtonPressed;
    }

    public void SetData(Achievement data)
    {
        achievement = data;
        if (data == null)
            return;

        // An achievement is known by its number within its tab (its code without the tab digit).
        uiNameLabel.text = string.Format(StringTableManager.GetString(UIText.AchievementName), data.managedId & 0xFFFFF);
        uiProgressLabel.text = string.Format(StringTableManager.GetString(UIText.AchievementProgress), data.subjectedConditionCount);

        uiRewardButton.isEnabled = data.isRewardable;
        uiRewardButton.titleText = StringTableManager.GetString(data.isRewardable ? UIText.GuideQuestGetReward : UIText.CommonInProgress);
    }

    private void OnRewardButtonPressed(GameObject go)
    {
        if (achievement == null || achievement.isRewardable == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendReqAchievementReward(achievement.managedId);
    }
}
