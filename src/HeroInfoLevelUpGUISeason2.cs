using UnityEngine;

/// <summary>
/// The level up panel of the season 2 hero menu: the same compose as season 1, opened from the
/// info tab over it, so it has a close button of its own and closes with the device's back key.
/// </summary>
public class HeroInfoLevelUpGUISeason2 : HeroInfoLevelUpGUI
{
    [SerializeField]
    private UIButton uiCloseButton;

    protected override bool closesWithBackKey
    {
        get { return true; }
    }

    protected override void Awake()
    {
        base.Awake();

        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButton;
    }

    protected override void OnDestroy()
    {
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButton;
        base.OnDestroy();
    }

    private void OnCloseButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
