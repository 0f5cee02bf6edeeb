using UnityEngine;

/// <summary>
/// The popup of the achievement window telling the reward of an achievement just taken: which
/// achievement and how many of its reward. It stays hidden until OpenPopup, and its OK button
/// hides it again.
/// </summary>
public class AchievementRewardPopup : MonoBehaviour
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    public UIButton uiOKButton;

    [System.NonSerialized]
    public AchieveData achieveData;

    private bool isPopupOpened;

    void Awake()
    {
        UIEventListener.Get(uiOKButton.gameObject).onClick += OnOKButtonPressed;
        uiTitleLabel.text = StringTableManager.GetString(UIText.AchievementRewardTitle);
        uiOKButton.titleText = StringTableManager.GetString(UIText.OK);
    }

    // Part of the window's prefab, it shows only once opened.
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

    public void OpenPopup(AchieveData data)
    {
        if (data == null)
            return;

        achieveData = data;
        string name = string.Format(StringTableManager.GetString(UIText.AchievementName), data.managedAchievementId & 0xFFFFF);
        uiMessageLabel.text = string.Format(StringTableManager.GetString(UIText.AchievementRewardMessage), name, data.resourceCount);

        isPopupOpened = true;
        gameObject.SetActive(true);
    }

    public void ClosePopup()
    {
        isPopupOpened = false;
        gameObject.SetActive(false);
    }

    private void OnOKButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ClosePopup();
    }
}
