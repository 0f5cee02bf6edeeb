/*
 * Builds the package shop window by rebuilding a scrolling table of package rows from the package
 * popup table each time it is enabled. It keeps only entries that have event control data, pass
 * the shop's show condition and match the current shop type, and orders them by packageOrder.
 * Clicking a row deselects the other rows and pushes its sale data, product list and background
 * sprite into the shared PackageShopBaseGUI. While enabled, the window hooks the lord info bar's
 * close and home buttons, and it unhooks them on disable. A static preWindowType records the menu
 * that opened the shop so the exit button can return to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewPackageShopGUI : WindowGUI
{
    [SerializeField]
    private UITable uiPackageTable;

    /// <summary>
    /// Rows created by the last OnEnable. Click handlers walk this list to deselect the other rows,
    /// and OnDisable destroys every entry in it.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();
    private GameObject uiPackageLiteItem;
    [SerializeField]
    private PackageShopBaseGUI packageShopBaseGUI;
    [SerializeField]
    private UISprite BGSprite;
    /// <summary>
    /// Static, so it survives this window instance. OnEnable sets it from the lord info menu, and
    /// the exit and home handlers read it and reset it to None.
    /// </summary>
    private static MenuType preWindowType = MenuType.None;

    #region [INSTANCE_ATTRIBUTE]
    [SerializeField]
    protected UISprite _uiSpriteZoomParent;

    protected UISprite uiSpriteZoomParent
    {
        get
        {
            return this._uiSpriteZoomParent;
        }
    }
    #endregion

    protected override void OnEnable()
    {
        // The row prefab is taken from the shared widget prefab window on each enable. Rows are
        // cloned from it with NGUITools.AddChild.
        WidgetGUIPrefabs widgetGui = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        this.uiPackageLiteItem = widgetGui.newPackageListItem.gameObject;

        // Old rows are removed and the scroll view is reset before rebuilding, so reopening the
        // window neither duplicates rows nor keeps an old scroll offset.
        this.itemList.Clear();
        uiPackageTable.gameObject.DestroyChild();
        uiPackageTable.transform.DetachChildren();
        uiPackageTable.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        PackagePopUpTable[] dataPopupTable = PackagePopUpTableManager.instance.GetDatasInPackageShop();
        // Sorts by ascending packageOrder. Array.Sort is not stable, so entries with equal
        // packageOrder can end up in either relative order.
        Array.Sort(dataPopupTable,
            delegate(PackagePopUpTable element1, PackagePopUpTable element2)
            {
                return element1.packageOrder.CompareTo(element2.packageOrder);
            }
        );

        PackageEventControl packageEventControl = null;
        PackagePopUpTable packagePopUpTable = null;
        // Counts only the rows actually added, not the table entries skipped. It drives the row
        // names and the first-row flag.
        int count = 0;
            foreach (PackagePopUpTable element in dataPopupTable )
            {
                // An entry is skipped when it has no event control data, fails the shop condition,
                // or has no popup config.
                packageEventControl = PackageEventControlManager.GetData(element.popupId);
                if ( packageEventControl == null )
                    continue;
                PackageShopManager.PopupShowData popupShowData = PackageShopManager.instance.GetPopupShowDataWithReset( packageEventControl );
                if (PackageShopManager.instance.IsPassedPackageShopCondition( popupShowData, packageEventControl ) == false )
                    continue;

                packagePopUpTable = PackagePopUpTableManager.GetData( element.popupId );
                if ( packagePopUpTable == null )
                    continue;
                // PackageShop entries show only in the package shop and PackageShopNone entries
                // only in the special package shop; every other pairing is skipped.
                if ( ( packagePopUpTable.popupType == (int)PackagePopupType.PackageShop 
                     && ShopSuggestionTableManager.instance.ShopType == ShopType.PackageShop)
                    || ( packagePopUpTable.popupType == (int)PackagePopupType.PackageShopNone
                         && ShopSuggestionTableManager.instance.ShopType == ShopType.SpecialPackageShop ) )
                {
                    GameObject child = NGUITools.AddChild(uiPackageTable.gameObject, uiPackageLiteItem);
                    // D3 pads the count to three digits, for example 7 becomes "element 007". This
                    // lets the alphabetic table sort at the end keep packageOrder order for up to
                    // 1000 rows.
                    child.name = "element " + count.ToString("D3");
                    itemList.Add(child);
                    child.SetActive(true);
                    PackageListItem tempComponent = child.GetComponent<PackageListItem>();

                    string BGImageName = packagePopUpTable.packagegroupColor;

                    // packagePopUpTable is declared outside the loop, so a delegate that captured
                    // it directly would see the last iteration's value. These per-iteration copies
                    // bind each row to its own data.
                    PackageShopManager.PopupShowData tempPopupShowData = popupShowData;
                    PackagePopUpTable tempPopupConfigData = packagePopUpTable;

                    // Expanding or collapsing a row's sub list changes its height, so the table
                    // repositions at once and is flagged to reposition again.
                    tempComponent.subPackageOnOffDelegate = delegate ()
                    {
                        uiPackageTable.Reposition();
                        uiPackageTable.repositionNow = true;
                    };


                    // Selecting a product in this row clears the selection and sub lists of every
                    // other row. It then fills the base GUI with this row's sale and product data
                    // and switches the background to the row's group colour.
                    tempComponent.subPackageClickDelegate = delegate (List<PackageProductData> productDataList)
                    {
                        for (var i = 0; i < itemList.Count; i++)
                        {
                            if (tempComponent.gameObject != itemList[i])
                            {
                                itemList[i].GetComponent<PackageListItem>().SetOffSelected();
                                itemList[i].GetComponent<PackageListItem>().SetOffAllSubListItems();
                            }
                        }

                        packageShopBaseGUI.SetPackageSaleData(PackageShopManager.instance.GeneratePackageSaleData(tempPopupShowData, tempPopupConfigData));
                        packageShopBaseGUI.SetPackageProductDatas(productDataList);

                        BGSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(BGImageName, string.Empty);
                        BGSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(BGImageName, string.Empty);
                    };
                    // count++ is a post-increment, so only the first added row receives true (0 ==
                    // 0) and every later row receives false.
                    tempComponent.SetData(packagePopUpTable, (0 == count++));

                    }
                
            }

        // The alphabetic sort uses the zero-padded row names, which keeps the creation order set
        // by packageOrder.
        uiPackageTable.sorting = UITable.Sorting.Alphabetic;
        uiPackageTable.Reposition();
        uiPackageTable.repositionNow = true;

        uiPackageTable.transform.parent.GetComponent<UIPanel>().Refresh();

        LordInfoGUI lordInfoGui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
        // Only these three menus are remembered. Any other current menu leaves the previous
        // preWindowType in place.
        if (lordInfoGui.currentMenuType == MenuType.None || lordInfoGui.currentMenuType == MenuType.TOGEventDungeonList || lordInfoGui.currentMenuType == MenuType.Shop)
            preWindowType = lordInfoGui.currentMenuType;
        lordInfoGui.OpenWindow();
        lordInfoGui.InitAsMenu(MenuType.PackageShop);
        // These two subscriptions are removed in OnDisable, which keeps re-enabling the window
        // from stacking duplicate handlers.
        lordInfoGui.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed); 
        lordInfoGui.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;

        WindowZoomInit();
    }

    protected override void OnDisable()
    {
        // Rows already destroyed elsewhere are skipped by the null check.
        for (int i = 0; i < this.itemList.Count; i++)
        {
            if (this.itemList[i] != null)
                this.itemList[i].Destroy();
        }
        this.itemList.Clear();
        this.uiPackageTable.gameObject.DestroyChild();
        this.uiPackageTable.transform.DetachChildren();



        // Undoes the subscriptions made in OnEnable, then closes the lord info bar this window
        // opened.
        LordInfoGUI lordInfoGui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
        lordInfoGui.SubOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        lordInfoGui.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
        lordInfoGui.CloseWindow();
    }

    protected override void Start()
    {
    }

    protected override void OnDestroy()
    {
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        // Notifies listeners that the shop has finished opening, after the base window has opened.
        EventGenerator.instance.UpdateShopOpenComplete();
        return result;
    }

    public override bool CloseWindow()
    {
        bool result = base.CloseWindow();
        // Raises the destroy event for the package shop after the base close.
        EventGenerator.instance.UpdateGUI(GUIEventType.Destory, WindowType.PackageShop);
        return result;
    }


    /// <summary>
    /// Returns to the menu that opened the shop. None goes to the main lobby, TOGEventDungeonList
    /// goes to the dungeon list, and any other value, such as Shop, goes to the integrated shop.
    /// Every branch resets preWindowType.
    /// </summary>
    private void OnExitButtonPressed()
    {
        CloseWindow();
        if (preWindowType == MenuType.None)
        {
            preWindowType = MenuType.None;
            GUIManager.instance.OpenWindow(WindowType.MainLobby);
        }
        else if (preWindowType == MenuType.TOGEventDungeonList)
        {
            preWindowType = MenuType.None;
            GUIManager.instance.OpenWindow(WindowType.TOGEventDungeonListMenuGUI);
        }
        else
        {
            preWindowType = MenuType.None;
            GUIManager.instance.OpenWindow(WindowType.IntegratedShop);
        }
    }
    /// <summary>
    /// Always goes to the main lobby, whatever preWindowType holds, and clears it.
    /// </summary>
    private void OnHomeButtonPressed()
    {
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
        preWindowType = MenuType.None;
    }

    #region [INSTANCE_METHOD]
    /// <summary>
    /// Anchors the zoom sprite to the GUI camera object found by its scene path. Nothing happens
    /// when no zoom sprite is assigned.
    /// </summary>
    public void WindowZoomInit()
    {
        if (this.uiSpriteZoomParent != null)
        {
            this.uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
        }
    }
    #endregion
}
