using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment a chosen-equipment reward (a mail of the selectable equipment set) gave: an icon
/// for each piece with its quality, and how many pieces came. Its OK button closes it.
/// </summary>
public class SelectEquipRewardPopupGUI : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    /// <summary>
    /// One icon per piece; more pieces than icons get copies of the first.
    /// </summary>
    public PortraitIconAsEquip[] uiEquipIcons;
    public UIButton uiOKButton;

    [System.NonSerialized]
    public List<EquipTable> equipTables = new List<EquipTable>();

    private readonly List<PortraitIconAsEquip> equipIcons = new List<PortraitIconAsEquip>();

    protected override void Awake()
    {
        equipIcons.AddRange(uiEquipIcons);
        UIEventListener.Get(uiOKButton.gameObject).onClick += OnOKButtonPressed;

        uiTitleLabel.text = StringTableManager.GetString(UIText.SelectEquipRewardTitle);
        uiOKButton.titleText = StringTableManager.GetString(UIText.OK);
    }

    protected override void OnDestroy()
    {
        if (uiOKButton != null)
            UIEventListener.Get(uiOKButton.gameObject).onClick -= OnOKButtonPressed;
    }

    /// <summary>
    /// Shows the pieces received, in the order given.
    /// </summary>
    public void SetGroupEquipIconBySetEquip(List<EquipTable> equipments)
    {
        equipTables = new List<EquipTable>();
        if (equipments != null)
            equipTables.AddRange(equipments.FindAll(equip => equip != null));

        uiMessageLabel.text = string.Format(StringTableManager.GetString(UIText.SelectEquipRewardMessage), equipTables.Count);

        while (equipIcons.Count < equipTables.Count && equipIcons.Count > 0)
        {
            GameObject copy = NGUITools.AddChild(equipIcons[0].transform.parent.gameObject, equipIcons[0].gameObject);
            equipIcons.Add(copy.GetComponent<PortraitIconAsEquip>());
        }

        for (int i = 0; i < equipIcons.Count; i++)
        {
            bool isShown = i < equipTables.Count;
            equipIcons[i].gameObject.SetActive(isShown);
            if (isShown == false)
                continue;

            EquipTable equip = equipTables[i];
            equipIcons[i].UpdateDisplay(equip);
            equipIcons[i].UpdateDisplayAtQuality((EquipQuality)equip.quality, false);
        }
    }

    private void OnOKButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
