using UnityEngine;

/// <summary>
/// The holder of the widget prefabs the windows copy (GUIManager.GetWindow(WindowType.WidgetGUIPrefabs)):
/// icons, list elements, popups and screens, each a field of its own type. It is never opened.
/// The prefabs are templates, not widgets on screen: when the holder wakes it puts them under an
/// inactive "Prefabs" object, so they never wake themselves (as prefab assets do not), while each
/// keeps its own active state for the copies made from it.
/// The shop rows share one prefab carrying all four row scripts (shopListItem); the shop lists
/// turn on the one they use before they copy it.
/// </summary>
public class WidgetGUIPrefabs : WindowGUI
{
    #region Icons
    public RewardIcon rewardIconPrefab;
    public PortraitIconAsItem itemIconPrefab;
    public PortraitIconAsEquip equipIconPrefab;
    public PortraitIconAsRune RuneIconPrefab;
    public PortraitIconAsMonster monsterIconPrefab;
    public PortraitIconAsConstume constumeIconPrefab;
    public PortraitIconAsPlayerInven playerIconPrefab;
    public PortraitIconAsPlayerInven playerInvenIconPrefab;
    #endregion

    #region List elements
    public CreaturePairElement CreaturePairElementPrefab;
    public DungeonElement dungeonElementPrefab;
    public DungeonEventTowerElement dungeonEventTowerElementPrefab;
    public WorldDungeonListItem worldDungeonListItemPrefab;
    public EquipmentDictionaryElement equipmentDictionaryElement;
    public PVPGradeRewardListItem pvpGradeRewardListItem;
    public ShopListItem shopListItem;
    public NormalShopListItem normalShopListItem;
    public IntegratedShopNormalItem integratedShopNormalItem;
    public IntegratedShopBannerItem IntegratedShopBannerItem00;
    public IntegratedShopBannerItem IntegratedShopBannerItem01;
    public GachaShopBannerItem gachaShopBannerItem00;
    public PackageListItem newPackageListItem;
    #endregion

    #region Popups and screens
    public EquipmentDetailPopup equipmentDetailPopupInEquipMenu;
    public EquipmentDetailWithSetPopup equipmentDetailSetPopupInEquipMenu;
    public EquipmentDetailWithPlatinumPopup equipmentDetailPlatinumPopupInEquipMenu;
    public RuneDetailPopup RuneDetailPopupInEquipMenu;
    public LoadingGUI loadingGUI;
    public TurnMessageGUI turnMessagePrefab;
    public GameObject scenarioFadeScreen;
    public GameObject scenarioHoleScreen;
    #endregion

    /// <summary>
    /// The inactive parent of the prefabs.
    /// </summary>
    private GameObject prefabRoot;

    protected override void Awake()
    {
        base.Awake();
        MovePrefabsUnderRoot();
        BuildShopRowPrefab();
    }

    /// <summary>
    /// Puts every child (the prefabs) under the inactive prefab root. Done as the holder wakes,
    /// before its children would: they are inactive in the hierarchy from then on.
    /// </summary>
    private void MovePrefabsUnderRoot()
    {
        if (prefabRoot != null)
            return;

        prefabRoot = new GameObject("Prefabs");
        prefabRoot.SetActive(false);
        prefabRoot.transform.SetParent(transform, false);

        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            if (child != prefabRoot.transform)
                child.SetParent(prefabRoot.transform, false);
        }
    }

    /// <summary>
    /// The shared shop row carries the gold shop's, the equipment shop's, the coin shop's and the
    /// recommended shop's row scripts on one object, all of them on.
    /// </summary>
    private void BuildShopRowPrefab()
    {
        if (shopListItem == null)
            return;

        GameObject row = shopListItem.gameObject;
        if (row.GetComponent<ShopEquipListItem>() == null)
            row.AddComponent<ShopEquipListItem>();
        if (row.GetComponent<ShopCoinListItem>() == null)
            row.AddComponent<ShopCoinListItem>();
        if (row.GetComponent<ShopRecommendListItem>() == null)
        {
            // The recommended row draws in the plain row's widgets, as the one prefab wires both.
            ShopListItem plain = shopListItem;
            ShopRecommendListItem recommend = row.AddComponent<ShopRecommendListItem>();
            foreach (System.Reflection.FieldInfo field in typeof(ShopListItem).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                Component made = field.GetValue(recommend) as Component;
                GameObject madeObject = made != null ? made.gameObject : field.GetValue(recommend) as GameObject;
                field.SetValue(recommend, field.GetValue(plain));
                if (madeObject != null && madeObject.transform.parent == row.transform)
                    DestroyImmediate(madeObject);
            }
        }
    }

    /// <summary>
    /// The holder is never shown, so the back key never closes it.
    /// </summary>
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }
}
