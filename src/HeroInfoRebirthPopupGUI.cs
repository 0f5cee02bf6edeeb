using UnityEngine;

/// <summary>
/// The rebirth popup of the season 2 hero menu: the hero's grade now and after, and its level
/// against its limit. Its button sends the rebirth (REBIRTH_CREATURE); when the inventory reports
/// it, OnUpdateCreatureInventoryEvent gives the hero's id (the menu redraws the hero with a new
/// model) and the rebirth direction plays; the hero menu closes this popup when the direction
/// ends (EventGenerator.OnEndComposeDirect). Cancel or the back key close it.
/// The awakening and limit break popups are this popup with another request and direction.
/// </summary>
public class HeroInfoRebirthPopupGUI : WindowGUI
{
    public delegate void OnUpdateCreatureInventoryHandler(long instanceID);
    public event OnUpdateCreatureInventoryHandler OnUpdateCreatureInventoryEvent;

    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiHeroLabel;
    [SerializeField]
    private UILabel uiBeforeLabel;
    [SerializeField]
    private UILabel uiAfterLabel;
    [SerializeField]
    private UILabel uiMessageLabel;
    [SerializeField]
    private UIButton uiOkButton;
    [SerializeField]
    private UIButton uiCancelButton;

    protected InventoryCreatureData invenCreatureData;

    /// <summary>
    /// The hero whose request was sent, and its data id then; -1 when none waits for its reply.
    /// </summary>
    private long requestInstanceId = -1;
    private int requestDataId = -1;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(titleText);
        uiOkButton.titleText = StringTableManager.GetString(titleText);
        uiCancelButton.titleText = StringTableManager.GetString(UIText.Cancel);
        UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButton;
        UIEventListener.Get(uiCancelButton.gameObject).onClick += OnCancelButton;
    }

    protected override void OnDestroy()
    {
        if (uiOkButton != null)
            UIEventListener.Get(uiOkButton.gameObject).onClick -= OnOkButton;
        if (uiCancelButton != null)
            UIEventListener.Get(uiCancelButton.gameObject).onClick -= OnCancelButton;
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
        base.OnDestroy();
    }

    protected virtual UIText titleText
    {
        get { return UIText.CommonRebirth; }
    }

    /// <summary>
    /// Opens the popup for the hero. A request of an earlier opening that got no reply (the server
    /// refused it) is forgotten; the popup listens from then on, also while hidden, so a reply
    /// that comes after it closed still reaches the menu.
    /// </summary>
    public void OpenPopup(InventoryCreatureData item)
    {
        invenCreatureData = item;
        requestInstanceId = -1;
        requestDataId = -1;
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
        Refresh();
        OpenWindow();
    }

    protected void Refresh()
    {
        if (invenCreatureData == null)
        {
            uiHeroLabel.text = string.Empty;
            uiBeforeLabel.text = string.Empty;
            uiAfterLabel.text = string.Empty;
            uiMessageLabel.gameObject.SetActive(false);
            uiOkButton.isEnabled = false;
            return;
        }

        uiHeroLabel.text = invenCreatureData.name;
        uiBeforeLabel.text = GetBeforeText();
        uiAfterLabel.text = GetAfterText();

        string message;
        bool can = CanRequest(out message);
        uiMessageLabel.gameObject.SetActive(can == false && string.IsNullOrEmpty(message) == false);
        uiMessageLabel.text = message;
        uiOkButton.isEnabled = can && Global.IsInvalidValue(requestInstanceId);
    }

    protected virtual string GetBeforeText()
    {
        return string.Format(StringTableManager.GetString(UIText.HeroGradeLevel), invenCreatureData.grade, invenCreatureData.level, invenCreatureData.maxLevel);
    }

    protected virtual string GetAfterText()
    {
        return string.Format(StringTableManager.GetString(UIText.HeroGrade), Mathf.Min(invenCreatureData.grade + 1, GameRule.MaxCreatureGrade));
    }

    protected virtual bool CanRequest(out string message)
    {
        return GameRule.CanRebirthCreature(invenCreatureData.instanceId, false, out message);
    }

    protected virtual bool SendRequest()
    {
        return NetworkManager.instance.SendRebirthCreature(invenCreatureData.instanceId);
    }

    /// <summary>
    /// The direction over the hero menu; its end (OnEndComposeDirect) brings the result.
    /// </summary>
    protected virtual void PlayDirection(long instanceId, int preDataId, int nextDataId)
    {
        GUIManager.instance.composeDirectManager.PlayComposeDirectRebirth(instanceId, preDataId, nextDataId);
    }

    private void OnOkButton(GameObject go)
    {
        if (invenCreatureData == null || Global.IsValidValue(requestInstanceId))
            return;

        string message;
        if (CanRequest(out message) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            if (string.IsNullOrEmpty(message) == false)
                AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (SendRequest())
        {
            requestInstanceId = invenCreatureData.instanceId;
            requestDataId = invenCreatureData.dataId;
            Refresh();
        }
    }

    private void OnCancelButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    /// <summary>
    /// The rebirth and the limit break are both reported as Rebirth; the reply to this popup's own
    /// request is the one with its hero's id while it waits.
    /// </summary>
    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        if (invenEvent != CreatureInventoryEventType.Rebirth || Global.IsInvalidValue(requestInstanceId) || instanceID != requestInstanceId)
            return;

        int preDataId = requestDataId;
        requestInstanceId = -1;
        requestDataId = -1;

        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(instanceID);
        if (item != null)
            invenCreatureData = item;

        if (OnUpdateCreatureInventoryEvent != null)
            OnUpdateCreatureInventoryEvent(instanceID);

        if (gameObject.activeInHierarchy)
            Refresh();

        PlayDirection(instanceID, preDataId, invenCreatureData != null ? invenCreatureData.dataId : -1);
    }
}
