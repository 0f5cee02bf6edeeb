using UnityEngine;

/// <summary>
/// The result of a level up (experience compose) over the level up panel: how it went (good,
/// great, perfect), the level before and after and the gold it cost, from the result the reply
/// left in ItemTransfromResultContainer. When the hero went up a level, OnLevelUPEvent tells the
/// new level, so the hero menu's portrait shows it. OK closes it. A widget the prefab lacks is
/// left out.
/// </summary>
public class ComposeResultPopupLevelUP : MonoBehaviour
{
    public delegate void OnLevelUPHandler(int level);
    public event OnLevelUPHandler OnLevelUPEvent;

    [SerializeField]
    private UILabel uiResultLabel;
    [SerializeField]
    private UILabel uiLevelLabel;
    [SerializeField]
    private UILabel uiGoldLabel;
    [SerializeField]
    private UIButton uiOkButton;

    private void Awake()
    {
        if (uiOkButton == null)
            return;

        uiOkButton.titleText = StringTableManager.GetString(UIText.OK);
        UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButton;
    }

    private void OnDestroy()
    {
        if (uiOkButton != null)
            UIEventListener.Get(uiOkButton.gameObject).onClick -= OnOkButton;
    }

    public void Show(CreatureEXPResult result)
    {
        if (result == null)
            return;

        SetText(uiResultLabel, GetResultText(result.resultType));
        SetText(uiLevelLabel, string.Format(StringTableManager.GetString(UIText.HeroLevelChange), result.pastLevel, result.currentLevel));
        SetText(uiGoldLabel, string.Format(StringTableManager.GetString(UIText.GoldCost), result.costGold));
        gameObject.SetActive(true);

        if (result.currentLevel != result.pastLevel && OnLevelUPEvent != null)
            OnLevelUPEvent(result.currentLevel);
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
            label.text = text;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public static string GetResultText(ResultType resultType)
    {
        switch (resultType)
        {
            case ResultType.Great:
                return StringTableManager.GetString(UIText.ComposeResultGreat);
            case ResultType.Perpect:
                return StringTableManager.GetString(UIText.ComposeResultPerfect);
            default:
                return StringTableManager.GetString(UIText.ComposeResultGood);
        }
    }

    private void OnOkButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        Close();
    }
}
