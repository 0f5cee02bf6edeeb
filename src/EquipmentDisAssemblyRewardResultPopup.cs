using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The result of a disassembly, inside the disassembly window: how many pieces were taken apart,
/// the materials they gave, the alchemy points and alchemy equipment count gained, and (in the
/// variant for it) the alchemy equipment made. Read from the disassembly result
/// (ItemTransfromResultContainer). Closing it tells the disassembly window (OnCloseEvent) and the
/// equipment menu (CloseDisassemblyResult).
/// </summary>
public class EquipmentDisAssemblyRewardResultPopup : WindowGUI
{
    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiCountLabel;
    [SerializeField] private UILabel uiMaterialLabel;
    [SerializeField] private UILabel uiAlchemyPointLabel;
    [SerializeField] private UILabel uiAlchemyCountLabel;
    [SerializeField] private GameObject uiEquipmentGroup;
    [SerializeField] private UILabel uiEquipmentLabel;
    [SerializeField] private UIButton uiOkButton;

    public GameObject uiButtonOkGo
    {
        get { return uiOkButton != null ? uiOkButton.gameObject : null; }
    }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipDisassembleResultTitle);
        uiOkButton.titleText = StringTableManager.GetString(UIText.OK);
        UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButtonPressed;
    }

    /// <summary>
    /// The popup is made shown with its window: until it is opened it hides itself.
    /// </summary>
    protected override void OnEnable()
    {
        if (!isOpened)
        {
            gameObject.SetActive(false);
            return;
        }
        base.OnEnable();
    }

    /// <summary>
    /// Closing the open result lets the menu show its inventory again with the new pieces.
    /// </summary>
    public override bool CloseWindow()
    {
        bool closed = base.CloseWindow();
        if (closed && EventGenerator.instance != null)
        {
            EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.CloseDisassemblyResult);
        }
        return closed;
    }

    /// <summary>
    /// Shows the last disassembly's result.
    /// </summary>
    public void UpdateDisplay()
    {
        EquipmentDisAssemblyResult result = ItemTransfromResultContainer.instance.equipmentDisAssemblyResult;

        uiCountLabel.text = string.Format(StringTableManager.GetString(UIText.EquipDisassembleCountFormat), result.disassembles.Count);
        uiMaterialLabel.text = GetMaterialText(result.disassembles);

        int itemId = ItemManager.instance.GetAlchemyItemID(result.equipGrade);
        Item item = ItemManager.GetItem(itemId);
        int gainedPoint = InventoryItemManager.instance.GetItemCount(itemId) - result.beforAlchemyPoint;
        uiAlchemyPointLabel.text = string.Format(StringTableManager.GetString(UIText.EquipMaterialGainFormat),
            item != null ? item.name : string.Empty, Mathf.Max(0, gainedPoint));

        LordUser user = LordUserManager.instance.lordUser;
        int alchemyCount = user != null ? user.GetAlcemySetCount(result.equipGrade) : 0;
        uiAlchemyCountLabel.text = string.Format(StringTableManager.GetString(UIText.EquipAlchemyCountFormat),
            alchemyCount, user != null ? user.GetMaxAlcemySetCount(result.equipGrade) : 0);

        bool hasEquipments = result.equipInstanceList.Count > 0;
        uiEquipmentGroup.SetActive(hasEquipments);
        uiEquipmentLabel.text = hasEquipments ? GetEquipmentText(result.equipInstanceList) : string.Empty;
    }

    /// <summary>
    /// The materials the pieces gave (smelt material and option change stone of each), counted by
    /// item, one item a line in the order first given.
    /// </summary>
    private static string GetMaterialText(List<DisassemblyRewardResult> disassembles)
    {
        List<int> order = new List<int>();
        Dictionary<int, int> counts = new Dictionary<int, int>();
        foreach (DisassemblyRewardResult reward in disassembles)
        {
            AddMaterial(reward.smelt_item_id, order, counts);
            AddMaterial(reward.convert_item_id, order, counts);
        }

        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (int itemId in order)
        {
            Item item = ItemManager.GetItem(itemId);
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(string.Format(StringTableManager.GetString(UIText.EquipMaterialGainFormat),
                item != null ? item.name : string.Empty, counts[itemId]));
        }
        return text.ToString();
    }

    private static void AddMaterial(int itemId, List<int> order, Dictionary<int, int> counts)
    {
        if (Global.IsInvalidValue(itemId) || itemId == 0)
        {
            return;
        }
        int count;
        if (!counts.TryGetValue(itemId, out count))
        {
            order.Add(itemId);
        }
        counts[itemId] = count + 1;
    }

    private static string GetEquipmentText(List<long> equipInstanceList)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (long instanceId in equipInstanceList)
        {
            InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(instanceId);
            if (equipData == null || equipData.data == null)
            {
                continue;
            }
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(string.Format(StringTableManager.GetString(UIText.EquipNameWithEnchantFormat),
                EquipmentDisplayText.GetEquipmentName(equipData.data), equipData.enchantCount));
        }
        return text.ToString();
    }

    private void OnOkButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
