using UnityEngine;

/// <summary>
/// The full illustration of a hero over the hero screens (a touch on the hero's portrait opens
/// it): the illustration with the hero's title and name. A touch on the popup or on its close
/// button closes it, as does the back key; the illustration is released when it closes.
/// It is part of the window that holds it and stays hidden until OpenIllust.
/// </summary>
public class BigIllustPopup : WindowGUI
{
    [SerializeField] private UISprite uiIllustSprite;
    [SerializeField] private UILabel uiNameLabel;
    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UIButton uiCloseButton;

    /// <summary>
    /// The hero shown; -1 while closed.
    /// </summary>
    [System.NonSerialized]
    public int creatureId = Global.INVALID_VALUE;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(gameObject).onClick += OnClosePressed;
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnClosePressed;
    }

    /// <summary>
    /// Woken with the window that holds it, the popup hides again until it is opened.
    /// </summary>
    protected override void OnEnable()
    {
        if (isOpened == false)
        {
            gameObject.SetActive(false);
            return;
        }
        base.OnEnable();
    }

    /// <summary>
    /// Shows the illustration of the hero and opens the popup; an unknown hero leaves it closed.
    /// </summary>
    public void OpenIllust(int creatureId)
    {
        CreatureData creatureData = CreatureDataManager.GetData(creatureId);
        if (creatureData == null)
            return;

        this.creatureId = creatureId;
        string illust = GameRule.GetCreatureIllustSpriteName(creatureData.creatureIcon, 1);
        if (uiIllustSprite != null)
        {
            uiIllustSprite.atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, illust);
            uiIllustSprite.spriteName = illust;
        }
        if (uiNameLabel != null)
            uiNameLabel.text = creatureData.name;
        if (uiTitleLabel != null)
            uiTitleLabel.text = creatureData.title;

        OpenWindow();
    }

    public override bool CloseWindow()
    {
        creatureId = Global.INVALID_VALUE;
        if (uiIllustSprite != null)
        {
            uiIllustSprite.atlas = null;
            uiIllustSprite.spriteName = string.Empty;
        }
        return base.CloseWindow();
    }

    private void OnClosePressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
