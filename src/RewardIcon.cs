using System;
using UnityEngine;

/// <summary>
/// The icon of a reward (or of a shop product): shows an item, an amount of a currency, a capsule,
/// a piece of equipment, a rune, a monster, genes of a hero, a box to choose equipment from or a
/// soul gear, each on the icon of its kind (uiRewardIcon), made under this object the first time
/// that kind is shown. curType is the kind shown (None for an empty slot).
/// A touch raises OnSelectedEvent with the kind, the table id and the instance id shown; with
/// isEnableDetailPopup it also opens the detail popup of the thing (item, equipment, monster) in
/// inventorySelectModeType.
/// backgroundImage is the card shown while the reward is still hidden (ShowIcons(false)).
/// </summary>
public class RewardIcon : MonoBehaviour
{
    public delegate void OnSelectedHandler(RewardType type, int dataID, long instanceID);
    public event OnSelectedHandler OnSelectedEvent;

    /// <summary>
    /// First clear rewards (FirstRewardData.resourceType) of this kind are genes of a hero.
    /// </summary>
    public const int FirstRewardGeneType = 18;

    public GameObject backgroundImage;

    public RewardType curType = RewardType.None;
    public InventorySelectModeType inventorySelectModeType = InventorySelectModeType.Simple;
    public bool isEnableDetailPopup;

    [NonSerialized] private int curDataId = Global.INVALID_VALUE;
    [NonSerialized] private long curInstanceId = Global.INVALID_VALUE;
    [NonSerialized] private int curLevel = 1;

    /// <summary>
    /// False for what has no detail popup of its own (a capsule, a box to choose from, a soul gear).
    /// </summary>
    [NonSerialized] private bool hasDetail;
    [NonSerialized] private bool isTouchEnable = true;

    private PortraitIconAsItem itemIcon;
    private PortraitIconAsEquip equipIcon;
    private PortraitIconAsRune runeIcon;
    private PortraitIconAsMonster monsterIcon;
    private PortraitIconBase _uiRewardIcon;

    /// <summary>
    /// The icon of the kind shown now (null before anything was shown).
    /// </summary>
    public PortraitIconBase uiRewardIcon
    {
        get { return _uiRewardIcon; }
    }

    #region Show
    /// <summary>
    /// An item with a count. The flags: the count shows, touches are taken, the goods background
    /// shows, the name shows, the reward effect plays.
    /// </summary>
    public void ShowIconAsItem(Item item, int count, bool isShowCount = true, bool isEnableTouch = true, bool isShowGoodsBackground = false, bool isShowName = false, bool isShowEffect = false)
    {
        PortraitIconAsItem icon = SelectIcon(ref itemIcon, "uiItemIcon");
        icon.UpdateDisplay(item, count);
        SetCurrent(RewardType.Item, item != null ? item.itemId : Global.INVALID_VALUE, Global.INVALID_VALUE, true);
        ApplyFlags(count, isShowCount, isEnableTouch, isShowGoodsBackground, isShowName, isShowEffect);
    }

    /// <summary>
    /// An amount of a currency (gold, rubies, stamina, …); the flags as for an item, and
    /// isCountWithName writes the amount with the currency's name.
    /// </summary>
    public void ShowIconAsCost(RewardType rewardType, int value, bool isShowCount = true, bool isEnableTouch = true, bool isShowGoodsBackground = false, bool isShowName = false, bool isShowEffect = false, bool isCountWithName = false)
    {
        PortraitIconAsItem icon = SelectIcon(ref itemIcon, "uiItemIcon");
        icon.UpdateDisplayAsCost(rewardType, value);
        SetCurrent(rewardType, (int)rewardType, Global.INVALID_VALUE, false);
        ApplyFlags(value, isShowCount, isEnableTouch, isShowGoodsBackground, isShowName, isShowEffect);

        if (isShowCount && isCountWithName)
            icon.UpdateDisplayAtCountText(string.Format(StringTableManager.GetString(UIText.IconCountWithName), value, StringTableManager.GetString(rewardType)));
    }

    /// <summary>
    /// A capsule (a draw of the gacha code) with a count; the flags as for an item.
    /// </summary>
    public void ShowIconAsGacha(RewardType rewardType, int code, int count, bool isShowCount = true, bool isEnableTouch = true, bool isShowGoodsBackground = false)
    {
        PortraitIconAsItem icon = SelectIcon(ref itemIcon, "uiItemIcon");
        RewardType iconType = rewardType == RewardType.None ? RewardType.Gacha : rewardType;
        icon.UpdateDisplayAsSprite(AtlasManager.GetAtlasRewardType(iconType), SpriteManager.GetRewardType(iconType), StringTableManager.GetString(iconType), code, count);
        SetCurrent(iconType, code, Global.INVALID_VALUE, false);
        ApplyFlags(count, isShowCount, isEnableTouch, isShowGoodsBackground, false, false);
    }

    /// <summary>
    /// A piece of equipment: the owned piece of instanceId when there is one, else the piece of the
    /// table.
    /// </summary>
    public void ShowIconAsEquipment(int equipId, bool isEnableTouch, long instanceId = Global.INVALID_VALUE)
    {
        PortraitIconAsEquip icon = SelectIcon(ref equipIcon, "uiEquipIcon");
        InventoryEquipmentData owned = Global.IsValidValue(instanceId) ? InventoryEquipmentManager.instance.GetItem(instanceId) : null;
        if (owned != null)
            icon.UpdateDisplay(owned);
        else
            icon.UpdateDisplay(EquipTableManager.GetData(equipId));

        SetCurrent(RewardType.Equipment, equipId, instanceId, true);
        SetTouch(isEnableTouch);
    }

    /// <summary>
    /// A rune: the owned rune of instanceId when there is one, else the rune of the table.
    /// </summary>
    public void ShowIconAsRune(int runeId, bool isEnableTouch, long instanceId = Global.INVALID_VALUE)
    {
        PortraitIconAsRune icon = SelectIcon(ref runeIcon, "uiRuneIcon");
        InventoryRuneData owned = Global.IsValidValue(instanceId) ? InventoryRuneManager.instance.GetItem(instanceId) : null;
        if (owned != null)
            icon.UpdateDisplay(owned);
        else
            icon.UpdateDisplay(RuneTableManager.GetData(runeId));

        // There is no rune detail popup of its own; a touch only raises OnSelectedEvent.
        SetCurrent(RewardType.Rune, runeId, instanceId, false);
        SetTouch(isEnableTouch);
    }

    /// <summary>
    /// A monster: the owned monster of instanceId when there is one, else the monster of the table
    /// at level.
    /// </summary>
    public void ShowIconAsMonster(int monsterId, bool isEnableTouch, long instanceId = Global.INVALID_VALUE, int level = 1)
    {
        PortraitIconAsMonster icon = SelectIcon(ref monsterIcon, "uiMonsterIcon");
        InventoryMonsterData owned = Global.IsValidValue(instanceId) ? InventoryMonsterManager.instance.GetItem(instanceId) : null;
        if (owned != null)
            icon.UpdateDisplay(owned);
        else
            icon.UpdateDisplay(CreatureDataManager.GetData(monsterId), level);

        SetCurrent(RewardType.Monster, monsterId, instanceId, true);
        curLevel = level;
        SetTouch(isEnableTouch);
    }

    /// <summary>
    /// Genes of a hero: the hero with the number of genes.
    /// </summary>
    public void ShowIconAsGene(GeneData geneData, int count)
    {
        PortraitIconAsMonster icon = SelectIcon(ref monsterIcon, "uiMonsterIcon");
        icon.UpdateDisplayAsGene(geneData, count);
        SetCurrent(RewardType.Gene, geneData != null ? geneData.geneID : Global.INVALID_VALUE, Global.INVALID_VALUE, false);
        SetTouch(true);
    }

    /// <summary>
    /// A box to choose one piece of equipment from (the list equipListId, in the tables' hex
    /// form), named after the list.
    /// </summary>
    public void ShowIconAsSelectEquip(int equipListId, int count, bool isShowCount = true, bool isEnableTouch = true)
    {
        PortraitIconAsItem icon = SelectIcon(ref itemIcon, "uiItemIcon");
        EquipSelectData selectData = EquipSelectDataManager.instance.GetEquipSelectData(equipListId);
        string name = selectData != null ? selectData.title : string.Empty;
        icon.UpdateDisplayAsSprite(AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), "Icon_SelectEquip", name, equipListId, count);
        SetCurrent(RewardType.Equipment, equipListId, Global.INVALID_VALUE, false);
        ApplyFlags(count, isShowCount, isEnableTouch, false, false, false);
    }

    /// <summary>
    /// A soul gear of the table (its picture by part), named after the hero it is made for.
    /// </summary>
    public void ShowIconAsSoulGear(int soulGearId)
    {
        PortraitIconAsItem icon = SelectIcon(ref itemIcon, "uiItemIcon");
        SoulGearTable table = SoulGearTableManager.GetDataWithValue(0, soulGearId);
        CreatureData creatureData = table != null ? CreatureDataManager.GetData(table.creatureId) : null;
        string spriteName = "Icon_SoulGear_" + (table != null ? (SoulGearParts)table.parts : SoulGearParts.None);
        icon.UpdateDisplayAsSprite(AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), spriteName, creatureData != null ? creatureData.name : string.Empty, soulGearId, 1);
        SetCurrent(RewardType.Item, soulGearId, Global.INVALID_VALUE, false);
        ApplyFlags(1, false, true, false, false, false);
    }

    /// <summary>
    /// A reward as the server writes it: its kind, code (hex), count and level.
    /// </summary>
    public void ShowIconAsRewardObject(RewardObject rewardObject)
    {
        if (rewardObject == null)
        {
            ShowIconEmpty();
            return;
        }

        int id = DataFunc.ConvertHexU32(rewardObject.code);
        if (rewardObject.reward_type == ServerResourceType.Select_Equip)
        {
            ShowIconAsSelectEquip(DataFunc.ConvertDecToHex(id), rewardObject.count);
            return;
        }
        if (rewardObject.reward_type == ServerResourceType.SoulGear)
        {
            ShowIconAsSoulGear(id);
            return;
        }

        ShowIconAsReward(EnumFunctions.instance.GetRewardType(rewardObject.reward_type), id, rewardObject.count, rewardObject.level);
    }

    /// <summary>
    /// The first clear reward of a dungeon: genes of a hero (FirstRewardGeneType), else a resource
    /// as the server numbers it; with isShowCount the count shows.
    /// </summary>
    public void UpdateDisplayAtReward(FirstRewardData rewardData, bool isShowCount)
    {
        if (rewardData == null)
        {
            ShowIconEmpty();
            return;
        }

        if (rewardData.resourceType == FirstRewardGeneType)
        {
            GeneData gene = GeneDataManager.instance.GetGeneData(rewardData.id);
            if (gene != null)
            {
                ShowIconAsGene(gene, rewardData.resourceCount);
            }
            else
            {
                // A hero whose genes the table lacks: the hero itself, with the count.
                ShowIconAsMonster(rewardData.id, true);
                monsterIcon.UpdateDisplayAtLevel(Global.INVALID_VALUE);
                monsterIcon.UpdateDisplayAtCount(rewardData.resourceCount);
                curType = RewardType.Gene;
                hasDetail = false;
            }
        }
        else
        {
            ShowIconAsReward(EnumFunctions.instance.GetRewardType((ServerResourceType)rewardData.resourceType), rewardData.id, rewardData.resourceCount, 1);
        }

        if (_uiRewardIcon != null)
            _uiRewardIcon.UpdateDisplayAtCount(rewardData.resourceCount, isShowCount);
    }

    /// <summary>
    /// An empty slot: the item icon with nothing on it.
    /// </summary>
    public void ShowIconEmpty()
    {
        PortraitIconAsItem icon = SelectIcon(ref itemIcon, "uiItemIcon");
        icon.UpdateDisplay();
        SetCurrent(RewardType.None, Global.INVALID_VALUE, Global.INVALID_VALUE, false);
        SetTouch(false);
    }

    /// <summary>
    /// Shows or hides the icon; while it is hidden the background card shows instead.
    /// </summary>
    public void ShowIcons(bool isShow)
    {
        if (_uiRewardIcon != null)
            _uiRewardIcon.gameObject.SetActive(isShow);
        if (backgroundImage != null)
            backgroundImage.SetActive(isShow == false);
    }

    /// <summary>
    /// Shows the icon with an effect played on it (attached to the icon, or at its place), and
    /// the reward sound.
    /// </summary>
    public void ShowIconWithEffect(EffectId effectId, bool isAttachToParent, bool isPlaySound, bool isAutoDestroy = true)
    {
        ShowIcons(true);
        EffectManager.PlayUIEffect(effectId, gameObject, isAttachToParent, isAutoDestroy);
        if (isPlaySound)
            SoundManager.PlaySFX(UISoundType.Reward, gameObject);
    }
    #endregion

    private void ShowIconAsReward(RewardType rewardType, int id, int count, int level)
    {
        switch (rewardType)
        {
            case RewardType.None:
                ShowIconEmpty();
                break;
            case RewardType.Item:
                ShowIconAsItem(ItemManager.GetItem(id), count);
                break;
            case RewardType.Equipment:
                ShowIconAsEquipment(id, true);
                break;
            case RewardType.Rune:
                ShowIconAsRune(id, true);
                break;
            case RewardType.Monster:
                ShowIconAsMonster(id, true, Global.INVALID_VALUE, level > 0 ? level : 1);
                break;
            case RewardType.Gene:
                ShowIconAsGene(GeneDataManager.instance.GetGeneData(id), count);
                break;
            case RewardType.Gacha:
                ShowIconAsGacha(rewardType, id, count);
                break;
            default:
                ShowIconAsCost(rewardType, count);
                break;
        }
    }

    /// <summary>
    /// The icon of a kind, made under this object the first time (or found there, in a copy of a
    /// reward icon), shown in place of the others.
    /// </summary>
    private T SelectIcon<T>(ref T icon, string name) where T : PortraitIconBase
    {
        if (icon == null)
        {
            foreach (Transform child in transform)
            {
                T found = child.GetComponent<T>();
                if (found != null)
                {
                    icon = found;
                    break;
                }
            }
        }

        if (icon == null)
        {
            GameObject go = new GameObject(name);
            go.layer = gameObject.layer;
            go.transform.SetParent(transform, false);
            icon = go.AddComponent<T>();
        }

        if (_uiRewardIcon != icon)
        {
            if (_uiRewardIcon != null)
            {
                _uiRewardIcon.OnSelectPortraitEvent -= OnSelectPortrait;
                _uiRewardIcon.gameObject.SetActive(false);
            }
            _uiRewardIcon = icon;
            _uiRewardIcon.OnSelectPortraitEvent -= OnSelectPortrait;
            _uiRewardIcon.OnSelectPortraitEvent += OnSelectPortrait;
        }

        icon.gameObject.SetActive(true);
        if (backgroundImage != null)
            backgroundImage.SetActive(false);
        return icon;
    }

    private void SetCurrent(RewardType rewardType, int dataId, long instanceId, bool hasDetail)
    {
        curType = rewardType;
        curDataId = dataId;
        curInstanceId = instanceId;
        curLevel = 1;
        this.hasDetail = hasDetail;
    }

    private void ApplyFlags(int count, bool isShowCount, bool isEnableTouch, bool isShowGoodsBackground, bool isShowName, bool isShowEffect)
    {
        _uiRewardIcon.UpdateDisplayAtCount(count, isShowCount);
        _uiRewardIcon.UpdateDisplayAtName(isShowName);
        PortraitIconAsItem item = _uiRewardIcon as PortraitIconAsItem;
        if (item != null)
            item.ShowGoodsBackground(isShowGoodsBackground);
        SetTouch(isEnableTouch);

        if (isShowEffect)
            EffectManager.PlayUIEffect(EffectId.RewardIconEffectSmall, gameObject, true, true);
    }

    private void SetTouch(bool isEnableTouch)
    {
        isTouchEnable = isEnableTouch;
        if (_uiRewardIcon != null)
            _uiRewardIcon.BoxColliderOnOFF(isEnableTouch);
    }

    #region Touch
    private void OnClick()
    {
        Select();
    }

    private void OnSelectPortrait(PortraitIconBase portrait)
    {
        Select();
    }

    private void Select()
    {
        if (isTouchEnable == false || curType == RewardType.None)
            return;

        if (OnSelectedEvent != null)
            OnSelectedEvent(curType, curDataId, curInstanceId);

        if (isEnableDetailPopup && hasDetail)
            OpenDetailPopup();
    }

    /// <summary>
    /// The detail popup of the thing shown, in inventorySelectModeType.
    /// </summary>
    private void OpenDetailPopup()
    {
        if (GUIManager.instance == null)
            return;

        switch (curType)
        {
            case RewardType.Item:
                {
                    ItemDetailPopup popup = GUIManager.instance.GetWindow(WindowType.ItemDetailPopup) as ItemDetailPopup;
                    if (popup != null)
                        popup.UpdateDisplay(curDataId);
                }
                break;
            case RewardType.Monster:
                {
                    MonsterDetailPopup popup = GUIManager.instance.GetWindow(WindowType.MonsterDetailPopup) as MonsterDetailPopup;
                    if (popup == null)
                        break;

                    if (Global.IsValidValue(curInstanceId) && InventoryMonsterManager.instance.GetItem(curInstanceId) != null)
                        popup.UpdateDisplayAsInstanceID(inventorySelectModeType, curInstanceId);
                    else
                        popup.UpdateDisplayAsCreatureDataID(inventorySelectModeType, curDataId, curLevel);
                }
                break;
            case RewardType.Equipment:
                {
                    EquipmentInfoPopupGUI popup = GUIManager.instance.GetWindow(WindowType.EquipmenInfoPopup) as EquipmentInfoPopupGUI;
                    EquipTable table = EquipTableManager.GetData(curDataId);
                    if (popup != null && table != null)
                        popup.UpdateDisplay(table, false);
                }
                break;
        }
    }
    #endregion
}
