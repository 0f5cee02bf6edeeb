/*
 * Top menu window that pairs LordInfoGUI with the shop, costume and soul gear screens. The open
 * methods open this window and LordInfoGUI, raise LordInfoGUI's panel to this window's depth and
 * save the old depth. OnDisable restores that depth, closes LordInfoGUI and drops its handlers.
 * _previousOpenWindowType records where to return; OnClickClose steps back one screen at a time
 * before BackBeforeWindow reopens it.
 */
using UnityEngine;

public class ShopTopInfoGUI : WindowGUI
{
    /// <summary>
    /// Marks a costume screen opened from the shop, so closing it reopens NormalShop. Other opens
    /// and that reopen clear it.
    /// </summary>
    private bool isThroughShopToCostume = false;
    /// <summary>
    /// None means there is no earlier window to return to; BackBeforeWindow resets it after
    /// navigating.
    /// </summary>
    protected WindowType _previousOpenWindowType = WindowType.None;
    public WindowType previousOpenWindowType
    {
        get { return _previousOpenWindowType; }
        set { _previousOpenWindowType = value; }
    }

    /// <summary>
    /// LordInfoGUI's depth before it was raised; -1 until an open method saves one.
    /// </summary>
    protected int savePanelDepth = -1;

    protected override void Start()
    {
    }


    protected override void OnEnable()
    {
    }

    /// <summary>
    /// Does nothing when GUIManager is gone or isActiveOffDirect is set.
    /// </summary>
    protected override void OnDisable()
    {
        if (GUIManager.instance == null)
            return;
        if (GUIManager.instance.isActiveOffDirect == true)
            return;

        LordInfoGUI window = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (window == null) return;
        window.CloseWindow();
        window.SubOnCloseButtonInLordInfoEvent(OnClickClose);
        window.OnHomeButtonInLordInfoEvent -= OnClickHome;

        UIPanel panel = window.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = savePanelDepth;
        }
    }

    protected override void OnDestroy()
    {
    }

    /// <summary>
    /// When already open, closes whichever of costume and soul gear was not requested, or both for
    /// other menus.
    /// </summary>
    public void OpenWindowInHeroInfo(MenuType window)
    {
        if (isOpened)
        {
            isThroughShopToCostume = false;
            if (window == MenuType.CosutemGUI)
            {
                GUIManager.instance.CloseWindow(WindowType.SoulGearGUI);
            }
            else if (window == MenuType.SoulGear || window == MenuType.SoulGearMark)
            {
                GUIManager.instance.CloseWindow(WindowType.CostumeGUI);
            }
            else
            {
                GUIManager.instance.CloseWindow(WindowType.CostumeGUI);
                GUIManager.instance.CloseWindow(WindowType.SoulGearGUI);
            }
        }

        OpenWindow();
        _previousOpenWindowType = WindowType.HeroInfo;
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(window);
        lordInfoGUI.currentMenuType = MenuType.HeroMenu;

        UIPanel panel = lordInfoGUI.GetComponent<UIPanel>();
        if (panel != null)
        {
            // The depth is saved only when it differs. With LordInfo at 10 and a base of 20, it
            // saves 10 and sets 20; a second call sees 20 and keeps 10.
            int baseDepth = this.GetComponent<UIPanel>().depth;
            if (panel.depth != baseDepth)
                savePanelDepth = panel.depth;
            panel.depth = baseDepth;
        }

    }

    /// <summary>
    /// Reopening costume closes IntegratedShop and sets the shop-to-costume flag; any other menu
    /// closes costume and soul gear.
    /// </summary>
    public void OpenWindowInShop(MenuType window)
    {
        if (isOpened)
        {
            if (window == MenuType.CosutemGUI)
            {
                isThroughShopToCostume = true;
                GUIManager.instance.CloseWindow(WindowType.IntegratedShop);
            }
            else
            {
                isThroughShopToCostume = false;
                GUIManager.instance.CloseWindow(WindowType.CostumeGUI);
                GUIManager.instance.CloseWindow(WindowType.SoulGearGUI);
            }
        }

        OpenWindow();
        
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;

        // Captured before LordInfoGUI is reinitialised with the new menu.
        MenuType beforMenu = lordInfoGUI.currentMenuType;

        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(window);
        // Removing the handlers before adding them keeps one subscription each across repeated
        // calls.
        lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnClickClose);
        lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnClickHome;
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnClickClose);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnClickHome;
        // Coming from NormalShop skips both steps; on this path the depth is saved
        // unconditionally.
        if (beforMenu != MenuType.NormalShop )
        {
            ProcessBeforeMenu(beforMenu);

            lordInfoGUI.OpenWindow();
            UIPanel panel = lordInfoGUI.GetComponent<UIPanel>();
            if (panel != null)
            {
                savePanelDepth = panel.depth;
                int baseDepth = this.GetComponent<UIPanel>().depth;
                panel.depth = baseDepth;
            }
        }
    }

    /// <summary>
    /// Records and closes the window behind an earlier menu, except NormalShop, costume, soul gear
    /// mark and soul gear. It is virtual so subclasses can change this.
    /// </summary>
    protected virtual void ProcessBeforeMenu( MenuType beforMenu )
    {
        if (beforMenu != MenuType.NormalShop && beforMenu != MenuType.CosutemGUI && beforMenu != MenuType.SoulGearMark && beforMenu != MenuType.SoulGear)
        {
            _previousOpenWindowType = GameRule.GetWindowTypeAsMenuType(beforMenu);
            GUIManager.instance.CloseWindow(_previousOpenWindowType);
        }
    }

    /// <summary>
    /// Closes costume or soul gear together with HeroInfo if either is open, otherwise the shop
    /// windows. It then closes this window and returns to MainLobby.
    /// </summary>
    public virtual void OnClickHome()
    {
        if (GUIManager.instance.IsOpen(WindowType.CostumeGUI))
        {
            GUIManager.instance.CloseWindow(WindowType.CostumeGUI);
            GUIManager.instance.CloseWindow(WindowType.HeroInfo);
        }
        else if (GUIManager.instance.IsOpen(WindowType.SoulGearGUI))
        {
            GUIManager.instance.CloseWindow(WindowType.SoulGearGUI);
            GUIManager.instance.CloseWindow(WindowType.HeroInfo);
        }
        else
        {
            GUIManager.instance.CloseWindow(WindowType.ShopTopMenu);
            GUIManager.instance.CloseWindow(WindowType.NormalShop);
        }
        CloseWindow();

        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    /// <summary>
    /// Each press undoes one level, closing an open costume or soul gear screen first.
    /// </summary>
    public virtual void OnClickClose()
    {
        if (GUIManager.instance.IsOpen(WindowType.CostumeGUI))
        {
            GUIManager.instance.CloseWindow(WindowType.CostumeGUI);
        }
        else if (GUIManager.instance.IsOpen(WindowType.SoulGearGUI))
        {
            GUIManager.instance.CloseWindow(WindowType.SoulGearGUI);
        }
        else
        {
            // A saved previous table ID is restored and cleared, and NormalShop reopens while this
            // window stays open.
            if (Global.IsValidValue(ShopManager.instance.preShopListTableID))
            {
                ShopManager.instance.ShopListTableID = ShopManager.instance.preShopListTableID;
                ShopManager.instance.preShopListTableID = -1;
                GUIManager.instance.OpenWindow(WindowType.NormalShop);
                return;
            }
            else
            {
                GUIManager.instance.CloseWindow(WindowType.ShopTopMenu);
                GUIManager.instance.CloseWindow(WindowType.NormalShop);
            }
        }

        // Only after the shop windows close does it navigate back; with no recorded window it
        // stops here.
        if (_previousOpenWindowType == WindowType.None)
            return;

        if (isThroughShopToCostume == true)
        {
            NormalShopGUI window = GUIManager.instance.GetWindow(WindowType.NormalShop) as NormalShopGUI;
            GUIManager.instance.OpenWindow(WindowType.NormalShop);
            isThroughShopToCostume = false;
        }
        else
        {
            CloseWindow();
            BackBeforeWindow();
        }

    }

    /// <summary>
    /// Returns to the recorded window. HeroInfo, equipment, package shop and attack team get
    /// special set-up; for package shop, a monster pick-up popup row selects SpecialPackageShop.
    /// </summary>
    protected void BackBeforeWindow()
    {
        if (_previousOpenWindowType == WindowType.HeroInfo)
        {
            HeroInfoMenuGUISeason2 heroInfoMenuGUI = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
            heroInfoMenuGUI.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory);
            heroInfoMenuGUI.OpenWindow();
            heroInfoMenuGUI.OpenMenu(HeroMenuType.None);
        }
        else if (_previousOpenWindowType == WindowType.EquipmentMenu)
        {
            EquipmentMenuGUI equipGUI = GUIManager.instance.GetWindow(WindowType.EquipmentMenu) as EquipmentMenuGUI;
            equipGUI.UpdateDisplay(equipGUI.backMenuType);
        }
        else if (_previousOpenWindowType == WindowType.EventCoinShop)
        {
            GUIManager.instance.OpenWindow(WindowType.EventCoinShop);
        }
        else if (_previousOpenWindowType == WindowType.IntegratedShop)
        {
            GUIManager.instance.OpenWindow(WindowType.IntegratedShop);
        }
        else if (_previousOpenWindowType == WindowType.PackageShop)
        {
            PackagePopUpTable data = PackagePopUpTableManager.GetData(PackagePopUpTableManager.instance.PackagePopUpTableID);
            if (data != null && data.popupType == (byte)OpenPopupGroupStep.MONSTER_PICK_UP)
            {
                ShopSuggestionTableManager.instance.ShopType = ShopType.SpecialPackageShop;
            }
            else
            {
                ShopSuggestionTableManager.instance.ShopType = ShopType.PackageShop;
            }
            GUIManager.instance.OpenWindow(WindowType.PackageShop);
        }
        else if (_previousOpenWindowType == WindowType.InventoryAttackTeam)
        {
            EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.ShopToAttackTeam);
        }
        else
        {
            GUIManager.instance.OpenWindow(_previousOpenWindowType);
        }

        // Cleared so a later close does not navigate back again.
        _previousOpenWindowType = WindowType.None;
    }
}
