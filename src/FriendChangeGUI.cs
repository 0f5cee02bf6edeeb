using UnityEngine;

/// <summary>
/// The friend tag button: the mercenary hired for the battle (BattleManager.tagManager), which a
/// hero of the team can be swapped for once. A touch reserves the tag for the stage to carry out
/// (isReservedTag, OnReserveTagEvent); a second touch, or CancelReservedLordSkill, lets it go.
/// Once the tag has happened the button is off for the rest of the battle.
/// </summary>
public class FriendChangeGUI : InGamePanelGUI
{
    public delegate void OnReserveTagHandler(bool isReserved);
    public event OnReserveTagHandler OnReserveTagEvent;

    public UIButton uiTagButton;
    public UISprite uiMercenarySprite;
    public UILabel uiMercenaryNameLabel;
    public UILabel uiStateLabel;
    public GameObject uiReservedMark;

    [System.NonSerialized]
    public bool isPlaying;

    private bool _isReservedTag;
    private TagManager subscribedTagManager;

    protected override void Awake()
    {
        UIEventListener.Get(uiTagButton.gameObject).onClick += OnTagButtonPressed;
    }

    protected override void OnDestroy()
    {
        Unsubscribe();
    }

    public void StartGame()
    {
        isPlaying = true;
        Subscribe();
        SetReserved(false, false);
        Refresh();
    }

    public void EndGame()
    {
        isPlaying = false;
        CancelReservedLordSkill();
        Unsubscribe();
        Refresh();
    }

    /// <summary>
    /// Lets a reserved tag go (the player's camp was wiped out, the battle ends).
    /// </summary>
    public void CancelReservedLordSkill()
    {
        if (_isReservedTag == false)
            return;

        SetReserved(false, true);
    }

    private void Refresh()
    {
        TagManager tagManager = BattleManager.instance.tagManager;
        InventoryCreatureData mercenary = tagManager.mercenaryCreatureData;

        uiMercenarySprite.spriteName = mercenary != null && mercenary.data != null ? mercenary.data.creatureIcon : string.Empty;
        uiMercenaryNameLabel.text = mercenary != null && mercenary.data != null ? mercenary.data.name : string.Empty;

        bool canTag = isPlaying && mercenary != null && tagManager.isTagged == false;
        uiTagButton.isEnabled = canTag;

        if (tagManager.isTagged)
            uiStateLabel.text = StringTableManager.GetString(UIText.InGameTagUsed);
        else if (_isReservedTag)
            uiStateLabel.text = StringTableManager.GetString(UIText.InGameTagReserved);
        else
            uiStateLabel.text = StringTableManager.GetString(UIText.InGameTag);
    }

    private void SetReserved(bool isReserved, bool isRaiseEvent)
    {
        _isReservedTag = isReserved;
        uiReservedMark.SetActive(isReserved);
        Refresh();

        if (isRaiseEvent && OnReserveTagEvent != null)
            OnReserveTagEvent(isReserved);
    }

    private void OnTagButtonPressed(GameObject go)
    {
        TagManager tagManager = BattleManager.instance.tagManager;
        if (isPlaying == false || tagManager.mercenaryCreatureData == null || tagManager.isTagged)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SetReserved(!_isReservedTag, true);
    }

    /// <summary>
    /// The tag happened (or the mercenary changed): a reservation is used up.
    /// </summary>
    private void OnChangeTagStatus(TagManager tagManager)
    {
        if (tagManager.isTagged && _isReservedTag)
        {
            _isReservedTag = false;
            uiReservedMark.SetActive(false);
        }
        Refresh();
    }

    private void Subscribe()
    {
        if (subscribedTagManager == BattleManager.instance.tagManager)
            return;

        Unsubscribe();
        subscribedTagManager = BattleManager.instance.tagManager;
        subscribedTagManager.OnChangeTagStatusEvent += OnChangeTagStatus;
    }

    private void Unsubscribe()
    {
        if (subscribedTagManager != null)
            subscribedTagManager.OnChangeTagStatusEvent -= OnChangeTagStatus;
        subscribedTagManager = null;
    }
}
