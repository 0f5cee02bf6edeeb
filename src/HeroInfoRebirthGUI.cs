using UnityEngine;

/// <summary>
/// The rebirth panel of the season 1 hero menu: the hero's grade now and after a rebirth, its
/// level against its limit, and why it cannot be reborn yet (GameRule.CanRebirthCreature). After
/// the player confirms, the rebirth is sent (REBIRTH_CREATURE); when the inventory reports it,
/// OnUpdateCreatureInventoryEvent gives the hero's id, the panel shows the reborn hero and an
/// alarm tells the grade reached. A panel of the hero menu: the back key belongs to the menu.
/// </summary>
public class HeroInfoRebirthGUI : WindowGUI
{
    public delegate void OnUpdateCreatureInventoryHandler(long instanceID);
    public event OnUpdateCreatureInventoryHandler OnUpdateCreatureInventoryEvent;

    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiHeroLabel;
    [SerializeField]
    private UILabel uiGradeLabel;
    [SerializeField]
    private UILabel uiLevelLabel;
    /// <summary>
    /// Why the hero cannot be reborn; hidden when it can.
    /// </summary>
    [SerializeField]
    private UILabel uiMessageLabel;
    [SerializeField]
    private UIButton uiRebirthButton;

    private InventoryCreatureData invenCreatureData;

    /// <summary>
    /// The hero whose rebirth was sent; -1 when none waits for its reply.
    /// </summary>
    private long rebirthInstanceId = -1;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(UIText.CommonRebirth);
        uiRebirthButton.titleText = StringTableManager.GetString(UIText.CommonRebirth);
        UIEventListener.Get(uiRebirthButton.gameObject).onClick += OnRebirthButton;
    }

    protected override void OnDestroy()
    {
        if (uiRebirthButton != null)
            UIEventListener.Get(uiRebirthButton.gameObject).onClick -= OnRebirthButton;
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
    }

    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        Refresh();
    }

    private void Refresh()
    {
        if (invenCreatureData == null)
        {
            uiHeroLabel.text = string.Empty;
            uiGradeLabel.text = string.Empty;
            uiLevelLabel.text = string.Empty;
            uiMessageLabel.gameObject.SetActive(false);
            uiRebirthButton.gameObject.SetActive(false);
            return;
        }

        uiHeroLabel.text = invenCreatureData.name;
        int nextGrade = Mathf.Min(invenCreatureData.grade + 1, GameRule.MaxCreatureGrade);
        uiGradeLabel.text = string.Format(StringTableManager.GetString(UIText.HeroGradeChange), invenCreatureData.grade, nextGrade);
        uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.HeroLevelMax), invenCreatureData.level, invenCreatureData.maxLevel);

        string message;
        bool canRebirth = GameRule.CanRebirthCreature(invenCreatureData.instanceId, false, out message);
        uiMessageLabel.gameObject.SetActive(canRebirth == false && string.IsNullOrEmpty(message) == false);
        uiMessageLabel.text = message;

        uiRebirthButton.gameObject.SetActive(GUIManager.instance.visitMode == VisitMode.None);
        uiRebirthButton.isEnabled = canRebirth;
    }

    private void OnRebirthButton(GameObject go)
    {
        if (invenCreatureData == null)
            return;

        string message;
        if (GameRule.CanRebirthCreature(invenCreatureData.instanceId, true, out message) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        string confirm = string.Format(StringTableManager.GetString(ClientMessage.ConfirmRebirth), invenCreatureData.name, invenCreatureData.grade + 1);
        AlarmManager.instance.AlarmClientMessage(confirm, OnConfirmRebirth);
    }

    private void OnConfirmRebirth(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK || invenCreatureData == null)
            return;

        if (NetworkManager.instance.SendRebirthCreature(invenCreatureData.instanceId))
            rebirthInstanceId = invenCreatureData.instanceId;
    }

    /// <summary>
    /// A limit break is reported as a rebirth as well; only the reply to this panel's own request
    /// counts as its rebirth, any other change of the hero only redraws it.
    /// </summary>
    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        if (invenCreatureData == null || HeroInfoDetailInfoGUI.IsEventOfHero(invenCreatureData, instanceID) == false)
            return;

        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        if (item != null)
            invenCreatureData = item;

        bool isMyRebirth = invenEvent == CreatureInventoryEventType.Rebirth && instanceID == rebirthInstanceId;
        if (isMyRebirth)
        {
            rebirthInstanceId = -1;
            if (OnUpdateCreatureInventoryEvent != null)
                OnUpdateCreatureInventoryEvent(instanceID);
        }

        Refresh();

        if (isMyRebirth)
        {
            CreatureRebirthResult result = ItemTransfromResultContainer.instance.creatureRebirthResult;
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.RebirthComplete), invenCreatureData.name, result.currentGrade));
        }
    }
}
