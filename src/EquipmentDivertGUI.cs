/*
 * Lists the pieces a set piece can be diverted into and lets the player divert it into one of
 * them. DisplaySetEquipments fills the candidate list from the equip table and draws the buttons,
 * and a pressed candidate becomes the selection. The divert button asks for confirmation, then
 * sends the request and marks the window as waiting. The matching Divert inventory event records
 * the new instance id and starts the result coroutine. The flags isWaitingResult and
 * isPlayingEffect, together with divertedInstanceID, block picking, sending and closing while a
 * request or the result direction is under way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Diverting a set piece into another piece of its set (WindowType.EquipmentDivert): lists the
/// pieces of the same set, grade and quality the piece can become, sends the divert for the one
/// picked, plays the result and tells the equipment menu (CompleteDivertDirection when the result
/// has played, CompleteDivertDetail when the player leaves it).
/// </summary>
public class EquipmentDivertGUI : EquipmentWorkBaseGUI
{
    [SerializeField] private UILabel uiBaseNameLabel;
    [SerializeField] private UILabel uiSetNameLabel;
    [SerializeField] private UILabel uiGuideLabel;
    [SerializeField] private UIButton[] uiCandidateButtons;
    [SerializeField] private GameObject uiEffectObj;
    [SerializeField] private UIButton uiDivertButton;

    /// <summary>
    /// How long the result direction plays.
    /// </summary>
    public float effectSeconds = 1f;

    private InventoryEquipmentData baseEquipData;
    private List<EquipTable> candidates = new List<EquipTable>();
    /// <summary>
    /// Index into candidates, or -1 when nothing is picked; it must stay below candidates.Count to
    /// be used.
    /// </summary>
    private int selectedIndex = -1;
    /// <summary>
    /// Stays -1 until a Divert reply arrives; once valid, candidates can no longer be picked and
    /// leaving reports this id to the menu.
    /// </summary>
    private long divertedInstanceID = -1;
    private bool isPlayingEffect;

    protected override WindowType windowType { get { return WindowType.EquipmentDivert; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipDivertTitle);
        uiGuideLabel.text = StringTableManager.GetString(UIText.EquipDivertGuide);
        uiDivertButton.titleText = StringTableManager.GetString(UIText.EquipDivertButton);
        base.Awake();

        UIEventListener.Get(uiDivertButton.gameObject).onClick += OnDivertButtonPressed;
        for (int i = 0; i < uiCandidateButtons.Length; i++)
        {
            UIEventListener.Get(uiCandidateButtons[i].gameObject).onClick += OnCandidateButtonPressed;
        }
    }

    public override bool CloseWindow()
    {
        // Stops a running direction so the flags can be reset; a window closed mid-direction never
        // raises CompleteDivertDirection.
        StopAllCoroutines();
        isWaitingResult = false;
        isPlayingEffect = false;
        return base.CloseWindow();
    }

    /// <summary>
    /// Shows the set piece and the pieces it can become.
    /// </summary>
    public void DisplaySetEquipments(InventoryEquipmentData invenEquipData)
    {
        // When OpenFor returns false the window keeps its earlier state and nothing below runs.
        if (!OpenFor(invenEquipData))
        {
            return;
        }

        // Resets all divert state so a reopened window starts with no selection, no pending
        // request and no earlier result text.
        baseEquipData = invenEquipData;
        selectedIndex = -1;
        divertedInstanceID = -1;
        isWaitingResult = false;
        isPlayingEffect = false;
        uiEffectObj.SetActive(false);
        uiResultLabel.text = string.Empty;

        uiBaseNameLabel.text = string.Format(StringTableManager.GetString(UIText.EquipNameWithEnchantFormat),
            EquipmentDisplayText.GetEquipmentName(baseEquipData.data), baseEquipData.enchantCount);
        uiSetNameLabel.text = EquipmentDisplayText.GetSetName(baseEquipData.data.setgroupid);
        // The icon is made on the first opening and reused on later ones.
        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateEquipIcon(uiBaseIconParent.transform);
        }
        EquipmentIconFactory.ShowEquipment(baseIcon, baseEquipData.data, baseEquipData.enchantCount);

        candidates = GetDivertCandidates(baseEquipData.data);
        UpdateCandidates();
    }

    /// <summary>
    /// The pieces of the same set, grade and quality as the piece, other than its own kind; hidden
    /// equipment is left out.
    /// </summary>
    private static List<EquipTable> GetDivertCandidates(EquipTable baseTable)
    {
        List<EquipTable> list = new List<EquipTable>();
        foreach (EquipTable row in EquipTableManager.instance.data)
        {
            // Skips the piece's own equipId, other sets, grades or qualities, and hidden
            // equipment.
            if (row.equipId == baseTable.equipId || row.setgroupid != baseTable.setgroupid
                || row.equipGrade != baseTable.equipGrade || row.quality != baseTable.quality
                || GameRule.isHideEquipment(row.equipId))
            {
                continue;
            }
            list.Add(row);
        }
        // Orders by category, then by kind: a category 1 row comes before any category 2 row, and
        // two category 1 rows go by their equipKind.
        list.Sort((a, b) => a.equipCategory != b.equipCategory ? a.equipCategory.CompareTo(b.equipCategory) : a.equipKind.CompareTo(b.equipKind));
        return list;
    }

    private void UpdateCandidates()
    {
        for (int i = 0; i < uiCandidateButtons.Length; i++)
        {
            bool show = i < candidates.Count;
            uiCandidateButtons[i].gameObject.SetActive(show);
            if (show)
            {
                string name = EquipmentDisplayText.GetEquipmentName(candidates[i]);
                uiCandidateButtons[i].titleText = i == selectedIndex
                    ? string.Format(StringTableManager.GetString(UIText.EquipDivertSelectedFormat), name)
                    : name;
            }
        }
        // The divert button works only with a selection and while no request or direction is
        // running.
        uiDivertButton.isEnabled = selectedIndex >= 0 && !isWaitingResult && !isPlayingEffect;
        uiGuideLabel.gameObject.SetActive(candidates.Count > 0);
        if (candidates.Count == 0)
        {
            // With no candidates, the result label carries the no-candidate message in place of
            // the hidden guide.
            uiResultLabel.text = StringTableManager.GetString(UIText.EquipDivertNoCandidate);
        }
    }

    private void OnCandidateButtonPressed(GameObject go)
    {
        // Picking is frozen while waiting, while playing, and for good after a finished divert.
        if (isWaitingResult || isPlayingEffect || Global.IsValidValue(divertedInstanceID))
        {
            return;
        }
        int index = System.Array.FindIndex(uiCandidateButtons, button => button.gameObject == go);
        if (index < 0 || index >= candidates.Count)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // Pressing the selected candidate again clears the selection: with 2 selected, pressing 2
        // sets -1.
        selectedIndex = selectedIndex == index ? -1 : index;
        UpdateCandidates();
    }

    private void OnDivertButtonPressed(GameObject go)
    {
        if (baseEquipData == null || isWaitingResult || isPlayingEffect)
        {
            return;
        }
        if (selectedIndex < 0 || selectedIndex >= candidates.Count)
        {
            // A press with nothing picked only plays the cancel sound.
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        MessageBoxData data = new MessageBoxData();
        data.SetMessageBoxData(string.Format(StringTableManager.GetString(ClientMessage.ConfirmEquipDivert),
            EquipmentDisplayText.GetEquipmentName(candidates[selectedIndex])), OnConfirmDivert, MessageBoxShowType.OK_CANCEL);
        MessageBoxManager.instance.RequestOpen(ref data);
    }

    private void OnConfirmDivert(MessageBoxResult result)
    {
        // The selection is checked again when the answer comes, and only an OK with an index that
        // is still in range sends the request.
        if (result.resultType != MessageBoxResultType.OK || baseEquipData == null || selectedIndex < 0 || selectedIndex >= candidates.Count)
        {
            return;
        }
        // isWaitingResult takes the send's return value, so a send that returns false leaves the
        // window usable.
        isWaitingResult = NetworkManager.instance.SendEquipmentDivert(baseEquipData.instanceId, candidates[selectedIndex].equipId);
        UpdateCandidates();
    }

    /// <summary>
    /// Leaving: after a divert the menu refreshes its inventory (and closes this window with its
    /// detail popups); before one the window just closes. The back key leaves this way too, so
    /// that a finished divert reaches the menu.
    /// </summary>
    protected override void OnCloseButtonPressed(GameObject go)
    {
        if (isWaitingResult || isPlayingEffect)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        // The id is read before CloseWindow, so the report carries the value from before the
        // window closed.
        long diverted = divertedInstanceID;
        CloseWindow();
        if (Global.IsValidValue(diverted))
        {
            EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.CompleteDivertDetail, diverted);
        }
    }

    protected override void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        // Ignores other events, replies the window is not waiting for, and replies that arrive
        // after it closed.
        if (invenEvent != EquipInventoryEventType.Divert || !isWaitingResult || !isOpened)
        {
            return;
        }
        isWaitingResult = false;
        // instanceID here is the diverted piece, which the direction looks up and the close
        // handler reports.
        divertedInstanceID = instanceID;
        StartCoroutine(PlayDivertDirection());
    }

    /// <summary>
    /// Shows the new piece, then tells the menu the direction ended.
    /// </summary>
    private IEnumerator PlayDivertDirection()
    {
        isPlayingEffect = true;
        uiEffectObj.SetActive(true);

        InventoryEquipmentData diverted = InventoryEquipmentManager.instance.GetItem(divertedInstanceID);
        // If the new piece cannot be found, the labels and icon keep the old piece, but the
        // direction still plays and reports.
        if (diverted != null && diverted.data != null)
        {
            uiResultLabel.text = string.Format(StringTableManager.GetString(UIText.EquipDivertResultFormat),
                EquipmentDisplayText.GetEquipmentName(diverted.data));
            EquipmentIconFactory.ShowEquipment(baseIcon, diverted.data, diverted.enchantCount);
            uiBaseNameLabel.text = string.Format(StringTableManager.GetString(UIText.EquipNameWithEnchantFormat),
                EquipmentDisplayText.GetEquipmentName(diverted.data), diverted.enchantCount);
        }

        yield return new WaitForSeconds(effectSeconds);

        uiEffectObj.SetActive(false);
        isPlayingEffect = false;
        selectedIndex = -1;
        // The candidates belonged to the old piece, so they are hidden and the button disabled;
        // another divert needs the window opened again.
        for (int i = 0; i < uiCandidateButtons.Length; i++)
        {
            uiCandidateButtons[i].gameObject.SetActive(false);
        }
        uiDivertButton.isEnabled = false;
        // Raised only when the full wait ends; CloseWindow's StopAllCoroutines cancels it.
        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.CompleteDivertDirection, divertedInstanceID);
    }
}
