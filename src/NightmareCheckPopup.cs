using UnityEngine;

/// <summary>
/// The nightmare lamp popup of the nightmare lobby and list: how many nightmare lamps (the
/// nightmare dungeons' stamina) the lord has out of the most, whether they are full, and what they
/// are for. It follows the lamps while it shows; OK or the back key closes it.
/// </summary>
public class NightmareCheckPopup : WindowGUI
{
    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UILabel uiLampCount;
    [SerializeField]
    private UISlider uiLampGauge;
    [SerializeField]
    private GameObject uiFullMark;
    [SerializeField]
    private UILabel uiDesc;
    [SerializeField]
    private UIButton uiOkButton;

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(UIText.NightmareLamp);
        if (uiDesc != null)
            uiDesc.text = StringTableManager.GetString(UIText.NightmareLampDesc);
        if (uiOkButton != null)
        {
            uiOkButton.titleText = StringTableManager.GetString(UIText.OK);
            UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButtonPressed;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        EventGenerator.instance.OnLordInfo += OnLordInfo;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnLordInfo -= OnLordInfo;
    }

    protected override void OnDestroy()
    {
        if (uiOkButton != null)
            UIEventListener.Get(uiOkButton.gameObject).onClick -= OnOkButtonPressed;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// Shows the lamps as the lord has them now.
    /// </summary>
    public void UpdateDisplay()
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        int lamp = lordUser != null ? Mathf.Max(0, lordUser.nightmareStamina) : 0;
        int maxLamp = lordUser != null ? Mathf.Max(0, lordUser.maxNightmareStamina) : 0;

        if (uiLampCount != null)
            uiLampCount.text = string.Format(StringTableManager.GetString(UIText.NightmareLampNumber), DungeonNightmareManager.instance.GetNightmareLampString(), maxLamp);
        if (uiLampGauge != null)
            uiLampGauge.value = maxLamp > 0 ? Mathf.Clamp01((float)lamp / maxLamp) : 0f;
        if (uiFullMark != null)
            uiFullMark.SetActive(maxLamp > 0 && lamp >= maxLamp);
    }

    private void OnLordInfo(LordFlag flag, LordFlagParameter parameter)
    {
        UpdateDisplay();
    }

    private void OnOkButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
