using UnityEngine;

/// <summary>
/// The info tab of the lord menu: the lord's nickname, level and experience, the word the lord
/// leaves for visitors, and the mastery points not spent yet; the nickname is changed by buying
/// the change (ShopNickNamePopup).
/// </summary>
public class LordInfoMenuGUI : MonoBehaviour
{
    public UILabel uiNickNameLabel;
    public UILabel uiLevelLabel;
    public UILabel uiExpLabel;
    public UILabel uiMyWordLabel;
    public UILabel uiBattlePointLabel;
    public UILabel uiSupportPointLabel;
    public UIButton uiChangeNickNameButton;

    void Awake()
    {
        UIEventListener.Get(uiChangeNickNameButton.gameObject).onClick += OnChangeNickNamePressed;
    }

    void OnEnable()
    {
        EventGenerator.instance.OnLordInfo += OnUpdateLordInfo;
    }

    void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnLordInfo -= OnUpdateLordInfo;
    }

    /// <summary>A bought nickname or mastery point shows at once.</summary>
    void OnUpdateLordInfo(LordFlag flag, LordFlagParameter parameter)
    {
        if (UtilFunc.HasFlag(flag, LordFlag.Lordpoint))
            UpdateLordInfo();
    }

    void OnChangeNickNamePressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShopNickNamePopup popup = GUIManager.instance.OpenAndReturnWindow(WindowType.ShopNickNamePopup) as ShopNickNamePopup;
        popup.UpdateNameChangeMode(false);
    }

    /// <summary>
    /// Shows the tab with the lord as the lord is now.
    /// </summary>
    public void UpdateLordInfo()
    {
        gameObject.SetActive(true);

        LordUser lordUser = LordUserManager.instance.lordUser;
        LordData lordData = LordUserManager.instance.lordData;

        uiNickNameLabel.text = lordUser.nickName;
        uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.InGameLevel), lordData.lordLevel);
        uiExpLabel.text = string.Format(StringTableManager.GetString(UIText.LordInfoExp), lordData.exp);
        uiMyWordLabel.text = lordUser.myWord;
        uiBattlePointLabel.text = string.Format(StringTableManager.GetString(UIText.LordInfoBattlePoint), lordData.battlePoint);
        uiSupportPointLabel.text = string.Format(StringTableManager.GetString(UIText.LordInfoSupportPoint), lordData.supportPoint);
    }
}
