using UnityEngine;

/// <summary>
/// The info tab of the lord menu: the lord's nickname, level and experience, the word the lord
/// leaves for visitors, and the mastery points not spent yet.
/// </summary>
public class LordInfoMenuGUI : MonoBehaviour
{
    public UILabel uiNickNameLabel;
    public UILabel uiLevelLabel;
    public UILabel uiExpLabel;
    public UILabel uiMyWordLabel;
    public UILabel uiBattlePointLabel;
    public UILabel uiSupportPointLabel;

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
