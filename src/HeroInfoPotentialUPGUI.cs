/*
 * Keeps one hero's potential panel in step with the inventory. UpdateDisplay sets the hero, and
 * Refresh draws everything from the shared fields: the slot buttons, the selection mark, the
 * action buttons and the reroll result. The button handlers only send requests and change nothing.
 * OnInventoryCreatureEvent sets or clears isShowingResult, fetches the hero again from
 * InventoryCreatureManager and redraws. The listener is attached from OnEnable to OnDisable, so
 * replies that come while the panel is hidden are not seen here. The reroll outcome is read from
 * ItemTransfromResultContainer.creatureUpgradeResult, which is held outside this panel.
 */
using UnityEngine;

/// <summary>
/// The hero's potential: its five slots, one selected at a time. A slot the server has not given
/// yet (no instance) offers nothing; a slot without a rolled option is unlocked
/// (UNLOCK_POTENTIAL); a slot with an option is rerolled (GRADEUP_CREATURE) or raised a phase
/// (UPGRADE_POTENTIAL_SLOT). A reroll shows the option before and after, and the player keeps
/// the new one (SELECT_GRADEUP_CREATURE) or goes back to the old one
/// (ROLLBACK_GRADEUP_CREATURE). The panel follows the inventory's reports on the hero. A visited
/// lord's hero, or none, is only shown.
/// </summary>
public class HeroInfoPotentialUPGUI : WindowGUI
{
    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiHeroNameLabel;
    [SerializeField]
    private UIButton[] uiSlotButtons;
    /// <summary>
    /// Marks the selected slot, one per slot button.
    /// </summary>
    [SerializeField]
    private GameObject[] uiSlotSelectMarks;
    [SerializeField]
    private UIButton uiUnlockButton;
    [SerializeField]
    private UIButton uiRerollButton;
    [SerializeField]
    private UIButton uiUpgradeButton;
    [SerializeField]
    private UIButton uiCloseButton;

    /// <summary>
    /// The reroll's outcome, shown until the player keeps or reverts it.
    /// </summary>
    [SerializeField]
    private GameObject uiResultGroup;
    [SerializeField]
    private UILabel uiResultBeforeLabel;
    [SerializeField]
    private UILabel uiResultAfterLabel;
    [SerializeField]
    private UIButton uiKeepButton;
    [SerializeField]
    private UIButton uiRevertButton;

    private InventoryCreatureData invenCreatureData;
    private int selectedSlot;
    /// <summary>
    /// True from a reroll's reply until the choice about it is answered.
    /// </summary>
    private bool isShowingResult;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(UIText.CommonPotential);
        uiUnlockButton.titleText = StringTableManager.GetString(UIText.PotentialUnlock);
        uiRerollButton.titleText = StringTableManager.GetString(UIText.PotentialReroll);
        uiUpgradeButton.titleText = StringTableManager.GetString(UIText.PotentialUpgrade);
        uiKeepButton.titleText = StringTableManager.GetString(UIText.PotentialKeep);
        uiRevertButton.titleText = StringTableManager.GetString(UIText.PotentialRevert);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);

        // Every slot button shares one handler, which finds the slot by the button's index in this
        // array, so the array order is the slot order.
        for (int i = 0; i < uiSlotButtons.Length; i++)
            UIEventListener.Get(uiSlotButtons[i].gameObject).onClick += OnSlotButton;
        UIEventListener.Get(uiUnlockButton.gameObject).onClick += OnUnlockButton;
        UIEventListener.Get(uiRerollButton.gameObject).onClick += OnRerollButton;
        UIEventListener.Get(uiUpgradeButton.gameObject).onClick += OnUpgradeButton;
        UIEventListener.Get(uiKeepButton.gameObject).onClick += OnKeepButton;
        UIEventListener.Get(uiRevertButton.gameObject).onClick += OnRevertButton;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButton;

        // Starts hidden; ShowResult decides whether it appears.
        uiResultGroup.SetActive(false);
    }

    protected override void OnDestroy()
    {
        // Any button may already be destroyed along with the panel, so each one is checked before
        // its handler is removed.
        if (uiSlotButtons != null)
        {
            for (int i = 0; i < uiSlotButtons.Length; i++)
            {
                if (uiSlotButtons[i] != null)
                    UIEventListener.Get(uiSlotButtons[i].gameObject).onClick -= OnSlotButton;
            }
        }
        if (uiUnlockButton != null)
            UIEventListener.Get(uiUnlockButton.gameObject).onClick -= OnUnlockButton;
        if (uiRerollButton != null)
            UIEventListener.Get(uiRerollButton.gameObject).onClick -= OnRerollButton;
        if (uiUpgradeButton != null)
            UIEventListener.Get(uiUpgradeButton.gameObject).onClick -= OnUpgradeButton;
        if (uiKeepButton != null)
            UIEventListener.Get(uiKeepButton.gameObject).onClick -= OnKeepButton;
        if (uiRevertButton != null)
            UIEventListener.Get(uiRevertButton.gameObject).onClick -= OnRevertButton;
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButton;
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (EventGenerator.instance != null)
        {
            // Removing before adding keeps a single subscription when OnEnable runs again, so each
            // report is handled once.
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Reports that come while the panel is disabled are lost; the next UpdateDisplay redraws
        // from the inventory data it is given.
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
    }

    /// <summary>
    /// A reroll not decided yet stays on show when the same hero's panel is opened again; another
    /// hero starts on its first slot.
    /// </summary>
    public void UpdateDisplay(InventoryCreatureData item)
    {
        // Heroes are compared by instance id, not by reference, because the inventory hands out
        // fresh objects. A null on either side counts as another hero. For example, reopening hero
        // A with a pending reroll keeps that reroll, while opening hero B resets to slot 0 with no
        // result.
        bool sameHero = item != null && invenCreatureData != null && item.instanceId == invenCreatureData.instanceId;
        invenCreatureData = item;
        if (sameHero == false)
        {
            selectedSlot = 0;
            isShowingResult = false;
        }
        Refresh();
    }

    private bool canChange
    {
        get
        {
            // False when there is no hero, no GUIManager, or any visit mode: the panel is then
            // display only.
            return invenCreatureData != null
                && GUIManager.instance != null
                && GUIManager.instance.visitMode == VisitMode.None;
        }
    }

    private PotentialData selectedPotential
    {
        get
        {
            // The selected index may lie past the hero's potentials after a hero change; null then
            // hides every action button.
            if (invenCreatureData == null || selectedSlot < 0 || selectedSlot >= invenCreatureData.potentials.Length)
                return null;
            return invenCreatureData.potentials[selectedSlot];
        }
    }

    private void Refresh()
    {
        uiHeroNameLabel.text = invenCreatureData != null ? invenCreatureData.name : string.Empty;

        for (int i = 0; i < uiSlotButtons.Length; i++)
        {
            // Buttons past the hero's potentials are hidden: with five buttons and three
            // potentials, buttons 3 and 4 go.
            bool hasSlot = invenCreatureData != null && i < invenCreatureData.potentials.Length;
            uiSlotButtons[i].gameObject.SetActive(hasSlot);
            // The potential text takes a 1-based slot number, hence i + 1.
            if (hasSlot)
                uiSlotButtons[i].titleText = HeroInfoDetailInfoGUI.GetPotentialText(i + 1, invenCreatureData.potentials[i]);

            // The mark array may be shorter than the buttons or hold empty entries; those slots
            // simply get no mark.
            if (uiSlotSelectMarks != null && i < uiSlotSelectMarks.Length && uiSlotSelectMarks[i] != null)
                uiSlotSelectMarks[i].SetActive(hasSlot && i == selectedSlot);
        }

        PotentialData potential = selectedPotential;
        // A slot counts as given when its instance id is valid, the panel may change it and no
        // reroll waits for a choice. A code of 0 or less means no rolled option, so only Unlock
        // shows; a positive code shows Reroll and Upgrade together.
        bool given = canChange && isShowingResult == false && potential != null && Global.IsValidValue(potential.instanceId);
        uiUnlockButton.gameObject.SetActive(given && potential.code <= 0);
        uiRerollButton.gameObject.SetActive(given && potential.code > 0);
        uiUpgradeButton.gameObject.SetActive(given && potential.code > 0);

        ShowResult();
    }

    private void ShowResult()
    {
        CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
        // The shared result is shown only if it belongs to this hero and has a before option and
        // at least one after option; otherwise the whole group and its Keep and Revert buttons
        // stay hidden.
        bool show = isShowingResult && invenCreatureData != null
            && result.baseCreatureInstanceId == invenCreatureData.instanceId
            && result.beforePotential != null && result.afterPotentials.Count > 0;

        uiResultGroup.SetActive(show);
        uiResultBeforeLabel.gameObject.SetActive(show);
        uiResultAfterLabel.gameObject.SetActive(show);
        uiKeepButton.gameObject.SetActive(show);
        uiRevertButton.gameObject.SetActive(show);
        if (show == false)
            return;

        // Both labels use the before option's slot number, and only the first after option is
        // shown.
        int slotNo = result.beforePotential.slotNo;
        uiResultBeforeLabel.text = HeroInfoDetailInfoGUI.GetPotentialText(slotNo, result.beforePotential);
        uiResultAfterLabel.text = HeroInfoDetailInfoGUI.GetPotentialText(slotNo, result.afterPotentials[0]);
    }

    private void OnSlotButton(GameObject go)
    {
        // FindIndex gives -1 for an unknown button. Selection is locked while a result is shown,
        // so Keep and Revert still refer to the rerolled slot.
        int slot = System.Array.FindIndex(uiSlotButtons, button => button != null && button.gameObject == go);
        if (slot < 0 || isShowingResult)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        selectedSlot = slot;
        Refresh();
    }

    private void OnUnlockButton(GameObject go)
    {
        PotentialData potential = selectedPotential;
        if (canChange == false || potential == null || Global.IsInvalidValue(potential.instanceId))
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // Only the request goes out; the slot redraws when the inventory reports UnlockPotential.
        NetworkManager.instance.SendUnlockPotential(invenCreatureData.instanceId, potential.instanceId);
    }

    private void OnRerollButton(GameObject go)
    {
        PotentialData potential = selectedPotential;
        // No new reroll is sent while one still waits for Keep or Revert.
        if (canChange == false || potential == null || potential.code <= 0 || isShowingResult)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendPotentialRenovate(invenCreatureData.instanceId, potential.instanceId);
    }

    private void OnUpgradeButton(GameObject go)
    {
        PotentialData potential = selectedPotential;
        if (canChange == false || potential == null || potential.code <= 0)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // The handler does not check for a pending result; Refresh hides this button while one is
        // shown.
        NetworkManager.instance.SendUpgradePotentialSlot(invenCreatureData.instanceId, potential.instanceId);
    }

    private void OnKeepButton(GameObject go)
    {
        CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
        if (isShowingResult == false || result.beforePotential == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // The slot's instance is taken from the stored result's before option, not from the
        // selected slot.
        NetworkManager.instance.SendSelectPotentialGradeUPCreature(invenCreatureData.instanceId, result.beforePotential.instanceId);
    }

    private void OnRevertButton(GameObject go)
    {
        CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
        if (isShowingResult == false || result.beforePotential == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        // Like Keep, this names the rerolled slot through the stored result's before option.
        NetworkManager.instance.Send_RollbackGradeUpCreature(invenCreatureData.instanceId, result.beforePotential.instanceId);
    }

    private void OnCloseButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        // With no hero there is nothing to match the report against.
        if (invenCreatureData == null)
            return;

        switch (invenEvent)
        {
            case CreatureInventoryEventType.PotentialUpgrade:
                // Only the reroll reply is matched by exact instance id, and only it opens the
                // choice of keeping or reverting.
                if (instanceID != invenCreatureData.instanceId)
                    return;
                isShowingResult = true;
                break;
            case CreatureInventoryEventType.PotentialUpgradeSelect:
            case CreatureInventoryEventType.PotentialUpgradeRollback:
                if (HeroInfoDetailInfoGUI.IsEventOfHero(invenCreatureData, instanceID) == false)
                    return;
                // Keeping or reverting ends the choice, which unlocks slot selection and brings
                // the action buttons back.
                isShowingResult = false;
                break;
            case CreatureInventoryEventType.PotentialFailUpgrade:
            case CreatureInventoryEventType.UnlockPotential:
            case CreatureInventoryEventType.UpgradePotentialSlot:
            // A rebirth or experience compose changes the hero too, so these reports only redraw.
            case CreatureInventoryEventType.Rebirth:
            case CreatureInventoryEventType.ComposeEXP:
                if (HeroInfoDetailInfoGUI.IsEventOfHero(invenCreatureData, instanceID) == false)
                    return;
                break;
            default:
                // Any other report is ignored without a redraw.
                return;
        }

        // The hero is read again so that the new potentials show; if it is gone from the
        // inventory, the data already held is kept.
        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        if (item != null)
            invenCreatureData = item;
        Refresh();
    }
}
