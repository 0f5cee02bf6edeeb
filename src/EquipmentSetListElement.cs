using UnityEngine;

/// <summary>
/// One hero's row in the equipment menu's hero list (EquipmentSetListGUI): the hero, and its three
/// slots of the grade shown (weapon, armor, accessory; or the three rune slots), each with the piece
/// worn, an arrow where a picked piece can go, the selection, and new and lock marks. Touching the
/// hero opens its buttons; touches are handed to the list.
/// </summary>
public class EquipmentSetListElement : MonoBehaviour
{
    public const int SlotCount = 3;

    public delegate void OnSlotPressedHandler(EquipmentSetListElement element, int slotIndex);
    public delegate void OnHeroPressedHandler(EquipmentSetListElement element);

    public event OnSlotPressedHandler OnSlotPressedEvent;
    public event OnHeroPressedHandler OnHeroPressedEvent;
    public event OnHeroPressedHandler OnHeroInfoPressedEvent;

    [SerializeField] private UISprite uiHeroSprite;
    [SerializeField] private UILabel uiHeroNameLabel;
    [SerializeField] private UILabel uiHeroLevelLabel;
    [SerializeField] private UIButton uiHeroButton;
    [SerializeField] private GameObject uiHeroMenuGroup;
    [SerializeField] private UIButton uiHeroInfoButton;
    [SerializeField] private GameObject[] uiSlots;
    [SerializeField] private UILabel[] uiSlotLabels;
    [SerializeField] private GameObject[] uiSlotArrows;
    [SerializeField] private GameObject[] uiSlotSelects;
    [SerializeField] private GameObject[] uiSlotNewMarks;
    [SerializeField] private GameObject[] uiSlotLockMarks;

    [System.NonSerialized]
    public InventoryCreatureData creature;

    /// <summary>
    /// The grade shown; 6 and above is the rune tab.
    /// </summary>
    [System.NonSerialized]
    public int grade = 1;

    private long[] slotItemIds = new long[SlotCount] { -1, -1, -1 };
    private bool[] slotArrows = new bool[SlotCount];

    public bool isRune
    {
        get { return grade >= 6; }
    }

    private void Awake()
    {
        uiHeroInfoButton.titleText = StringTableManager.GetString(UIText.EquipHeroInfoButton);
        UIEventListener.Get(uiHeroButton.gameObject).onClick += OnHeroButtonPressed;
        UIEventListener.Get(uiHeroInfoButton.gameObject).onClick += OnHeroInfoButtonPressed;
        for (int i = 0; i < uiSlots.Length; i++)
        {
            UIEventListener.Get(uiSlots[i]).onClick += OnSlotPressed;
        }
        uiHeroMenuGroup.SetActive(false);
    }

    /// <summary>
    /// Shows a hero and what it wears in the grade (or its runes).
    /// </summary>
    public void SetData(InventoryCreatureData creatureData, int showGrade)
    {
        creature = creatureData;
        grade = showGrade;
        Refresh();
    }

    /// <summary>
    /// Draws the row again from the hero's data.
    /// </summary>
    public void Refresh()
    {
        if (creature == null)
        {
            return;
        }

        uiHeroNameLabel.text = creature.name;
        uiHeroLevelLabel.text = string.Format(StringTableManager.GetString(UIText.EquipHeroLevelFormat), creature.level);
        if (creature.data != null)
        {
            uiHeroSprite.spriteName = creature.data.creatureIcon;
        }

        for (int i = 0; i < SlotCount && i < uiSlots.Length; i++)
        {
            string label;
            bool isLock = false;
            bool isNew = false;
            long itemId = -1;
            if (isRune)
            {
                InventoryRuneData rune = creature.GetRune((RuneCategory)(i + 1));
                if (rune != null)
                {
                    itemId = rune.instanceId;
                    label = string.Format(StringTableManager.GetString(UIText.EquipNameWithEnchantFormat),
                        EquipmentDisplayText.GetRuneName(rune.data), rune.enchantCount);
                    isLock = rune.isLock;
                    isNew = InventoryRuneManager.instance.newOptainList.Contains(rune.instanceId);
                }
                else
                {
                    label = string.Format(StringTableManager.GetString(UIText.EquipSlotEmptyFormat), EquipmentDisplayText.GetRuneSlotName(i + 1));
                }
            }
            else
            {
                InventoryEquipmentData equip = creature.GetEquipment((EquipCategory)(i + 1), grade);
                if (equip != null)
                {
                    itemId = equip.instanceId;
                    label = string.Format(StringTableManager.GetString(UIText.EquipNameWithEnchantFormat),
                        EquipmentDisplayText.GetEquipmentName(equip.data), equip.enchantCount);
                    isLock = equip.isLock;
                    isNew = InventoryEquipmentManager.instance.newOptainList.Contains(equip.instanceId);
                }
                else
                {
                    label = string.Format(StringTableManager.GetString(UIText.EquipSlotEmptyFormat), EquipmentDisplayText.GetEquipCategoryName(i + 1));
                }
            }

            slotItemIds[i] = itemId;
            uiSlotLabels[i].text = label;
            uiSlotLockMarks[i].SetActive(isLock);
            uiSlotNewMarks[i].SetActive(isNew);
        }
    }

    /// <summary>
    /// The instance id of what the slot holds, -1 when it is empty.
    /// </summary>
    public long GetSlotItemId(int slotIndex)
    {
        return slotIndex >= 0 && slotIndex < SlotCount ? slotItemIds[slotIndex] : -1;
    }

    public GameObject GetSlotObject(int slotIndex)
    {
        return slotIndex >= 0 && slotIndex < uiSlots.Length ? uiSlots[slotIndex] : null;
    }

    public bool IsArrowAt(int slotIndex)
    {
        return slotIndex >= 0 && slotIndex < SlotCount && slotArrows[slotIndex];
    }

    /// <summary>
    /// An arrow on one slot, or on none (-1).
    /// </summary>
    public void SetArrow(int slotIndex)
    {
        for (int i = 0; i < SlotCount; i++)
        {
            slotArrows[i] = i == slotIndex;
            if (i < uiSlotArrows.Length)
            {
                uiSlotArrows[i].SetActive(slotArrows[i]);
            }
        }
    }

    /// <summary>
    /// The selection on one slot, or on none (-1).
    /// </summary>
    public void SetSelect(int slotIndex)
    {
        for (int i = 0; i < SlotCount && i < uiSlotSelects.Length; i++)
        {
            uiSlotSelects[i].SetActive(i == slotIndex);
        }
    }

    public void SetExpanded(bool isExpanded)
    {
        uiHeroMenuGroup.SetActive(isExpanded);
    }

    public bool isExpanded
    {
        get { return uiHeroMenuGroup.activeSelf; }
    }

    /// <summary>
    /// Lets go of the hero's illustration (the list is closing).
    /// </summary>
    public void ClearIllust()
    {
        uiHeroSprite.spriteName = null;
        uiHeroSprite.atlas = null;
    }

    private void OnSlotPressed(GameObject go)
    {
        int index = System.Array.IndexOf(uiSlots, go);
        if (index >= 0 && OnSlotPressedEvent != null)
        {
            OnSlotPressedEvent(this, index);
        }
    }

    private void OnHeroButtonPressed(GameObject go)
    {
        if (OnHeroPressedEvent != null)
        {
            OnHeroPressedEvent(this);
        }
    }

    private void OnHeroInfoButtonPressed(GameObject go)
    {
        if (OnHeroInfoPressedEvent != null)
        {
            OnHeroInfoPressedEvent(this);
        }
    }
}
