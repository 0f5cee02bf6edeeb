/*
 * Fills a popup for one equipment table row: UpdateDisplay opens the window if it is closed,
 * writes each label through EquipmentDisplayText, and shows the set section only for set pieces.
 * GetSetPiecesText finds the set's pieces by scanning every equipment table row. The collected
 * line appears only when the caller asks for it. One equipment icon is made on first use, reused
 * by later calls, and destroyed with the window.
 */
using UnityEngine;

/// <summary>
/// What a kind of equipment is (WindowType.EquipmenInfoPopup), opened from a shop product or the
/// equipment book: name, kind, slot, grade and quality, its set with the set's other pieces and
/// the set bonus condition; from the book also whether it has been collected.
/// </summary>
public class EquipmentInfoPopupGUI : WindowGUI
{
    [SerializeField] private UILabel uiNameLabel;
    [SerializeField] private UILabel uiTypeLabel;
    [SerializeField] private UILabel uiCategoryLabel;
    [SerializeField] private UILabel uiGradeLabel;
    [SerializeField] private UILabel uiQualityLabel;
    [SerializeField] private GameObject uiSetGroup;
    [SerializeField] private UILabel uiSetNameLabel;
    [SerializeField] private UILabel uiSetPiecesLabel;
    [SerializeField] private UILabel uiSetConditionLabel;
    [SerializeField] private UILabel uiCollectedLabel;
    [SerializeField] private GameObject uiIconParent;
    [SerializeField] private UIButton uiCloseButton;

    private PortraitIconAsEquip equipIcon;

    /// <summary>
    /// Set to the last row shown. NonSerialized keeps Unity from saving it with the window.
    /// </summary>
    [System.NonSerialized]
    public EquipTable equipTable;

    protected override WindowType windowType { get { return WindowType.EquipmenInfoPopup; } }

    protected override void Awake()
    {
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
    }

    /// <summary>
    /// The icon is made at run time under uiIconParent, so the window destroys it itself.
    /// </summary>
    protected override void OnDestroy()
    {
        if (equipIcon != null)
        {
            UtilFunc.Destroy(equipIcon.gameObject);
        }
    }

    /// <summary>
    /// Shows a kind of equipment; showCollected adds whether the equipment book has it.
    /// </summary>
    public void UpdateDisplay(EquipTable equipData, bool showCollected)
    {
        // A null row closes the popup rather than leaving the previous piece on screen.
        if (equipData == null)
        {
            CloseWindow();
            return;
        }
        // A call on a popup that is already open only redraws it.
        if (!isOpened)
        {
            OpenWindow();
        }

        equipTable = equipData;
        uiNameLabel.text = EquipmentDisplayText.GetEquipmentName(equipData);
        uiTypeLabel.text = EquipmentDisplayText.GetEquipTypeName(equipData.equipType);
        uiCategoryLabel.text = EquipmentDisplayText.GetEquipCategoryName(equipData.equipCategory);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(equipData.equipGrade);
        uiQualityLabel.text = EquipmentDisplayText.GetQualityText(equipData.quality);

        // For other kinds the whole set group is hidden, and its labels keep their old text
        // unseen.
        bool isSet = equipData.equipType == (byte)EquipType.Set;
        uiSetGroup.SetActive(isSet);
        if (isSet)
        {
            uiSetNameLabel.text = EquipmentDisplayText.GetSetName(equipData.setgroupid);
            uiSetPiecesLabel.text = GetSetPiecesText(equipData);
            uiSetConditionLabel.text = EquipmentDisplayText.GetSetConditionText(equipData.setgroupid);
        }

        uiCollectedLabel.gameObject.SetActive(showCollected);
        if (showCollected)
        {
            bool collected = EquipmentDictionaryManager.instance.IsContainWithoutQuality(equipData.equipId);
            uiCollectedLabel.text = StringTableManager.GetString(collected ? UIText.EquipCollected : UIText.EquipNotCollected);
        }

        // Later calls reuse the same icon, so repeated opens make no new objects.
        if (equipIcon == null)
        {
            equipIcon = EquipmentIconFactory.CreateEquipIcon(uiIconParent.transform);
        }
        // A table kind has no enhance level, so the icon is shown at enhance 0.
        EquipmentIconFactory.ShowEquipment(equipIcon, equipData, 0);
    }

    /// <summary>
    /// The names of the set's pieces of the same grade and quality, one a line.
    /// </summary>
    private static string GetSetPiecesText(EquipTable equipData)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (EquipTable row in EquipTableManager.instance.data)
        {
            // The shown piece itself matches too. For example, a set with a grade-2, quality-1
            // weapon, armor and accessory gives three lines, one of them this piece.
            if (row.setgroupid != equipData.setgroupid || row.equipGrade != equipData.equipGrade || row.quality != equipData.quality)
            {
                continue;
            }
            // Breaks go only between names, so the text has no trailing break.
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(EquipmentDisplayText.GetEquipmentName(row));
        }
        return text.ToString();
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
