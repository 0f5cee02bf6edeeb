/*
 * Drives the equipment and rune menu: grade tabs 1 to 5 show equipment, grade 6 and above switches
 * everything to rune mode, with a hero set list on the left and an inventory on the right.
 * Selecting items routes through the inventory and set-list handlers into left and right detail
 * popups. From there, set or change requests go through StartEquipSet or StartRuneSet to the
 * network, and the resulting inventory events come back through OnEquipInventory and
 * OnRuneInventory to refresh the screen. Shared state is the current menu mode, the shown grade
 * and the selected item and creature ids; -1 means no selection. CreateEquipPopups must have run
 * before most popup helpers, since they use the eight detail popups without null checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its Open, Close and Prepare overrides finish by calling the WindowGUI base versions, and
/// windowType reports WindowType.EquipmentMenu to the GUI manager.
/// </summary>
public class EquipmentMenuGUI : WindowGUI
{
    #region Fields

    [SerializeField]
    private SpriteOnOff[] tabButton; //1~6 grade

    //For set
    [SerializeField]
    private EquipmentSetListGUI uiEquipSetList;

    //For EquipMenu
    //Right popups
    private EquipmentDetailPopup uiRightDetailPopup;
    private RuneDetailPopup uiRightRuneDetailPopup;
    private EquipmentDetailWithSetPopup uiRightDetailWithSetPopup;
    private EquipmentDetailWithPlatinumPopup uiRightDetailWithPlatinumPopup;
    //Left popups
    private EquipmentDetailPopup uiLeftDetailPopup;
    private RuneDetailPopup uiLeftRuneDetailPopup;
    private EquipmentDetailWithSetPopup uiLeftDetailWithSetPopup;
    private EquipmentDetailWithPlatinumPopup uiLeftDetailWithPlatinumPopup;

    //Funcs
    private EquipmentGradeUpPopup _uiGradeUPPopup;
    private RuneGradeUpPopup _uiRuneGradeUPPopup;
    private EquipmentSmeltPopup _uiSmeltPopup;
    private EquipmentOptionChangeGUI _uiOptionChangePopup;
    private EquipmentDisAssemblyGUI _uiDisAssemblyPopup;
    private RuneDisAssemblyGUI _uiRuneDisAssemblyPopup;

    [SerializeField]
    public InventoryEquipGUI rightInventory;
    [SerializeField]
    public InventoryRuneGUI rightRuneInventory;
    [SerializeField]
    private SmeltMaterialDisplayGUI uiSmeltMaterial;
    [SerializeField]
    private UIButton uiTipButton;

    [SerializeField]
    private UIButton uiDisAssembleButton;

    /// <summary>
    /// Current menu mode. Set is the resting mode that most close paths return to; the function
    /// modes (GradeUP, Smelt, OptionChange, DisAssembly, Transcend) decide how the inventory is
    /// filtered and what selecting an item does.
    /// </summary>
    private EquipmentMenuType currentEquipMenuType = EquipmentMenuType.None;

    //Select grade and category
    private EquipCategory selectCategory = EquipCategory.None;
    /// <summary>
    /// Grade of the active tab. Values 1 to 5 show equipment, and 6 or more makes IsRuneMode true
    /// and hides the smelt material display.
    /// </summary>
    private int _currentShowGrade = 1;

    /// <summary>
    /// Instance id of the item picked in the inventory or used as a compose base, or -1 for none.
    /// Message-box callbacks read it later to retry or confirm an equip.
    /// </summary>
    private long selectEquipInstanceID = -1;
    /// <summary>
    /// Creature instance id of the hero chosen in the set list, or -1. StartEquipSet, StartRuneSet
    /// and the transfer handlers read it.
    /// </summary>
    private long selectInvenCreatureID = -1;

    /// <summary>
    /// Becomes true only after the player accepts the set-precondition warning, so the retried
    /// StartEquipSet skips that check. Opening a right detail popup or handling a left-slot event
    /// resets it, which makes every new item face the check again.
    /// </summary>
    private bool isConfirmSetEquipPrecondition = false;

    [HideInInspector]
    public EquipmentMenuTransferType backMenuType = EquipmentMenuTransferType.None;
    [SerializeField]
    protected UISprite _uiSpriteZoomParent;

    //튜토리얼 관련 equipment extract
    private bool IsExeExtractTutorial = false;

    /// <summary>
    /// Buckets of instance ids built by BlockSelect or BlockRuneSelect, read in bucket order so
    /// items are picked grade by grade.
    /// </summary>
    private List<long>[] equipmentInstanceId;

    #endregion
    #region Properties
    /// <summary>
    /// The first read creates the window through an EventGenerator Create request, fetches it from
    /// GUIManager and subscribes its events once. Later reads return the same instance. Any read,
    /// even a null test, creates the window if it does not exist yet.
    /// </summary>
    private EquipmentGradeUpPopup uiGradeUPPopup
    {
        get
        {
            if (_uiGradeUPPopup == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EquipmentGradeUp);
                _uiGradeUPPopup = GUIManager.instance.GetWindow(WindowType.EquipmentGradeUp) as EquipmentGradeUpPopup;
                _uiGradeUPPopup.OnGradeUPEquipmentEvent += new EquipmentGradeUpPopup.OnGradeUPEquipmentHandler(OnEquipmentComposeStart);
                _uiGradeUPPopup.OnForceBackEvent += new EquipmentGradeUpPopup.OnForceBackHandler(OnCloseButtonPressed);
                _uiGradeUPPopup.OnCompleteComposeEffectEvent += OnCompleteEquipComose;
                _uiGradeUPPopup.OnBaseEquipmentSelectEvent += OnLeftDetailPopupOnlyInfo;
            }
            return _uiGradeUPPopup;
        }
    }

    /// <summary>
    /// Same lazy creation for the rune grade-up window. Its compose-start and compose-complete
    /// events reuse the same close and refresh handlers as the equipment windows.
    /// </summary>
    private RuneGradeUpPopup uiRuneGradeUPPopup
    {
        get
        {
            if (_uiRuneGradeUPPopup == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.RuneGradeUp);
                _uiRuneGradeUPPopup = GUIManager.instance.GetWindow(WindowType.RuneGradeUp) as RuneGradeUpPopup;
                _uiRuneGradeUPPopup.OnGradeUPRuneEvent += OnRuneComposeStart;
                _uiRuneGradeUPPopup.OnForceBackEvent += OnCloseButtonPressed;
                _uiRuneGradeUPPopup.OnCompleteComposeEffectEvent += OnCompleteEquipComose;
            }
            return _uiRuneGradeUPPopup;
        }
    }

    /// <summary>
    /// Lazily created smelt window. Its base-select event toggles the left info popup through
    /// OnLeftDetailPopupOnlyInfo.
    /// </summary>
    private EquipmentSmeltPopup uiSmeltPopup
    {
        get
        {
            if (_uiSmeltPopup == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EquipmentSmelt);
                _uiSmeltPopup = GUIManager.instance.GetWindow(WindowType.EquipmentSmelt) as EquipmentSmeltPopup;
                _uiSmeltPopup.OnSmeltEquipmentEvent += new EquipmentSmeltPopup.OnSmeltEquipmentHandler(OnEquipmentComposeStart);
                _uiSmeltPopup.OnForceBackEvent += new EquipmentSmeltPopup.OnForceBackHandler(OnCloseButtonPressed);
                _uiSmeltPopup.OnCompleteComposeEffectEvent += OnCompleteEquipComose;
                _uiSmeltPopup.OnBaseEquipmentSelectEvent += OnLeftDetailPopupOnlyInfo;
            }
            return _uiSmeltPopup;
        }
    }

    /// <summary>
    /// Lazily created option-change window. It has no force-back or compose-complete subscription,
    /// only compose start and base select.
    /// </summary>
    private EquipmentOptionChangeGUI uiOptionChangePopup
    {
        get
        {
            if (_uiOptionChangePopup == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EquipmentOptionChange);
                _uiOptionChangePopup = GUIManager.instance.GetWindow(WindowType.EquipmentOptionChange) as EquipmentOptionChangeGUI;
                _uiOptionChangePopup.OnOptionChangeEquipmentEvent += OnEquipmentComposeStart;
                _uiOptionChangePopup.OnBaseEquipmentSelectEvent += OnLeftDetailPopupOnlyInfo;
            }
            return _uiOptionChangePopup;
        }
    }

    /// <summary>
    /// Lazily created equipment disassembly window. Its close event restores the hidden buttons,
    /// and its cancel event clears the inventory selection.
    /// </summary>
    private EquipmentDisAssemblyGUI uiDisAssemblyPopup
    {
        get
        {
            if (_uiDisAssemblyPopup == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EquipmentDisAssembly);
                _uiDisAssemblyPopup = GUIManager.instance.GetWindow(WindowType.EquipmentDisAssembly) as EquipmentDisAssemblyGUI;
                _uiDisAssemblyPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseDisAssembly);
                _uiDisAssemblyPopup.OnDisAssemblySelectCanceltEvent += OnDisAssemblySelectCancel;
            }
            return _uiDisAssemblyPopup;
        }
    }

    /// <summary>
    /// Lazily created rune disassembly window, wired the same way to the rune-specific close and
    /// cancel handlers.
    /// </summary>
    private RuneDisAssemblyGUI uiRuneDisAssemblyPopup
    {
        get
        {
            if (_uiRuneDisAssemblyPopup == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.RuneDisAssembly);
                _uiRuneDisAssemblyPopup = GUIManager.instance.GetWindow(WindowType.RuneDisAssembly) as RuneDisAssemblyGUI;
                _uiRuneDisAssemblyPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseRuneDisAssembly);
                _uiRuneDisAssemblyPopup.OnDisAssemblySelectCanceltEvent += OnRuneDisAssemblySelectCancel;
            }
            return _uiRuneDisAssemblyPopup;
        }
    }

    protected UISprite uiSpriteZoomParent
    {
        get
        {
            return _uiSpriteZoomParent;
        }
    }

    /// <summary>
    /// Identifies this window to GUIManager.
    /// </summary>
    protected override WindowType windowType { get { return WindowType.EquipmentMenu; } }

    public int currentShowGrade
    {
        get { return _currentShowGrade; }
        private set { _currentShowGrade = value; }
    }

    [HideInInspector]
    public bool isFunc
    {
        get
        {
            if (currentEquipMenuType == EquipmentMenuType.Set || currentEquipMenuType == EquipmentMenuType.None)
            {
                return false;
            }
            return true;
        }
    }

    #endregion

    #region Unity event functions
    /// <summary>
    /// One-time wiring that lives as long as the object; OnDestroy undoes it. The set list starts
    /// hidden and the smelt material display shown, and the tip button is hidden until a
    /// disassembly window toggles it.
    /// </summary>
    protected override void Awake()
    {
        backMenuType = EquipmentMenuTransferType.None;
        uiEquipSetList.gameObject.SetActive(false);
        uiSmeltMaterial.gameObject.SetActive(true);
        uiDisAssembleButton.titleText = StringTableManager.GetString(MenuType.EquipmentDisAssemble);
        EventGenerator.instance.OnEquipmentMenuMenuEvent += OnEquipmentMenuTrasnfer;
        UIEventListener.Get(uiTipButton.gameObject).onClick += OnTipButtonPressed;
        UIEventListener.Get(uiDisAssembleButton.gameObject).onClick += OnDisassembleButtonPressed;
        uiEquipSetList.OnBaseEquipmentSelectEvent += OnLeftDetailPopup;
        uiEquipSetList.OnEquipmentSetEvent += OnSetMenuSetEquip;
        uiEquipSetList.OnSelectHeroEvent += OnSelectHero;
        uiEquipSetList.OnBaseRuneSelectEvent += OnLeftRuneDetailPopup;
        uiEquipSetList.OnRuneSetEvent += OnSetMenuSetRune;
        rightInventory.OnSelectItemEvent += OnSelectItemInRightInventory;
        rightInventory.OnOpenEquipSortPopupEvent += CloseDetailPopup;

        rightRuneInventory.OnSelectItemEvent += OnSelectItemInRightRuneInventory;
        rightRuneInventory.OnOpenRuneSortPopupEvent += CloseDetailPopup;
        uiTipButton.gameObject.SetActive(false);
        UIEventListener.Get(rightRuneInventory.uiSellButton.gameObject).onClick += OnSellRuneButtonPressed;
    }

    /// <summary>
    /// Inventory events are subscribed only while the object is active, so updates that arrive
    /// while the menu is hidden are ignored. Tab clicks are added here and removed in OnDisable, so
    /// repeated enables do not stack handlers. The back-button handler is pushed to InputController
    /// for the phone back key.
    /// </summary>
    protected override void OnEnable()
    {
        uiDisAssembleButton.gameObject.SetActive(true);
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
        EventGenerator.instance.OnRuneInventory += OnRuneInventory;
        EventGenerator.instance.OnMultipleRuneInventory += OnMultipleRuneInventory;
        EventGenerator.instance.OnMultipleEquipInventory += OnMultipleEquipInventory;

        for (int i = 0; i < tabButton.Length; ++i)
        {
            UIEventListener.Get(tabButton[i].gameObject).onClick += OnClickTab;
        }

        if (InputController.instance != null)
        {
            InputController.instance.PushPopup(OnCloseButtonPressedOnPhone, false);
        }

        WindowZoomInit();
    }

    /// <summary>
    /// Each step is null-guarded because during scene teardown the singleton or the tab objects may
    /// already be destroyed.
    /// </summary>
    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
            EventGenerator.instance.OnRuneInventory -= OnRuneInventory;
            EventGenerator.instance.OnMultipleRuneInventory -= OnMultipleRuneInventory;
            EventGenerator.instance.OnMultipleEquipInventory -= OnMultipleEquipInventory;
        }

        //200211 에러 방지
        for (int i = 0; i < tabButton.Length; ++i)
        {
            // Skips destroyed tab entries so unsubscribing never touches a missing object.
            if (tabButton[i] != null)
            {
                UIEventListener.Get(tabButton[i].gameObject).onClick -= OnClickTab;
            }
        }

        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnCloseButtonPressedOnPhone);
        }
    }

    protected override void Start()
    {
    }

    /// <summary>
    /// Removes the four handlers that CreateEquipPopups adds to a rune detail popup, then closes
    /// and destroys it. It is used for both the right and left rune popups; removing a handler that
    /// was never added is a no-op in C#.
    /// </summary>
    public void DestroyDetailPopups(RuneDetailPopup popup)
    {
        if (popup != null)
        {
            popup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
            popup.OnGradeUPButtonEvent -= OpenRuneGradeUPPopup;
            popup.OnRuneSetUnSetEvent -= OnSetRuneFromRightDetailPopup;
            popup.OnRuneChangeEvent -= OnChangeRuneFromRightDetailPopup;
            popup.CloseWindow();
            UtilFunc.Destroy(popup.gameObject);
        }
    }

    /// <summary>
    /// Unsubscribes everything Awake, CreateEquipPopups and the lazy properties added, and destroys
    /// the eight detail popups, because they were instantiated under this window by this class.
    /// </summary>
    protected override void OnDestroy()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipmentMenuMenuEvent -= OnEquipmentMenuTrasnfer;
        }

        if (uiTipButton != null)
        {
            UIEventListener.Get(uiTipButton.gameObject).onClick -= OnTipButtonPressed;
        }
        if (uiDisAssembleButton != null)
        {
            UIEventListener.Get(uiDisAssembleButton.gameObject).onClick -= OnDisassembleButtonPressed;
        }
        // rightRuneInventory is dereferenced here before its own null check further down, so it
        // has to still exist at destroy time.
        if (rightRuneInventory.uiSellButton != null)
        {
            UIEventListener.Get(rightRuneInventory.uiSellButton.gameObject).onClick -= OnSellRuneButtonPressed;
        }
        if (uiRightDetailPopup != null)
        {
            uiRightDetailPopup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
            uiRightDetailPopup.OnGradeUPButtonEvent -= OpenGradeUPPopup;
            uiRightDetailPopup.OnSmeltButtonEvent -= OpenSmeltPopup;
            uiRightDetailPopup.OnEquipSetUnSetEvent -= OnSetEquipFromRightDetailPopup;
            uiRightDetailPopup.OnEquipChangeEvent -= OnChangeEquipFromRightDetailPopup;
            uiRightDetailPopup.OnOptionButtonEvent -= OnOpenOptionChange;
            uiRightDetailPopup.CloseWindow();
            UtilFunc.Destroy(uiRightDetailPopup.gameObject);
        }
        DestroyDetailPopups(uiRightRuneDetailPopup);
        if (uiRightDetailWithSetPopup != null)
        {
            uiRightDetailWithSetPopup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
            uiRightDetailWithSetPopup.OnGradeUPButtonEvent -= OpenGradeUPPopup;
            uiRightDetailWithSetPopup.OnSmeltButtonEvent -= OpenSmeltPopup;
            uiRightDetailWithSetPopup.OnEquipSetUnSetEvent -= OnSetEquipFromRightDetailPopup;
            uiRightDetailWithSetPopup.OnEquipChangeEvent -= OnChangeEquipFromRightDetailPopup;
            uiRightDetailWithSetPopup.OnOptionButtonEvent -= OnOpenOptionChange;
            uiRightDetailWithSetPopup.CloseWindow();
            UtilFunc.Destroy(uiRightDetailWithSetPopup.gameObject);
        }
        if (uiRightDetailWithPlatinumPopup != null)
        {
            uiRightDetailWithPlatinumPopup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
            uiRightDetailWithPlatinumPopup.OnGradeUPButtonEvent -= OpenGradeUPPopup;
            uiRightDetailWithPlatinumPopup.OnSmeltButtonEvent -= OpenSmeltPopup;
            uiRightDetailWithPlatinumPopup.OnEquipSetUnSetEvent -= OnSetEquipFromRightDetailPopup;
            uiRightDetailWithPlatinumPopup.OnEquipChangeEvent -= OnChangeEquipFromRightDetailPopup;
            uiRightDetailWithPlatinumPopup.OnOptionButtonEvent -= OnOpenOptionChange;
            uiRightDetailWithPlatinumPopup.CloseWindow();
            UtilFunc.Destroy(uiRightDetailWithPlatinumPopup.gameObject);
        }
        if (uiLeftDetailPopup != null)
        {
            uiLeftDetailPopup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
            uiLeftDetailPopup.OnGradeUPButtonEvent -= OpenGradeUPPopup;
            uiLeftDetailPopup.OnSmeltButtonEvent -= OpenSmeltPopup;
            uiLeftDetailPopup.OnOptionButtonEvent -= OnOpenOptionChange;
            uiLeftDetailPopup.CloseWindow();
            UtilFunc.Destroy(uiLeftDetailPopup.gameObject);
        }
        DestroyDetailPopups(uiLeftRuneDetailPopup);
        if (uiLeftDetailWithSetPopup != null)
        {
            uiLeftDetailWithSetPopup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
            uiLeftDetailWithSetPopup.OnGradeUPButtonEvent -= OpenGradeUPPopup;
            uiLeftDetailWithSetPopup.OnSmeltButtonEvent -= OpenSmeltPopup;
            uiLeftDetailWithSetPopup.OnOptionButtonEvent -= OnOpenOptionChange;
            uiLeftDetailWithSetPopup.CloseWindow();
            UtilFunc.Destroy(uiLeftDetailWithSetPopup.gameObject);
        }
        if (uiLeftDetailWithPlatinumPopup != null)
        {
            uiLeftDetailWithPlatinumPopup.OnCloseEvent -= new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
            uiLeftDetailWithPlatinumPopup.OnGradeUPButtonEvent -= OpenGradeUPPopup;
            uiLeftDetailWithPlatinumPopup.OnSmeltButtonEvent -= OpenSmeltPopup;
            uiLeftDetailWithPlatinumPopup.OnOptionButtonEvent -= OnOpenOptionChange;
            uiLeftDetailWithPlatinumPopup.CloseWindow();
            UtilFunc.Destroy(uiLeftDetailWithPlatinumPopup.gameObject);
        }

        // The test uses the backing field, and the property is read only inside, so the getter
        // returns the existing window instead of creating a new one.
        if (_uiGradeUPPopup != null)
        {
            uiGradeUPPopup.OnGradeUPEquipmentEvent -= new EquipmentGradeUpPopup.OnGradeUPEquipmentHandler(OnEquipmentComposeStart);
            uiGradeUPPopup.OnForceBackEvent -= new EquipmentGradeUpPopup.OnForceBackHandler(OnCloseButtonPressed);
            uiGradeUPPopup.OnCompleteComposeEffectEvent -= OnCompleteEquipComose;
            uiGradeUPPopup.OnBaseEquipmentSelectEvent -= OnLeftDetailPopupOnlyInfo;
        }
        if (_uiRuneGradeUPPopup != null)
        {
            uiRuneGradeUPPopup.OnGradeUPRuneEvent -= new RuneGradeUpPopup.OnGradeUPRuneHandler(OnRuneComposeStart);
            uiRuneGradeUPPopup.OnForceBackEvent -= new RuneGradeUpPopup.OnForceBackHandler(OnCloseButtonPressed);
            uiRuneGradeUPPopup.OnCompleteComposeEffectEvent -= OnCompleteEquipComose;
        }
        if (_uiSmeltPopup != null)
        {
            uiSmeltPopup.OnSmeltEquipmentEvent -= new EquipmentSmeltPopup.OnSmeltEquipmentHandler(OnEquipmentComposeStart);
            uiSmeltPopup.OnForceBackEvent -= new EquipmentSmeltPopup.OnForceBackHandler(OnCloseButtonPressed);
            uiSmeltPopup.OnCompleteComposeEffectEvent -= OnCompleteEquipComose;
            uiSmeltPopup.OnBaseEquipmentSelectEvent -= OnLeftDetailPopupOnlyInfo;
        }
        if (_uiOptionChangePopup != null)
        {
            uiOptionChangePopup.OnOptionChangeEquipmentEvent -= OnEquipmentComposeStart;
            uiOptionChangePopup.OnBaseEquipmentSelectEvent -= OnLeftDetailPopupOnlyInfo;
        }
        if (uiEquipSetList != null)
        {
            uiEquipSetList.OnBaseEquipmentSelectEvent -= OnLeftDetailPopup;
            uiEquipSetList.OnEquipmentSetEvent -= OnSetMenuSetEquip;
            uiEquipSetList.OnSelectHeroEvent -= OnSelectHero;
        }
        if (_uiDisAssemblyPopup != null)
        {
            uiDisAssemblyPopup.OnCloseEvent -= OnCloseDisAssembly;
            uiDisAssemblyPopup.OnDisAssemblySelectCanceltEvent -= OnDisAssemblySelectCancel;
        }
        if (rightInventory != null)
        {
            rightInventory.OnSelectItemEvent -= OnSelectItemInRightInventory;
            rightInventory.OnOpenEquipSortPopupEvent -= CloseDetailPopup;
        }
        if (_uiRuneDisAssemblyPopup != null)
        {
            uiRuneDisAssemblyPopup.OnCloseEvent -= OnCloseRuneDisAssembly;
            uiRuneDisAssemblyPopup.OnDisAssemblySelectCanceltEvent -= OnRuneDisAssemblySelectCancel;
        }
        if (rightRuneInventory != null)
        {
            rightRuneInventory.OnSelectItemEvent -= OnSelectItemInRightRuneInventory;
            rightRuneInventory.OnOpenRuneSortPopupEvent -= CloseDetailPopup;
        }
    }
    #endregion

    #region Window functions
    /// <summary>
    /// Runs the full reset into Set mode at grade 1 while the object is briefly active, so the
    /// popups, lists and inventory are built ahead of the first real open. The finally block always
    /// hides the set list and deactivates the window again, even after an exception, which the
    /// empty catch absorbs. isPreparingWindow makes UpdateNewEquip and OpenWindow skip their side
    /// effects in the meantime.
    /// </summary>
    public override void PrepareWindow()
    {
        try
        {
            isPreparingWindow = true;
            gameObject.SetActive(true);
            backMenuType = EquipmentMenuTransferType.None;
            currentEquipMenuType = EquipmentMenuType.None;
            currentShowGrade = 1;
            if (rightInventory != null)
            {
                rightInventory.CloseWindow();
            }
            if (rightRuneInventory != null)
            {
                rightRuneInventory.CloseWindow();
            }
            if (uiSmeltMaterial != null)
            {
                uiSmeltMaterial.UpdateDisplay(currentShowGrade);
            }
            selectEquipInstanceID = -1;
            selectInvenCreatureID = -1;
            // Popups must exist before CloseAllMenu and OpenInventory touch them.
            CreateEquipPopups();
            CloseAllMenu();
            currentEquipMenuType = EquipmentMenuType.Set;
            if (uiEquipSetList != null)
            {
                uiEquipSetList.ClearSelectDisplay();
                uiEquipSetList.UpdateArrowForSet(EquipCategory.None, null);
                uiEquipSetList.UpdateDisplay(currentShowGrade);
            }
            OpenInventory(-1);
        }
        catch (System.Exception)
        {
        }
        finally
        {
            if (uiEquipSetList != null)
            {
                uiEquipSetList.gameObject.SetActive(false);
            }
            gameObject.SetActive(false);
            isPreparingWindow = false;
        }
    }

    /// <summary>
    /// CreateEquipPopups returns at once after the first call. The lord info bar is opened and its
    /// close and home buttons are hooked here, and CloseWindow unhooks them. During preparation the
    /// method returns before any tutorial or shop-popup request.
    /// </summary>
    public override bool OpenWindow()
    {
        CreateEquipPopups();
        UpdateNewEquip();
        ExecuteEquipmentTutorial();
        LordInfoGUI lordInfoPopup = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoPopup.OpenWindow();
        lordInfoPopup.InitAsMenu(MenuType.EquipmentMenu);
        lordInfoPopup.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(OnCloseButtonPressed));
        lordInfoPopup.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
        if (isPreparingWindow)
        {
            return base.OpenWindow();
        }

        // The extract tutorial is requested only when the set-equip tutorial request returns
        // false, and the package shop popup only when no tutorial is running afterwards.
        bool isSetEquipTutorial = TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.Setequipgear);
        if (!isSetEquipTutorial)
        {
            TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.EquipExtract);
        }
        if (TutorialManager.instance.curTutorialState == TutorialNumbering.None)
        {
            PackageShopManager.instance.CheckAndShowPopup(PackageShopPopupSceneType.EquipmentMenu, null);
        }
        return base.OpenWindow();
    }

    /// <summary>
    /// Mirrors OpenWindow: closes the lord info bar, detaches the same handlers, closes every
    /// sub-window and releases the set list's atlas before hiding it.
    /// </summary>
    public override bool CloseWindow()
    {
        LordInfoGUI lordInfoPopup = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoPopup.CloseWindow();
        lordInfoPopup.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(OnCloseButtonPressed));
        lordInfoPopup.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
        CloseAllMenu();
        uiEquipSetList.ClearAtlas();
        uiEquipSetList.gameObject.SetActive(false);
        return base.CloseWindow();
    }

    /// <summary>
    /// Example: the sixth tab gives grade 6, so this returns true and the rune inventory, rune
    /// popups and rune rules are used.
    /// </summary>
    public bool IsRuneMode()
    {
        return currentShowGrade >= 6;
    }

    /// <summary>
    /// backMenuType is replaced only when it already holds a value, so a call made while it is None
    /// keeps None. The method then reopens the window at the current grade, syncs the tabs and
    /// smelt display, clears selections and lands in Set mode.
    /// </summary>
    public void UpdateDisplay(EquipmentMenuTransferType type)
    {
        if (backMenuType != EquipmentMenuTransferType.None)
        {
            backMenuType = type;
        }
        currentEquipMenuType = EquipmentMenuType.None;
        rightInventory.CloseWindow();
        rightRuneInventory.CloseWindow();
        OpenWindow();
        if (IsRuneMode())
        {
            uiSmeltMaterial.gameObject.SetActive(false);
        }
        else
        {
            uiSmeltMaterial.gameObject.SetActive(true);
            uiSmeltMaterial.UpdateDisplay(currentShowGrade);
        }
        ChangeGradeTab(currentShowGrade);
        selectEquipInstanceID = -1;
        selectInvenCreatureID = -1;
        OpenEquipSetPopup();
    }

    /// <summary>
    /// Reopens at the given grade and focuses one hero slot. The grade is stored before OpenWindow
    /// so IsRuneMode is right for everything that follows. After the Set screen is built, the hero
    /// is scrolled to the top and the ids are recorded. Then either the item in that slot is shown
    /// on the left, or, for an empty slot, the inventory arrow points at the matching category.
    /// </summary>
    public void UpdateDisplay(EquipmentMenuTransferType type, long creatureID, long equipID, int grade, EquipCategory category)
    {
        if (backMenuType != EquipmentMenuTransferType.None)
        {
            backMenuType = type;
        }
        currentEquipMenuType = EquipmentMenuType.None;
        currentShowGrade = grade;
        rightRuneInventory.CloseWindow();
        rightInventory.CloseWindow();
        OpenWindow();
        uiSmeltMaterial.gameObject.SetActive(!IsRuneMode());
        if (!IsRuneMode())
        {
            uiSmeltMaterial.UpdateDisplay(currentShowGrade);
        }
        ChangeGradeTab(currentShowGrade);
        OpenEquipSetPopup();
        uiEquipSetList.MoveAtFirst(creatureID);
        selectInvenCreatureID = creatureID;
        selectEquipInstanceID = equipID;

        if (IsRuneMode())
        {
            // GetItem returning null is the empty-slot case handled in the else branch below.
            InventoryRuneData invenRuneData = InventoryRuneManager.instance.GetItem(equipID);
            uiEquipSetList.SelectElementWithCategory(creatureID, category);
            if (invenRuneData != null)
            {
                // The EquipCategory value is cast straight to RuneCategory, so the two enums must
                // share numeric slot values.
                OnLeftRuneDetailPopup(equipID, true, creatureID, (RuneCategory)category);
            }
            else
            {
                InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(creatureID);
                // The creature is used without a null check, so creatureID must name an owned hero
                // when the slot is empty. A false result means no inventory item fits, and the
                // arrow is cleared.
                bool result = rightRuneInventory.SetArrowAsCategory((RuneCategory)category, invenCreatureData.dataId);
                if (result)
                {
                    rightRuneInventory.UpdateDisplayAllItem();
                }
                else
                {
                    ClearArrow();
                }
            }
        }
        else
        {
            InventoryEquipmentData invenEquipData = InventoryEquipmentManager.instance.GetItem(equipID);
            uiEquipSetList.SelectElementWithCategory(creatureID, category);
            if (invenEquipData != null)
            {
                OnLeftDetailPopup(equipID, true, creatureID, category);
            }
            else
            {
                InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(creatureID);
                bool result = rightInventory.SetArrowAsCategory(category, invenCreatureData.dataId);
                if (result)
                {
                    rightInventory.UpdateDisplayAllItem();
                }
                else
                {
                    ClearArrow();
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame at a time until the tutorial manager has no server request pending, then
    /// resets to grade 1 Set mode for the given back target.
    /// </summary>
    private IEnumerator UpdataDisplayWindow(EquipmentMenuTransferType type)
    {
        while (TutorialManager.instance.IsWaitServerRequest)
        {
            yield return null;
        }
        backMenuType = type;
        currentEquipMenuType = EquipmentMenuType.None;
        currentShowGrade = 1;
        rightInventory.CloseWindow();
        uiSmeltMaterial.UpdateDisplay(currentShowGrade);
        selectEquipInstanceID = -1;
        selectInvenCreatureID = -1;
        OpenEquipSetPopup();
    }

    /// <summary>
    /// Besides closing both sides, this clears both selection ids, so later handlers and
    /// message-box callbacks see no selected item or hero.
    /// </summary>
    private void CloseDetailPopup()
    {
        CloseRightPopups();
        CloseLeftPopups();
        selectEquipInstanceID = -1;
        selectInvenCreatureID = -1;
    }

    /// <summary>
    /// Rune windows and the rune inventory are closed only in rune mode; the equipment function
    /// windows and the equipment inventory are closed in every mode.
    /// </summary>
    private void CloseAllMenu()
    {
        CloseDetailPopup();
        if (IsRuneMode())
        {
            GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
            GUIManager.instance.CloseWindow(WindowType.RuneDisAssembly);
            rightRuneInventory.CloseWindow();
        }
        GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
        GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
        GUIManager.instance.CloseWindow(WindowType.EquipmentDisAssembly);
        rightInventory.CloseWindow();
    }

    /// <summary>
    /// uiRightDetailPopup works as the marker for all eight popups, so after the first call this
    /// returns at once. Right popups get set, unset and change handlers for equipping; left popups
    /// only get close and function buttons.
    /// </summary>
    private void CreateEquipPopups()
    {
        if (uiRightDetailPopup != null)
        {
            return;
        }

        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        EquipmentDetailPopup detailPrefab = prefabs.equipmentDetailPopupInEquipMenu;
        EquipmentDetailWithSetPopup setPrefab = prefabs.equipmentDetailSetPopupInEquipMenu;
        EquipmentDetailWithPlatinumPopup platinumPrefab = prefabs.equipmentDetailPlatinumPopupInEquipMenu;
        RuneDetailPopup runePrefab = prefabs.RuneDetailPopupInEquipMenu;
        // Mirrored anchor points: right popups sit 350 units right of centre and left popups 350
        // left, both 225 units down.
        Vector3 rightPosition = new Vector3(350f, -225f);
        Vector3 leftPosition = new Vector3(-350f, -225f);

        uiRightDetailPopup = CreateDetailPopup(detailPrefab, detailPrefab.transform, rightPosition, false);
        uiRightRuneDetailPopup = CreateDetailPopup(runePrefab, runePrefab.transform, rightPosition, false);
        uiLeftDetailPopup = CreateDetailPopup(detailPrefab, detailPrefab.transform, leftPosition, true);
        uiLeftRuneDetailPopup = CreateDetailPopup(runePrefab, detailPrefab.transform, leftPosition, true);
        uiRightDetailWithSetPopup = CreateDetailPopup(setPrefab, setPrefab.transform, rightPosition, false);
        uiLeftDetailWithSetPopup = CreateDetailPopup(setPrefab, setPrefab.transform, leftPosition, true);
        uiRightDetailWithPlatinumPopup = CreateDetailPopup(platinumPrefab, platinumPrefab.transform, rightPosition, false);
        uiLeftDetailWithPlatinumPopup = CreateDetailPopup(platinumPrefab, platinumPrefab.transform, leftPosition, true);

        uiRightDetailPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
        uiRightDetailPopup.OnGradeUPButtonEvent += OpenGradeUPPopup;
        uiRightDetailPopup.OnSmeltButtonEvent += OpenSmeltPopup;
        uiRightDetailPopup.OnEquipSetUnSetEvent += OnSetEquipFromRightDetailPopup;
        uiRightDetailPopup.OnEquipChangeEvent += OnChangeEquipFromRightDetailPopup;
        uiRightDetailPopup.OnOptionButtonEvent += OnOpenOptionChange;

        uiRightRuneDetailPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
        uiRightRuneDetailPopup.OnGradeUPButtonEvent += OpenRuneGradeUPPopup;
        uiRightRuneDetailPopup.OnRuneSetUnSetEvent += OnSetRuneFromRightDetailPopup;
        uiRightRuneDetailPopup.OnRuneChangeEvent += OnChangeRuneFromRightDetailPopup;

        uiRightDetailWithSetPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
        uiRightDetailWithSetPopup.OnGradeUPButtonEvent += OpenGradeUPPopup;
        uiRightDetailWithSetPopup.OnSmeltButtonEvent += OpenSmeltPopup;
        uiRightDetailWithSetPopup.OnEquipSetUnSetEvent += OnSetEquipFromRightDetailPopup;
        uiRightDetailWithSetPopup.OnEquipChangeEvent += OnChangeEquipFromRightDetailPopup;
        uiRightDetailWithSetPopup.OnOptionButtonEvent += OnOpenOptionChange;

        uiRightDetailWithPlatinumPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromRightDetailPopup);
        uiRightDetailWithPlatinumPopup.OnGradeUPButtonEvent += OpenGradeUPPopup;
        uiRightDetailWithPlatinumPopup.OnSmeltButtonEvent += OpenSmeltPopup;
        uiRightDetailWithPlatinumPopup.OnEquipSetUnSetEvent += OnSetEquipFromRightDetailPopup;
        uiRightDetailWithPlatinumPopup.OnEquipChangeEvent += OnChangeEquipFromRightDetailPopup;
        uiRightDetailWithPlatinumPopup.OnOptionButtonEvent += OnOpenOptionChange;

        uiLeftDetailPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
        uiLeftDetailPopup.OnGradeUPButtonEvent += OpenGradeUPPopup;
        uiLeftDetailPopup.OnSmeltButtonEvent += OpenSmeltPopup;
        uiLeftDetailPopup.OnOptionButtonEvent += OnOpenOptionChange;

        uiLeftRuneDetailPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
        uiLeftRuneDetailPopup.OnGradeUPButtonEvent += OpenRuneGradeUPPopup;

        uiLeftDetailWithSetPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
        uiLeftDetailWithSetPopup.OnGradeUPButtonEvent += OpenGradeUPPopup;
        uiLeftDetailWithSetPopup.OnSmeltButtonEvent += OpenSmeltPopup;
        uiLeftDetailWithSetPopup.OnOptionButtonEvent += OnOpenOptionChange;

        uiLeftDetailWithPlatinumPopup.OnCloseEvent += new WindowGUI.OnCloseHandler(OnCloseButtonFromLeftDetailPopup);
        uiLeftDetailWithPlatinumPopup.OnGradeUPButtonEvent += OpenGradeUPPopup;
        uiLeftDetailWithPlatinumPopup.OnSmeltButtonEvent += OpenSmeltPopup;
        uiLeftDetailWithPlatinumPopup.OnOptionButtonEvent += OnOpenOptionChange;
    }

    /// <summary>
    /// T must derive from EquipmentDetailPopup, which lets the rune popup share this path. The copy
    /// is parented under this window using the template's transform settings and then moved to the
    /// side position.
    /// </summary>
    private T CreateDetailPopup<T>(T prefab, Transform templateTransform, Vector3 position, bool isLeft) where T : EquipmentDetailPopup
    {
        T popup = Instantiate(prefab) as T;
        UtilFunc.SetTransform(popup.gameObject, transform, templateTransform);
        popup.transform.localPosition = position;
        popup.isLeftPopop = isLeft;
        TweenPosition tween = popup.GetComponent<TweenPosition>();
        // Both ends of the tween get the side's x, so the open animation cannot slide the popup
        // horizontally off its side.
        if (tween != null)
        {
            tween.to.x = position.x;
            tween.from.x = position.x;
        }
        return popup;
    }
    #endregion

    #region Private functions

    /// <summary>
    /// Maps the menu mode to an inventory filter: Smelt, Set and Transcend use OnlyGrade, GradeUP
    /// and OptionChange use ExceptGrade, and DisAssembly uses OnlyFilter. None leaves the inventory
    /// untouched. Only Transcend passes the base item, so the inventory can judge materials against
    /// it; for other modes the looked-up item is ignored.
    /// </summary>
    private void InitInventoryAsCurrentEquipMenuType(long baseEquipID)
    {
        if (IsRuneMode())
        {
            var item = InventoryRuneManager.instance.GetItem(baseEquipID);
            if (currentEquipMenuType == EquipmentMenuType.Smelt)
            {
                rightRuneInventory.InitRuneMenu(InventoryKind.Rune, SortMenuParamType.OnlyGrade, currentShowGrade, RuneCategory.None, RuneQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.GradeUP)
            {
                rightRuneInventory.InitRuneMenu(InventoryKind.Rune, SortMenuParamType.ExceptGrade, currentShowGrade, RuneCategory.None, RuneQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.Set)
            {
                rightRuneInventory.InitRuneMenu(InventoryKind.Rune, SortMenuParamType.OnlyGrade, currentShowGrade, RuneCategory.None, RuneQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.OptionChange)
            {
                rightRuneInventory.InitRuneMenu(InventoryKind.Rune, SortMenuParamType.ExceptGrade, currentShowGrade, RuneCategory.None, RuneQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.DisAssembly)
            {
                rightRuneInventory.InitRuneMenu(InventoryKind.Rune, SortMenuParamType.OnlyFilter, currentShowGrade, RuneCategory.None, RuneQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.Transcend)
            {
                rightRuneInventory.InitRuneMenu(InventoryKind.Rune, SortMenuParamType.OnlyGrade, currentShowGrade, RuneCategory.None, RuneQuality.None, -1, currentEquipMenuType, item);
            }
        }
        else
        {
            var item = InventoryEquipmentManager.instance.GetItem(baseEquipID);
            if (currentEquipMenuType == EquipmentMenuType.Smelt)
            {
                rightInventory.InitEquipMenu(InventoryKind.Equipment, SortMenuParamType.OnlyGrade, currentShowGrade, EquipCategory.None, EquipQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.GradeUP)
            {
                rightInventory.InitEquipMenu(InventoryKind.Equipment, SortMenuParamType.ExceptGrade, currentShowGrade, EquipCategory.None, EquipQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.Set)
            {
                rightInventory.InitEquipMenu(InventoryKind.Equipment, SortMenuParamType.OnlyGrade, currentShowGrade, EquipCategory.None, EquipQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.OptionChange)
            {
                rightInventory.InitEquipMenu(InventoryKind.Equipment, SortMenuParamType.ExceptGrade, currentShowGrade, EquipCategory.None, EquipQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.DisAssembly)
            {
                rightInventory.InitEquipMenu(InventoryKind.Equipment, SortMenuParamType.OnlyFilter, currentShowGrade, EquipCategory.None, EquipQuality.None, -1, currentEquipMenuType);
            }
            else if (currentEquipMenuType == EquipmentMenuType.Transcend)
            {
                rightInventory.InitEquipMenu(InventoryKind.Equipment, SortMenuParamType.OnlyGrade, currentShowGrade, EquipCategory.None, EquipQuality.None, -1, currentEquipMenuType, item);
            }
        }
    }

    /// <summary>
    /// Re-inits the inventory for the current mode, then shows exactly one of the two inventories,
    /// picked by IsRuneMode, and hides the other.
    /// </summary>
    private void OpenInventory(long baseEquipID)
    {
        InitInventoryAsCurrentEquipMenuType(baseEquipID);
        if (IsRuneMode())
        {
            rightRuneInventory.ClearSelectAndImpossible();
            rightRuneInventory.OpenInventory();
            rightInventory.gameObject.SetActive(false);
            rightRuneInventory.gameObject.SetActive(true);
        }
        else
        {
            rightInventory.ClearSelectAndImpossible();
            rightInventory.OpenInventory();
            rightInventory.gameObject.SetActive(true);
            rightRuneInventory.gameObject.SetActive(false);
        }
    }

    #region Popups Open  Method
    /// <summary>
    /// The resting state of the menu: closes everything, switches to Set, clears the set list's
    /// arrow and selection, redraws it for the current grade and opens the unfiltered-by-base
    /// inventory.
    /// </summary>
    public void OpenEquipSetPopup()
    {
        CloseAllMenu();

        currentEquipMenuType = EquipmentMenuType.Set;

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        uiEquipSetList.ClearSelectDisplay();
        uiEquipSetList.UpdateArrowForSet(EquipCategory.None, null);
        uiEquipSetList.UpdateDisplay(currentShowGrade);


        OpenInventory(-1);
    }

    /// <summary>
    /// The mode is saved before it is overwritten. Returning from GradeUP, Smelt or OptionChange
    /// closes only the popups and function windows and re-inits the already-open inventory in
    /// place. Any other mode falls back to a full CloseAllMenu and reopen.
    /// </summary>
    private void OpenEquipSetListCurrent()
    {
        var savedMenuType = currentEquipMenuType;
        if (savedMenuType == EquipmentMenuType.GradeUP
            || savedMenuType == EquipmentMenuType.Smelt
            || savedMenuType == EquipmentMenuType.OptionChange)
        {
            CloseDetailPopup();
            GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
            GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
            GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
            GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
            GUIManager.instance.CloseWindow(WindowType.EquipmentDisAssembly);
        }
        else
        {
            CloseAllMenu();
        }

        currentEquipMenuType = EquipmentMenuType.Set;

        uiEquipSetList.UpdateAllItemAtCurrentIndex();
        if (savedMenuType == EquipmentMenuType.GradeUP
            || savedMenuType == EquipmentMenuType.Smelt
            || savedMenuType == EquipmentMenuType.OptionChange)
        {
            if (IsRuneMode())
            {
                InitInventoryAsCurrentEquipMenuType(-1);
                rightRuneInventory.ClearSelectAndImpossible();
                rightRuneInventory.UpdateForce();
            }
            else
            {
                InitInventoryAsCurrentEquipMenuType(-1);
                rightInventory.ClearSelectAndImpossible();
                rightInventory.UpdateForce();
            }
        }
        else
        {
            OpenInventory(-1);
        }
    }

    /// <summary>
    /// The rule check comes first, so a refused grade-up only shows the reason and leaves the
    /// screen unchanged. Otherwise every other function window is closed so only one is open, the
    /// mode and base id are recorded, the inventory selection is cleared, and the grade-up window
    /// is opened for the base item.
    /// </summary>
    public void OpenGradeUPPopup(long baseEquipID)
    {
        string message = string.Empty;
        if (!GameRule.CanEquipmentEnchantUP(baseEquipID, out message))
        {
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        CloseDetailPopup();
        GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
        GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
        GUIManager.instance.CloseWindow(WindowType.EquipmentDisAssembly);

        currentEquipMenuType = EquipmentMenuType.GradeUP;
        selectEquipInstanceID = baseEquipID;
        if (IsRuneMode())
        {
            rightRuneInventory.ClearSelectAndImpossible();
        }
        else
        {
            rightInventory.ClearSelectAndImpossible();
        }
        uiGradeUPPopup.OpenWindow();
        uiGradeUPPopup.UpdateDisplay(baseEquipID);
    }

    /// <summary>
    /// Rune counterpart of OpenGradeUPPopup. It checks the rune enchant rule and always clears the
    /// rune inventory's selection.
    /// </summary>
    public void OpenRuneGradeUPPopup(long baseEquipID)
    {
        string message = string.Empty;
        if (!GameRule.CanRuneEnchantUP(baseEquipID, out message))
        {
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        CloseDetailPopup();
        GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
        GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
        GUIManager.instance.CloseWindow(WindowType.EquipmentDisAssembly);

        currentEquipMenuType = EquipmentMenuType.GradeUP;
        selectEquipInstanceID = baseEquipID;
        rightRuneInventory.ClearSelectAndImpossible();
        uiRuneGradeUPPopup.OpenWindow();
        uiRuneGradeUPPopup.UpdateDisplay(baseEquipID);
    }

    /// <summary>
    /// Same gate-then-switch sequence as grade-up, using the smelt rule. Here the smelt window is
    /// only told to display the base item.
    /// </summary>
    public void OpenSmeltPopup(long baseEquipID)
    {
        string message = string.Empty;
        if (!GameRule.CanEquipmentSmelt(baseEquipID, out message))
        {
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        CloseDetailPopup();
        GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
        GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
        GUIManager.instance.CloseWindow(WindowType.EquipmentDisAssembly);

        currentEquipMenuType = EquipmentMenuType.Smelt;
        selectEquipInstanceID = baseEquipID;
        if (IsRuneMode())
        {
            rightRuneInventory.ClearSelectAndImpossible();
        }
        else
        {
            rightInventory.ClearSelectAndImpossible();
        }
        uiSmeltPopup.UpdateDisplay(baseEquipID);
    }

    /// <summary>
    /// Unlike grade-up and smelt, popups and function windows are closed before the rule check, so
    /// a refused option change still leaves the detail popups closed. Only the equipment
    /// inventory's selection is cleared.
    /// </summary>
    public void OnOpenOptionChange(long baseEquipID)
    {
        CloseDetailPopup();
        GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
        GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
        GUIManager.instance.CloseWindow(WindowType.EquipmentDisAssembly);

        string message = string.Empty;
        if (!GameRule.CanEquipmentChangeOption(baseEquipID, out message))
        {
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        currentEquipMenuType = EquipmentMenuType.OptionChange;
        selectEquipInstanceID = baseEquipID;
        rightInventory.ClearSelectAndImpossible();
        uiOptionChangePopup.UpdateDisplay(baseEquipID);
    }
    #endregion

    #region Disassemble functions
    /// <summary>
    /// Refreshes the new-item badges before switching to disassembly.
    /// </summary>
    private void OnDisassembleButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        UpdateNewEquip();

        OnOpenEquipmentDisassemblyPopUp();
    }
    /// <summary>
    /// Button inside the rune inventory; it opens rune disassembly after refreshing the new-item
    /// badges.
    /// </summary>
    private void OnSellRuneButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.Popup);

        UpdateNewEquip();

        OnOpenRuneDisassemblyPopUp();
    }

    /// <summary>
    /// The mode is set to DisAssembly before OpenInventory, so the rune inventory re-inits with the
    /// OnlyFilter sort. CloseAllMenu closes the rune inventory in rune mode, and OpenInventory then
    /// reopens it. The sell button and set-list scroll bar are hidden until OnCloseRuneDisAssembly
    /// restores them.
    /// </summary>
    private void OnOpenRuneDisassemblyPopUp()
    {
        EventGenerator.instance.OnTutorialEquipExtractPopup -= OnOpenEquipmentDisassemblyPopUp;
        currentEquipMenuType = EquipmentMenuType.DisAssembly;
        CloseDetailPopup();
        CloseAllMenu();
        ClearArrow();
        selectEquipInstanceID = -1;
        OpenInventory(selectEquipInstanceID);
        rightRuneInventory.uiSellButton.gameObject.SetActive(false);
        uiTipButton.gameObject.SetActive(false);
        uiEquipSetList.HideScrollBar(true);

        // The window is told the active grade before it opens.
        uiRuneDisAssemblyPopup.currentShowGrade = currentShowGrade;
        uiRuneDisAssemblyPopup.OpenWindow();
    }
    /// <summary>
    /// Also the tutorial extract handler. Removing itself from the tutorial event first makes it a
    /// one-shot subscription. It switches to DisAssembly before the inventory re-init, then hides
    /// the disassemble button, tip button and set-list scroll bar while the window is open.
    /// </summary>
    private void OnOpenEquipmentDisassemblyPopUp()
    {
        EventGenerator.instance.OnTutorialEquipExtractPopup -= OnOpenEquipmentDisassemblyPopUp;
        currentEquipMenuType = EquipmentMenuType.DisAssembly;
        CloseDetailPopup();
        CloseAllMenu();
        ClearArrow();
        selectEquipInstanceID = -1;
        OpenInventory(selectEquipInstanceID);

        uiDisAssembleButton.gameObject.SetActive(false);
        uiTipButton.gameObject.SetActive(false);
        uiEquipSetList.HideScrollBar(true);
        uiDisAssemblyPopup.currentShowGrade = currentShowGrade;
        uiDisAssemblyPopup.OpenWindow();
    }

    /// <summary>
    /// Keeps the menu in disassembly but drops the inventory selection, redraws and reopens the
    /// equipment inventory, and closes the left preview.
    /// </summary>
    private void OnDisAssemblySelectCancel()
    {
        currentEquipMenuType = EquipmentMenuType.DisAssembly;
        selectEquipInstanceID = -1;
        rightInventory.ClearSelectItems(false);
        rightInventory.UpdateDisplayAllItem();
        rightInventory.OpenWindow();
        CloseLeftPopups();
    }
    /// <summary>
    /// Rune counterpart of the cancel handler, acting on the rune inventory.
    /// </summary>
    private void OnRuneDisAssemblySelectCancel()
    {
        currentEquipMenuType = EquipmentMenuType.DisAssembly;
        selectEquipInstanceID = -1;
        rightRuneInventory.ClearSelectItems(false);
        rightRuneInventory.UpdateDisplayAllItem();
        rightRuneInventory.OpenWindow();
        CloseLeftPopups();
    }

    /// <summary>
    /// Restores the scroll bar and the disassemble button. The tip button ends up hidden after the
    /// two calls.
    /// </summary>
    private void OnCloseDisAssembly()
    {
        uiEquipSetList.HideScrollBar(false);
        uiDisAssembleButton.gameObject.SetActive(true);
        uiTipButton.gameObject.SetActive(true);

        uiTipButton.gameObject.SetActive(false);

    }
    /// <summary>
    /// Restores the scroll bar and the rune sell button; the tip button ends up hidden.
    /// </summary>
    private void OnCloseRuneDisAssembly()
    {
        uiEquipSetList.HideScrollBar(false);
        rightRuneInventory.uiSellButton.gameObject.SetActive(true);
        uiTipButton.gameObject.SetActive(true);

        uiTipButton.gameObject.SetActive(false);

    }
    #endregion

    /// <summary>
    /// Looks the id up in the rune or equipment inventory according to IsRuneMode and forwards the
    /// data, which may be null.
    /// </summary>
    private void OpenLeftDetailPopup(long equipID, EquipmentDetailPopupType type)
    {
        if (IsRuneMode())
        {
            InventoryRuneData equipData = InventoryRuneManager.instance.GetItem(equipID);
            OpenLeftRuneDetailPopup(equipData, type);
        }
        else
        {
            InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(equipID);
            OpenLeftDetailPopup(equipData, type);
        }
    }
    /// <summary>
    /// All left popups close first, so null data simply leaves the left side empty. While rune
    /// disassembly is open the popup moves to its alchemy position. Afterwards the right popup is
    /// re-evaluated for change mode.
    /// </summary>
    private void OpenLeftRuneDetailPopup(InventoryRuneData equipData, EquipmentDetailPopupType type)
    {
        CloseLeftPopups();
        if (equipData == null)
        {
            return;
        }
        if (GUIManager.instance.IsOpen(WindowType.RuneDisAssembly))
        {
            uiLeftRuneDetailPopup.SetPositionOnAlchemy();
        }

        uiLeftRuneDetailPopup.UpdateDisplay(equipData, type);
        OpenRightRuneDetailPopupAsChangeMode();
        rightInventory.CloseSortPopup();
    }
    /// <summary>
    /// Popup choice order: with disassembly open the plain popup is always used, at the alchemy
    /// position. Otherwise a set item uses the set popup, a platinum item the platinum popup, and
    /// anything else the plain one. An item that is both set and platinum therefore gets the set
    /// popup.
    /// </summary>
    private void OpenLeftDetailPopup(InventoryEquipmentData equipData, EquipmentDetailPopupType type)
    {
        CloseLeftPopups();
        if (equipData == null)
        {
            return;
        }
        if (GUIManager.instance.IsOpen(WindowType.EquipmentDisAssembly))
        {
            uiLeftDetailPopup.SetPositionOnAlchemy();
            uiLeftDetailPopup.UpdateDisplay(equipData, type);
        }
        else if (equipData.isSetEquip())
        {
            uiLeftDetailWithSetPopup.UpdateDisplay(equipData, type);
        }
        else if (equipData.isPlatinumEquip())
        {
            uiLeftDetailWithPlatinumPopup.UpdateDisplay(equipData, type);
        }
        else
        {
            uiLeftDetailPopup.UpdateDisplay(equipData, type);
        }
        OpenRightDetailPopupAsChangeMode();
        rightInventory.CloseSortPopup();
    }
    /// <summary>
    /// 우측(선택해서 팝업뜸) 팝업 나오게 하는 코드, 재료 기타 등등
    /// </summary>
    private void OpenRightDetailPopup(long equipID,
        EquipmentDetailPopupType type)
    {

        // Null lookups fall through to the data overload, which then just closes the right side.
        InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(equipID);
        OpenRightDetailPopup(equipData, type);
    }
    /// <summary>
    /// All right popups close first, so null data leaves the right side empty. The precondition
    /// flag is reset so a newly shown item must pass the set check again. The same set, platinum,
    /// plain order picks the popup, and change mode is then re-evaluated against the left popup.
    /// </summary>
    private void OpenRightDetailPopup(InventoryEquipmentData equipData,
        EquipmentDetailPopupType type)
    {
        CloseRightPopups();
        if (equipData == null)
        {
            return;
        }

        isConfirmSetEquipPrecondition = false;

        if (equipData.isSetEquip())
        {
            uiRightDetailWithSetPopup.UpdateDisplay(equipData, type);
        }
        else if (equipData.isPlatinumEquip())
        {
            uiRightDetailWithPlatinumPopup.UpdateDisplay(equipData, type);
        }
        else
        {
            uiRightDetailPopup.UpdateDisplay(equipData, type);
        }

        OpenRightDetailPopupAsChangeMode();
        rightInventory.CloseSortPopup();

        // 영웅창 일경우 영웅버튼 다펼쳐진거 접임 (인벤창이여도 적용됨)
        uiEquipSetList.CloseExpandedHeroButtons();
    }
    /// <summary>
    /// Rune counterpart of OpenRightDetailPopup, using the single rune popup and the rune
    /// inventory's sort popup.
    /// </summary>
    private void OpenRightRuneDetailPopup(InventoryRuneData equipData, EquipmentDetailPopupType type)
    {
        CloseRightPopups();
        if (equipData == null)
        {
            return;
        }

        isConfirmSetEquipPrecondition = false;

        uiRightRuneDetailPopup.UpdateDisplay(equipData, type);
        OpenRightRuneDetailPopupAsChangeMode();
        rightRuneInventory.CloseSortPopup();

        // 영웅창 일경우 영웅버튼 다펼쳐진거 접임 (인벤창이여도 적용됨)
        uiEquipSetList.CloseExpandedHeroButtons();
    }

    #region  poup open & close groups
    /// <summary>
    /// Returns the first open left popup in the order plain, set, platinum, rune, or null when none
    /// is open. The rune popup fits the base return type because it derives from
    /// EquipmentDetailPopup.
    /// </summary>
    private EquipmentDetailPopup GetOpendLeftDetailPopup()
    {
        EquipmentDetailPopup popup = null;
        if (uiLeftDetailPopup.isOpened)
        {
            popup = uiLeftDetailPopup;
        }
        else if (uiLeftDetailWithSetPopup.isOpened)
        {
            popup = uiLeftDetailWithSetPopup;
        }
        else if (uiLeftDetailWithPlatinumPopup.isOpened)
        {
            popup = uiLeftDetailWithPlatinumPopup;
        }
        else if (uiLeftRuneDetailPopup.isOpened)
        {
            popup = uiLeftRuneDetailPopup;
        }
        return popup;
    }

    /// <summary>
    /// Same search over the right popups, in the same order.
    /// </summary>
    private EquipmentDetailPopup GetOpendRightDetailPopup()
    {
        EquipmentDetailPopup popup = null;
        if (uiRightDetailPopup.isOpened)
        {
            popup = uiRightDetailPopup;
        }
        else if (uiRightDetailWithSetPopup.isOpened)
        {
            popup = uiRightDetailWithSetPopup;
        }
        else if (uiRightDetailWithPlatinumPopup.isOpened)
        {
            popup = uiRightDetailWithPlatinumPopup;
        }
        else if (uiRightRuneDetailPopup.isOpened)
        {
            popup = uiRightRuneDetailPopup;
        }
        return popup;
    }

    /// <summary>
    /// Safe to call before CreateEquipPopups because of the guard. It also closes the
    /// EquipmentDivert window.
    /// </summary>
    private void CloseLeftPopups()
    {
        if (uiLeftDetailPopup == null)
        {
            return;
        }
        uiLeftDetailPopup.CloseWindow();
        uiLeftDetailWithSetPopup.CloseWindow();
        uiLeftDetailWithPlatinumPopup.CloseWindow();
        uiLeftRuneDetailPopup.CloseWindow();

        //Close tween Effect
        GUIManager.instance.CloseWindow(WindowType.EquipmentDivert);
    }

    /// <summary>
    /// Guarded like CloseLeftPopups; it closes all four right popups whatever is shown.
    /// </summary>
    private void CloseRightPopups()
    {
        if (uiRightDetailPopup == null)
        {
            return;
        }
        uiRightDetailPopup.CloseWindow();
        uiRightDetailWithSetPopup.CloseWindow();
        uiRightDetailWithPlatinumPopup.CloseWindow();
        uiRightRuneDetailPopup.CloseWindow();
    }

    /// <summary>
    /// Only acts in Set mode. When both rune popups are open with the same category and the hero
    /// can wear the left rune, the right popup switches to change mode and shows stats compared
    /// with the left rune, while the left shows plain stats. With the left side closed, an open
    /// right popup goes back to plain set mode. Different categories leave both untouched.
    /// </summary>
    private void OpenRightRuneDetailPopupAsChangeMode()
    {
        if (currentEquipMenuType == EquipmentMenuType.Set)
        {
            // The as-casts give null when the open popup is an equipment popup, which sends
            // control to the revert branch or skips it.
            RuneDetailPopup leftPopup = GetOpendLeftDetailPopup() as RuneDetailPopup;
            RuneDetailPopup rightPopup = GetOpendRightDetailPopup() as RuneDetailPopup;
            if (leftPopup != null && rightPopup != null)
            {
                if (leftPopup.category == rightPopup.category)
                {
                    var invenCreature = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
                    if (GameRule.CanWeared(leftPopup.invenRuneData, invenCreature))
                    {
                        rightPopup.ChangeSetToChange();
                        rightPopup.UpdateRuneStat(leftPopup.invenRuneData, true);
                        leftPopup.UpdateRuneStat(null, true);
                    }
                }
            }
            //Change
            else if (rightPopup)
            {
                // Reached when the left popup is missing; Unity's object truth test also rejects a
                // destroyed popup.
                rightPopup.ReturnChangeToSet();
                rightPopup.UpdateRuneStat(null, false);
            }
        }
    }

    /// <summary>
    /// Equipment version of the same rule. Matching categories plus a wearable left item put the
    /// right popup into change mode with comparison stats; otherwise a lone right popup reverts to
    /// set mode.
    /// </summary>
    private void OpenRightDetailPopupAsChangeMode()
    {
        if (currentEquipMenuType == EquipmentMenuType.Set)
        {
            EquipmentDetailPopup leftPopup = GetOpendLeftDetailPopup();
            EquipmentDetailPopup rightPopup = GetOpendRightDetailPopup();
            if (leftPopup != null && rightPopup != null)
            {
                if (leftPopup.category == rightPopup.category)
                {
                    var invenCreature = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
                    if (GameRule.CanWeared(leftPopup.invenEquipData, invenCreature))
                    {
                        rightPopup.ChangeSetToChange();
                        rightPopup.UpdateEquipStat(leftPopup.invenEquipData, true);
                        leftPopup.UpdateEquipStat(null, true);
                    }
                }
            }
            //Change
            else if (rightPopup)
            {
                rightPopup.ReturnChangeToSet();
                rightPopup.UpdateEquipStat(null, false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Removes the inventory's target arrow (category None, no creature), clears its selection and
    /// redraws it. With alsoSetList it also clears the hero list's arrow and selection; callers
    /// pass false when the hero-side selection should survive, for example right after an equip
    /// succeeds.
    /// </summary>
    private void ClearArrow(bool alsoSetList = true)
    {
        if (IsRuneMode())
        {
            rightRuneInventory.SetArrowAsCategory(RuneCategory.None, -1);
            rightRuneInventory.ClearSelectItems(false);
            rightRuneInventory.UpdateDisplayAllItem();
        }
        else
        {
            rightInventory.SetArrowAsCategory(EquipCategory.None, -1);
            rightInventory.ClearSelectItems(false);
            rightInventory.UpdateDisplayAllItem();
        }
        if (alsoSetList)
        {
            uiEquipSetList.UpdateArrowForSet(EquipCategory.None, null);
            uiEquipSetList.ClearSelectDisplay();
        }
    }

    /// <summary>
    /// Example: grade 3 turns on tab index 2 and turns off the rest. A grade outside 1 to
    /// tabButton.Length leaves every tab off.
    /// </summary>
    private void ChangeGradeTab(int grade)
    {
        for (int i = 0; i < tabButton.Length; ++i)
        {
            if (i + 1 == grade)
            {
                //Select tab
                tabButton[i].state = ButtonState.On;
            }
            else
            {
                tabButton[i].state = ButtonState.Off;
            }
        }
    }

    /// <summary>
    /// Converts the zero-based tab index to a grade, then updates the tab visuals before rebuilding
    /// the menu for that grade.
    /// </summary>
    private void SelectTab(int index)
    {
        int gradeValue = index + 1;

        ChangeGradeTab(gradeValue);
        ChangeGradeSort(gradeValue);
    }

    /// <summary>
    /// Skipped while preparing. Otherwise it rebuilds the newly obtained lists for both runes and
    /// equipment, redraws the set list's new markers and clears the new-equipment menu
    /// notification.
    /// </summary>
    private void UpdateNewEquip()
    {
        if (!isPreparingWindow)
        {
            InventoryRuneManager.instance.MakeNewOptainList();
            InventoryEquipmentManager.instance.MakeNewOptainList();

            uiEquipSetList.UpdateNewDisplay();

            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewEquipment, false);
        }
    }
    #endregion
    #region Left Detail Pupup open Event
    #region Select From Inventory
    /// <summary>
    /// Handles a click in the rune inventory. An empty slot (non-rune data) is ignored during
    /// disassembly and otherwise clears the arrow and right popups. Then the selection id is
    /// recorded or cleared, and the outcome depends on the mode: Set shows or hides the right
    /// popup, GradeUP does nothing here, and DisAssembly previews the rune on the left and adds it
    /// to or removes it from the disassembly list.
    /// </summary>
    private void OnSelectItemInRightRuneInventory(InventoryDataBase item, bool isSelect)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        InventoryRuneData equipData = item as InventoryRuneData;
        if (equipData == null)
        {
            //빈곳
            if (currentEquipMenuType == EquipmentMenuType.DisAssembly)
            {
                return;
            }
            ClearArrow();
            CloseRightPopups();
            return;
        }

        if (isSelect)
        {
            selectEquipInstanceID = (item != null) ? item.instanceId : (-1);
        }
        else
        {
            selectEquipInstanceID = -1;
        }

        switch (currentEquipMenuType)
        {
            // A hero slot is selected and the arrow is showing, but the clicked rune's slot
            // differs; for example selected slot value 2 against runeSlot 1. The arrow and hero
            // selection are cleared and nothing opens.
            case EquipmentMenuType.Set:
                //설정 띄어졌는데, 슬롯 카테고리가 다르면 -> 일단 화살표 삭제(설정도 꺼짐)
                //무기 착용메뉴 화살표 활성화 => 선택한 방어구에대한 처리 추가 
                if ((uiEquipSetList.selectEquipCateogry != EquipCategory.None
                    && rightRuneInventory.arrowCategory != RuneCategory.None)
                    && ((int)uiEquipSetList.selectEquipCateogry != equipData.data.runeSlot))
                {
                    ClearArrow();
                    return;
                }
                if (isSelect)
                {
                    OpenRightRuneDetailPopup(equipData, EquipmentDetailPopupType.EquipmentSet_Inventory);
                }
                else
                {
                    // On deselect, an arrow shown with no hero slot selected is cleared on the
                    // inventory side only.
                    CloseRightPopups();
                    if ((rightRuneInventory.arrowCategory != RuneCategory.None
                        && uiEquipSetList.selectEquipCateogry == EquipCategory.None)
                        || item == null)
                    {
                        ClearArrow(false);
                    }
                }
                break;
            case EquipmentMenuType.GradeUP:
                break;
            case EquipmentMenuType.DisAssembly:
                // If an equipment-side left popup is open, the rune preview is delayed a frame by
                // the coroutine; otherwise it opens at once and the rune is added to the
                // disassembly selection.
                if (isSelect)
                {
                    if (uiLeftDetailPopup.isOpened || uiLeftDetailWithSetPopup.isOpened || uiLeftDetailWithPlatinumPopup.isOpened)
                    {
                        StartCoroutine(DisAssemblyOpenRunePopup(equipData));
                    }
                    else
                    {
                        OpenLeftRuneDetailPopup(equipData, EquipmentDetailPopupType.EquipmentCompose_Ingredient);
                        uiRuneDisAssemblyPopup.AddSelectRune(equipData.instanceId);
                    }
                }
                else
                {
                    uiRuneDisAssemblyPopup.RemoveSelectRune(equipData.instanceId);
                    CloseLeftDetailPopups();
                }
                break;
        }
    }

    /// <summary>
    /// Equipment counterpart of the rune click handler, with an extra Transcend case. Empty slots
    /// clear the arrow and right popups except during disassembly. The selection id follows the
    /// click, then Set, DisAssembly and Transcend each react as below.
    /// </summary>
    private void OnSelectItemInRightInventory(InventoryDataBase item, bool isSelect)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        InventoryEquipmentData equipData = item as InventoryEquipmentData;
        if (equipData == null)
        {
            //빈곳
            if (currentEquipMenuType == EquipmentMenuType.DisAssembly)
            {
                return;
            }
            ClearArrow();
            CloseRightPopups();
            return;
        }

        if (isSelect)
        {
            selectEquipInstanceID = (item != null) ? item.instanceId : (-1);
        }
        else
        {
            selectEquipInstanceID = -1;
        }

        switch (currentEquipMenuType)
        {
            // The category check compares the hero slot's category with the item's equipCategory;
            // a mismatch while an arrow is active clears everything and stops.
            case EquipmentMenuType.Set:
                //설정 띄어졌는데, 슬롯 카테고리가 다르면 -> 일단 화살표 삭제(설정도 꺼짐)
                //무기 착용메뉴 화살표 활성화 => 선택한 방어구에대한 처리 추가 
                if ((uiEquipSetList.selectEquipCateogry != EquipCategory.None
                    && rightInventory.arrowCategory != EquipCategory.None)
                    && ((EquipCategory)(int)uiEquipSetList.selectEquipCateogry != (EquipCategory)equipData.data.equipCategory))
                {
                    ClearArrow();
                    return;
                }
                if (isSelect)
                {
                    OpenRightDetailPopup(equipData, EquipmentDetailPopupType.EquipmentSet_Inventory);
                }
                else
                {
                    CloseRightPopups();
                    if ((rightInventory.arrowCategory != EquipCategory.None
                        && uiEquipSetList.selectEquipCateogry == EquipCategory.None)
                        || item == null)
                    {
                        ClearArrow(false);
                    }
                }
                break;
            case EquipmentMenuType.GradeUP:
                break;
            // The left preview is the ingredient view, and the item joins or leaves the
            // disassembly window's selection alongside it.
            case EquipmentMenuType.DisAssembly:
                if (isSelect)
                {
                    if (uiLeftDetailPopup.isOpened || uiLeftDetailWithSetPopup.isOpened || uiLeftDetailWithPlatinumPopup.isOpened)
                    {
                        StartCoroutine(DisAssemblyOpenPopup(equipData));
                    }
                    else
                    {
                        OpenLeftDetailPopup(equipData, EquipmentDetailPopupType.EquipmentCompose_Ingredient);
                        uiDisAssemblyPopup.AddSelectEquipment(equipData.instanceId);
                    }
                }
                else
                {
                    uiDisAssemblyPopup.RemoveSelectEquipment(equipData.instanceId);
                    uiLeftDetailPopup.CloseWindow();
                    uiLeftDetailWithSetPopup.CloseWindow();
                    uiLeftDetailWithPlatinumPopup.CloseWindow();
                }
                break;
            // Acts only while the transcend window is open with a base item. A selected item that
            // fails the material rule re-inits the inventory around the base and empties the
            // material slot; a valid one becomes the material. Deselecting also empties the slot.
            case EquipmentMenuType.Transcend:
                var popup = GUIManager.instance.GetWindow(WindowType.EquipmentTranscend) as EquipmentTranscendPopupGUI;
                if (popup == null || !popup.isOpened || popup.baseEquipData == null)
                {
                    return;
                }
                if (isSelect)
                {
                    if (!GameRule.CanEquipmentTranscendMaterial(popup.baseEquipData, equipData, true))
                    {
                        OpenInventory(popup.baseEquipData.instanceId);
                        popup.AddMaterial(null);
                    }
                    else
                    {
                        popup.AddMaterial(equipData);
                    }
                }
                else
                {
                    popup.AddMaterial(null);
                }
                break;
        }
    }

    /// <summary>
    /// 해체에서 블록 분해시 쓰이는 코드인듯
    /// </summary>
    public void BlockSelect(bool[] gradeChecked, bool[] qualityChecked)
    {
        // One bucket per icon index and quality pair. Example: gradeChecked length 6 and
        // qualityChecked length 5 give 5 × 4 = 20 buckets.
        equipmentInstanceId = new List<long>[(gradeChecked.Length - 1) * (qualityChecked.Length - 1)];
        int selectCount = 0;

        for (int i = 0; i < equipmentInstanceId.Length; ++i)
        {
            equipmentInstanceId[i] = new List<long>();
        }

        for (int i = 0; i < InventoryEquipmentManager.instance.count; ++i)
        {
            var item = InventoryEquipmentManager.instance.GetItem(i);
            int iconIndex = GameRule.GetEquipIconIndex(item.data);

            //잠금이면 추가 x
            if (item.IsDisAssemblyLock())
            {
                continue;
            }
            //그레이드 랑 다를때 패스
            if (item.data.equipGrade != currentShowGrade)
            {
                continue;
            }
            //210118 범위를 벗어나면 패스
            if (iconIndex > gradeChecked.Length - 1)
            {
                continue;
            }
            //210118 품질의 범위 벗어나서 튜포 에러
            else if (item.data.quality > qualityChecked.Length - 1)
            {
                continue;
            }
            else if (gradeChecked[iconIndex - 1] == false)
            {
                continue;
            }
            else if (qualityChecked[item.data.quality - 1] == false)
            {
                continue;
            }
            // Bucket index is (iconIndex - 1) × (qualityChecked.Length - 1) + (quality - 1).
            // Example: icon index 2, quality 3, quality length 5 gives 1 × 4 + 2 = 6.
            equipmentInstanceId[((iconIndex - 1) * (qualityChecked.Length - 1)) + (item.data.quality - 1)].Add(item.instanceId);
            ++selectCount;
        }

        if (selectCount == 0)
        {
            //없음 메세지
            MessageBoxData data = new MessageBoxData();
            data.SetMessageBoxData(StringTableManager.GetString(UIText.NoSelectedEquipment));
            MessageBoxManager.instance.RequestOpen(ref data);
            return;
        }

        // Existing selections are cleared on both the inventory and the window before the
        // auto-selection is applied.
        rightInventory.ClearSelectItems(true);
        uiDisAssemblyPopup.ResetSelectedItem();
        selectCount = 0;
        for (int i = 0; i < equipmentInstanceId.Length; ++i)
        {
            foreach (long instanceId in equipmentInstanceId[i])
            {
                ++selectCount;
                uiDisAssemblyPopup.AddSelectEquipment(instanceId);
                rightInventory.AddSelectItem(instanceId);
                // The inner and outer breaks together stop both loops once 25 items are picked, so
                // lower buckets are filled first.
                if (selectCount >= 25) { break; }
            }
            if (selectCount >= 25) { break; }
        }
        rightInventory.UpdateForce();
        uiDisAssemblyPopup.DoDisAssembly();
    }

    /// <summary>
    /// Rune bulk selection with one bucket per rune grade. Locked runes, runes worn by a creature,
    /// enchanted runes, grades beyond the checks and unchecked grades are skipped. Up to 25 runes,
    /// lowest grade bucket first, are selected before disassembly starts.
    /// </summary>
    public void BlockRuneSelect(bool[] gradeChecked)
    {
        // Example: gradeChecked length 6 gives 5 buckets, and a grade 3 rune goes to bucket 2.
        equipmentInstanceId = new List<long>[gradeChecked.Length - 1];
        int selectCount = 0;

        for (int i = 0; i < equipmentInstanceId.Length; ++i)
        {
            equipmentInstanceId[i] = new List<long>();
        }

        for (int i = 0; i < InventoryRuneManager.instance.count; ++i)
        {
            var item = InventoryRuneManager.instance.GetItem(i);
            //잠금이면 추가 x
            if (item.IsDisAssemblyLock())
            {
                continue;
            }
            if (Global.IsValidValue(item.creatureInstanceID))
            {
                continue;
            }
            if (item.data.runeGrade > gradeChecked.Length - 1)
            {
                continue;
            }
            else if (gradeChecked[item.data.runeGrade - 1] == false)
            {
                continue;
            }
            if (item.enchantCount > 0)
            {
                continue;
            }
            equipmentInstanceId[item.data.runeGrade - 1].Add(item.instanceId);
            ++selectCount;
        }

        if (selectCount == 0)
        {
            //없음 메세지
            MessageBoxData data = new MessageBoxData();
            data.SetMessageBoxData(StringTableManager.GetString(UIText.NoSelectedRune));
            MessageBoxManager.instance.RequestOpen(ref data);
            return;
        }

        rightRuneInventory.ClearSelectItems(true);
        uiRuneDisAssemblyPopup.ResetSelectedItem();
        selectCount = 0;
        for (int i = 0; i < equipmentInstanceId.Length; ++i)
        {
            foreach (long instanceId in equipmentInstanceId[i])
            {
                ++selectCount;
                uiRuneDisAssemblyPopup.AddSelectRune(instanceId);
                rightRuneInventory.AddSelectItem(instanceId);
                if (selectCount >= 25) { break; }
            }
            if (selectCount >= 25) { break; }
        }
        rightRuneInventory.UpdateForce();
        uiRuneDisAssemblyPopup.DoDisAssembly();
    }

    /// <summary>
    /// Closes the left popups, waits one frame, then reopens the preview for the new item and adds
    /// it to the disassembly selection. The frame gap lets the close finish before the popup is
    /// reused.
    /// </summary>
    private IEnumerator DisAssemblyOpenPopup(InventoryEquipmentData equipData)
    {
        CloseLeftDetailPopups();
        yield return null;

        OpenLeftDetailPopup(equipData, EquipmentDetailPopupType.EquipmentCompose_Ingredient);
        uiDisAssemblyPopup.AddSelectEquipment(equipData.instanceId);
    }
    /// <summary>
    /// Rune form of the one-frame close-and-reopen used during disassembly.
    /// </summary>
    private IEnumerator DisAssemblyOpenRunePopup(InventoryRuneData equipData)
    {
        CloseLeftDetailPopups();
        yield return null;

        OpenLeftRuneDetailPopup(equipData, EquipmentDetailPopupType.EquipmentCompose_Ingredient);
        uiDisAssemblyPopup.AddSelectEquipment(equipData.instanceId);
    }
    #endregion

    #region Inventory Change
    /// <summary>
    /// Stores the grade, shows or hides the smelt material display by the same 6 threshold as
    /// IsRuneMode, and rebuilds the menu on the next frame.
    /// </summary>
    private void ChangeGradeSort(int grade)
    {
        currentShowGrade = grade;
        if (grade >= 6)
        {
            uiSmeltMaterial.gameObject.SetActive(false);
        }
        else
        {
            uiSmeltMaterial.gameObject.SetActive(true);
            uiSmeltMaterial.UpdateDisplay(currentShowGrade);
        }
        StartCoroutine(CloseAndOpen());
    }
    /// <summary>
    /// Closes the equipment inventory, waits a frame, then rebuilds the Set screen for the new
    /// grade.
    /// </summary>
    private IEnumerator CloseAndOpen()
    {
        rightInventory.CloseWindow();
        yield return null;
        OpenEquipSetPopup();

        //튜토리얼 관련
        if (IsExeExtractTutorial)
        {
            IsExeExtractTutorial = false;
            // Removing before adding keeps exactly one copy of the handler subscribed.
            EventGenerator.instance.OnTutorialEquipExtractPopup -= OnOpenEquipmentDisassemblyPopUp;
            EventGenerator.instance.OnTutorialEquipExtractPopup += OnOpenEquipmentDisassemblyPopUp;
            TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.EquipExtract);
        }
    }
    #endregion

    #region Equip Popup Event
    #region Region Button Event
    /// <summary>
    /// Only in Set mode. It drops the selection in both inventories, clears the hero list's arrow,
    /// and removes comparison stats from the open left popup, rune or equipment by mode.
    /// </summary>
    private void OnCloseButtonFromRightDetailPopup()
    {
        if (currentEquipMenuType == EquipmentMenuType.Set)
        {
            rightInventory.ClearSelectItems(true);
            rightRuneInventory.ClearSelectItems(true);
            uiEquipSetList.UpdateArrowForSet(EquipCategory.None, null);
            var popup = GetOpendLeftDetailPopup();
            if (IsRuneMode())
            {
                if (popup != null && popup.isOpened)
                {
                    (popup as RuneDetailPopup).UpdateRuneStat(null);
                }
            }
            else
            {
                if (popup != null && popup.isOpened)
                {
                    popup.UpdateEquipStat(null);
                }
            }
        }
    }

    /// <summary>
    /// Ignored unless takeOn. With an inventory arrow showing, a hero slot was chosen first, so the
    /// item is equipped on that hero directly. Otherwise the left popups close and the hero list
    /// shows arrows at slots of the item's category, waiting for a hero to be picked. The set
    /// popup's condition tween is triggered either way.
    /// </summary>
    private void OnSetEquipFromRightDetailPopup(
        InventoryEquipmentData invenEquipData, bool takeOn)
    {
        if (takeOn)
        {
            if (rightInventory.arrowCategory != EquipCategory.None)
            {
                StartEquipSet(selectInvenCreatureID, invenEquipData.instanceId);
            }
            else
            {
                CloseLeftDetailPopups();
                uiEquipSetList.UpdateArrowForSet((EquipCategory)invenEquipData.data.equipCategory, invenEquipData);
            }

            uiRightDetailWithSetPopup.ActiveuiEquipCondeitionJobTween();
        }
    }
    /// <summary>
    /// Rune form: equips straight away when the rune inventory shows an arrow, otherwise points the
    /// hero list's arrows at the rune's slot.
    /// </summary>
    private void OnSetRuneFromRightDetailPopup(
        InventoryRuneData invenEquipData, bool takeOn)
    {
        if (takeOn)
        {
            if (rightRuneInventory.arrowCategory != RuneCategory.None)
            {
                StartRuneSet(selectInvenCreatureID, invenEquipData.instanceId);
            }
            else
            {
                CloseLeftDetailPopups();
                uiEquipSetList.UpdateArrowForSet((RuneCategory)invenEquipData.data.runeSlot, invenEquipData);
            }

            uiRightDetailWithSetPopup.ActiveuiEquipCondeitionJobTween();
        }
    }
    /// <summary>
    /// Needs both a left (worn) and a right (candidate) popup open; then the given rune is set on
    /// the selected hero.
    /// </summary>
    private void OnChangeRuneFromRightDetailPopup(long equipID)
    {
        var leftPopup = GetOpendLeftDetailPopup();
        if (leftPopup == null)
        {
            return;
        }
        var rightPopup = GetOpendRightDetailPopup();
        if (rightPopup == null)
        {
            return;
        }
        StartRuneSet(selectInvenCreatureID, equipID);
    }
    /// <summary>
    /// Unlike CloseLeftPopups this has no null guard and leaves the divert window open, so it must
    /// only run after CreateEquipPopups.
    /// </summary>
    public void CloseLeftDetailPopups()
    {
        uiLeftDetailPopup.CloseWindow();
        uiLeftDetailWithSetPopup.CloseWindow();
        uiLeftDetailWithPlatinumPopup.CloseWindow();
        uiLeftRuneDetailPopup.CloseWindow();
    }
    /// <summary>
    /// Equipment form of the change handler: both popups must be open before the swap request goes
    /// out.
    /// </summary>
    private void OnChangeEquipFromRightDetailPopup(long equipID)
    {
        var leftPopup = GetOpendLeftDetailPopup();
        if (leftPopup == null)
        {
            return;
        }
        var rightPopup = GetOpendRightDetailPopup();
        if (rightPopup == null)
        {
            return;
        }
        StartEquipSet(selectInvenCreatureID, equipID);
    }
    /// <summary>
    /// Clears the hero list's selection and re-evaluates the right popup so it can leave change
    /// mode.
    /// </summary>
    private void OnCloseButtonFromLeftDetailPopup()
    {
        uiEquipSetList.ClearSelectDisplay();
        if (IsRuneMode())
        {
            OpenRightRuneDetailPopupAsChangeMode();
        }
        else
        {
            OpenRightDetailPopupAsChangeMode();
        }
    }
    #endregion

    /// <summary>
    /// Matches the clicked object against the tabs; clicking the tab that is already on does
    /// nothing.
    /// </summary>
    public void OnClickTab(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        for (int i = 0; i < tabButton.Length; ++i)
        {
            if (tabButton[i].gameObject == go)
            {
                if (tabButton[i].state != ButtonState.On)
                {
                    SelectTab(i);
                }
            }
        }
    }
    #endregion

    #region HudEquip Popup Event

    /// <summary>
    /// Reacts to single-rune inventory events. SetRune plays the equip sound, closes popups and
    /// clears only the inventory arrow so the hero selection stays. RuneSell closes popups. After
    /// disassembly results, badges and the inventory refresh with a new-item tween. A lock change
    /// redraws the hero row if the rune is worn, otherwise the inventory. Expanding a hero button
    /// resets popups, arrows and inventory.
    /// </summary>
    private void OnRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == RuneInventoryEventType.SetRune)
        {
            //착용시 효과음(Confirmed as a Common Sound)
            SoundManager.PlaySFX(UISoundType.EquipSet, gameObject);
            CloseDetailPopup();
            //장비인벤이 직접 업데이트 해주면 장비 선택 안 사라짐
            ClearArrow(false);
            rightRuneInventory.AllUpdateItems();
        }
        else if (invenEvent == RuneInventoryEventType.RuneSell)
        {
            CloseDetailPopup();
        }
        else if (invenEvent == RuneInventoryEventType.CloseDisassemblyResult)
        {
            UpdateNewEquip();
            OpenInventory(selectEquipInstanceID);
            rightRuneInventory.ShowNewRuneTween();
        }
        else if (invenEvent == RuneInventoryEventType.DisAssemblyLock)
        {
            // The rune is used without a null check, so the event's id must still exist in the
            // rune inventory.
            var item = InventoryRuneManager.instance.GetItem(instanceID);
            if (item.isWeared())
            {
                uiEquipSetList.UpdateDisplayAtCreature(item.creatureInstanceID);
            }
            else
            {
                rightRuneInventory.AllUpdateItems();
            }
        }
        else if (invenEvent == RuneInventoryEventType.HeroButtonExpanded)
        {
            CloseDetailPopup();
            ClearArrow();
            rightRuneInventory.AllUpdateItems();
        }
    }
    /// <summary>
    /// Equipment counterpart of OnRuneInventory, adding option change, divert and transcend events.
    /// </summary>
    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == EquipInventoryEventType.SetEquipment)
        {
            //착용시 효과음(Confirmed as a Common Sound)
            SoundManager.PlaySFX(UISoundType.EquipSet, gameObject);
            CloseDetailPopup();
            //장비인벤이 직접 업데이트 해주면 장비 선택 안 사라짐
            ClearArrow(false);
            rightInventory.AllUpdateItems();
        }
        else if (invenEvent == EquipInventoryEventType.OptionChange)
        {
            // After an option change the smelt material counts are redrawn and both selections
            // cleared.
            uiSmeltMaterial.UpdateDisplay(currentShowGrade);
            selectEquipInstanceID = -1;
            selectInvenCreatureID = -1;
        }
        else if (invenEvent == EquipInventoryEventType.DisAssembly)
        {
            CloseDetailPopup();
        }
        else if (invenEvent == EquipInventoryEventType.CloseDisassemblyResult)
        {
            UpdateNewEquip();
            uiSmeltMaterial.UpdateDisplay(currentShowGrade);
            OpenInventory(selectEquipInstanceID);
            rightInventory.ShowNewEquipmentTween();
        }
        else if (invenEvent == EquipInventoryEventType.DisAssemblyLock)
        {
            var item = InventoryEquipmentManager.instance.GetItem(instanceID);
            if (item.isWeared())
            {
                uiEquipSetList.UpdateDisplayAtCreature(item.creatureInstanceID);
            }
            else
            {
                rightInventory.AllUpdateItems();
            }
        }
        else if (invenEvent == EquipInventoryEventType.CompleteDivertDetail)
        {
            CloseDetailPopup();
            OpenInventory(selectEquipInstanceID);
        }
        else if (invenEvent == EquipInventoryEventType.CompleteDivertDirection)
        {
            //201103 이연출 끝나면 따로 호출
            rightInventory.ShowNewEquipmentTween();
            // The end of the divert direction reuses the compose-complete refresh for that item.
            OnCompleteEquipComose(instanceID);
        }
        else if (invenEvent == EquipInventoryEventType.OpenDivert)
        {
            UpdateNewEquip();
            CloseDetailPopup();
            InventoryEquipmentData invenEquipData = InventoryEquipmentManager.instance.GetItem(instanceID);
            if (invenEquipData == null)
            {
                Debug.LogError("Not exist inventory equipment of instanceID : " + instanceID);
                return;
            }
            // The divert window is opened and returned in one call, then shown the chosen set
            // item.
            EquipmentDivertGUI divertpopup = GUIManager.instance.OpenAndReturnWindow(WindowType.EquipmentDivert) as EquipmentDivertGUI;
            divertpopup.DisplaySetEquipments(invenEquipData);
        }
        else if (invenEvent == EquipInventoryEventType.OpenTranscendPopup)
        {
            CloseDetailPopup();
            var invenEquipData = InventoryEquipmentManager.instance.GetItem(instanceID);
            if (invenEquipData == null)
            {
                Debug.LogError("Not exist inventory equipment of instanceID : " + instanceID);
                return;
            }
            // The mode is set to Transcend before OpenInventory, so the inventory re-inits with
            // this item as the base. The hero row that wears it is redrawn too.
            currentEquipMenuType = EquipmentMenuType.Transcend;
            OpenInventory(instanceID);
            var popup = GUIManager.instance.OpenAndReturnWindow(WindowType.EquipmentTranscend) as EquipmentTranscendPopupGUI;
            popup.UpdateDisplay(invenEquipData);
            uiEquipSetList.UpdateDisplayAtCreature(invenEquipData.creatureInstanceID);
        }
        else if (invenEvent == EquipInventoryEventType.CloseTranscendPopup)
        {
            OpenEquipSetPopup();
        }
        else if (invenEvent == EquipInventoryEventType.ChoiceTranscendItem)
        {
            // Choosing a different transcend base re-inits the inventory around that base.
            currentEquipMenuType = EquipmentMenuType.Transcend;
            OpenInventory(instanceID);
        }
        else if (invenEvent == EquipInventoryEventType.HeroButtonExpanded)
        {
            CloseDetailPopup();
            ClearArrow();
            rightInventory.AllUpdateItems();
        }
    }

    /// <summary>
    /// Multiple-equip result (set group equip); on success it refreshes like a single equip.
    /// </summary>
    private void OnMultipleEquipInventory(MultipleEquipInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess,
        List<long> creatureInstanceIdList)
    {
        if (invenEvent == MultipleEquipInventoryEventType.SetEquipment)
        {
            //착용시 효과음(Confirmed as a Common Sound)
            SoundManager.PlaySFX(UISoundType.EquipSet, gameObject);
            CloseDetailPopup();
            //장비인벤이 직접 업데이트 해주면 장비 선택 안 사라짐
            ClearArrow(false);
            rightInventory.AllUpdateItems();
        }
    }

    /// <summary>
    /// Runs when a compose effect finishes. It refreshes the new badges, re-inits the inventory for
    /// the current mode using the base id, clears selection, redraws, and resets the scroll
    /// position to the current entry.
    /// </summary>
    private void OnCompleteEquipComose(long baseEquipID)
    {
        UpdateNewEquip();

        InitInventoryAsCurrentEquipMenuType(baseEquipID);
        if (IsRuneMode())
        {
            rightRuneInventory.ClearSelectAndImpossible();
            rightRuneInventory.UpdateForce();
            rightRuneInventory.ResetPositionAtCurrent();
        }
        else
        {
            rightInventory.ClearSelectAndImpossible();
            rightInventory.UpdateForce();
            rightInventory.ResetPositionAtCurrent();
        }
    }

    /// <summary>
    /// Toggle used by the function windows' base slot: an open left popup is closed, otherwise the
    /// base item opens as a compose-base preview. Ignored in Set mode.
    /// </summary>
    private void OnLeftDetailPopupOnlyInfo(long baseEquipID)
    {
        if (currentEquipMenuType == EquipmentMenuType.Set)
        {
            return;
        }

        var detailPopup = GetOpendLeftDetailPopup();
        if (detailPopup != null && detailPopup.isOpened)
        {
            detailPopup.CloseWindow();
        }
        else
        {
            OpenLeftDetailPopup(baseEquipID, EquipmentDetailPopupType.EquipmentCompose_Base);
        }
    }

    private void OnMultipleRuneInventory(MultipleRuneInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess,
       List<long> creatureInstanceIdList)
    {
        if (invenEvent == MultipleRuneInventoryEventType.SetMultipleRune)
        {
            //착용시 효과음(Confirmed as a Common Sound)
            SoundManager.PlaySFX(UISoundType.EquipSet, gameObject);
            CloseDetailPopup();
            //장비인벤이 직접 업데이트 해주면 장비 선택 안 사라짐
            ClearArrow(false);
            rightRuneInventory.AllUpdateItems();
        }
    }
    /// <summary>
    /// Called when a hero's rune slot is clicked. Outside Set mode, or for the None category, it
    /// only closes the left side. A selected slot holding a rune shows that rune on the left. An
    /// empty slot points the rune inventory's arrow at the category for that hero, and if nothing
    /// fits it clears and shows NeedSetRune. Deselecting clears the inventory arrow and the left
    /// side.
    /// </summary>
    private void OnLeftRuneDetailPopup(long baseEquipID, bool isSelect, long creatureID, RuneCategory category)
    {
        isConfirmSetEquipPrecondition = false;

        if ((currentEquipMenuType != EquipmentMenuType.Set) || category == RuneCategory.None)
        {
            CloseLeftDetailPopups();
            return;
        }
        selectInvenCreatureID = creatureID;

        if (isSelect)
        {
            InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
            if (Global.IsValidValue(baseEquipID))
            {
                ClearArrow(false);
                OpenLeftDetailPopup(baseEquipID, EquipmentDetailPopupType.EquipmentSet_Hero);
            }
            else
            {
                bool result = rightRuneInventory.SetArrowAsCategory(category, invenCreatureData.dataId);
                if (result)
                {
                    rightRuneInventory.UpdateForce();
                }
                else
                {
                    ClearArrow();
                    AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedSetRune);
                }
            }
        }
        else
        {
            if (rightRuneInventory.arrowCategory != RuneCategory.None)
            {
                ClearArrow(false);
            }
            CloseLeftDetailPopups();
        }
    }
    /// <summary>
    /// Equipment form of the slot handler. Occupied slots show their item on the left; empty slots
    /// aim the inventory arrow at the category, and if nothing fits it clears and alerts
    /// NeedSetEquipment.
    /// </summary>
    private void OnLeftDetailPopup(long baseEquipID, bool isSelect, long creatureID, EquipCategory category)
    {
        isConfirmSetEquipPrecondition = false;

        if ((currentEquipMenuType != EquipmentMenuType.Set) || category == EquipCategory.None)
        {
            CloseLeftDetailPopups();
            return;
        }
        selectInvenCreatureID = creatureID;

        if (isSelect)
        {
            InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
            if (Global.IsValidValue(baseEquipID))
            {
                ClearArrow(false);
                OpenLeftDetailPopup(baseEquipID, EquipmentDetailPopupType.EquipmentSet_Hero);
            }
            else
            {
                bool result = rightInventory.SetArrowAsCategory(category, invenCreatureData.dataId);
                if (result)
                {
                    rightInventory.UpdateForce();
                }
                else
                {
                    ClearArrow();
                    AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedSetEquipment);
                }
            }
        }
        else
        {
            if (rightInventory.arrowCategory != EquipCategory.None)
            {
                ClearArrow(false);
            }
            CloseLeftDetailPopups();
        }
    }

    /// <summary>
    /// Arrow click in the hero list. A cleared arrow resets the list and popups. Otherwise an empty
    /// slot (invalid equipID) equips the item chosen earlier in the inventory, while an occupied
    /// slot shows its item on the left, which puts the right popup into change mode.
    /// </summary>
    private void OnSetMenuSetEquip(long creatureID, long equipID, bool isArrow)
    {
        if (!isArrow)
        {
            uiEquipSetList.UpdateArrowForSet(EquipCategory.None, null);
            uiEquipSetList.ClearSelectDisplay();
            CloseDetailPopup();
        }
        else
        {
            selectInvenCreatureID = creatureID;
            if (Global.IsInvalidValue(equipID))
            {
                StartEquipSet(creatureID, selectEquipInstanceID);
            }
            else
            {
                OpenLeftDetailPopup(equipID, EquipmentDetailPopupType.EquipmentSet_Hero);
            }
        }
    }
    /// <summary>
    /// Rune form of the arrow handler. OpenLeftDetailPopup(long) picks the rune popup by mode, so
    /// occupied rune slots show their rune.
    /// </summary>
    private void OnSetMenuSetRune(long creatureID, long equipID, bool isArrow)
    {
        if (!isArrow)
        {
            uiEquipSetList.UpdateArrowForSet(EquipCategory.None, null);
            uiEquipSetList.ClearSelectDisplay();
            CloseDetailPopup();
        }
        else
        {
            selectInvenCreatureID = creatureID;
            if (Global.IsInvalidValue(equipID))
            {
                StartRuneSet(creatureID, selectEquipInstanceID);
            }
            else
            {
                OpenLeftDetailPopup(equipID, EquipmentDetailPopupType.EquipmentSet_Hero);
            }
        }
    }

    /// <summary>
    /// Picks the back-transfer type from two facts: whether the menu was entered with a back
    /// target, and whether rune mode is on. Example: no back target in rune mode gives
    /// FromRuneEquipMenuToHeroMenu.
    /// </summary>
    private void OnSelectHero(long cretureID)
    {
        selectInvenCreatureID = cretureID;

        if (backMenuType == EquipmentMenuTransferType.None)
        {
            if (IsRuneMode())
            {
                EventGenerator.instance.UpdateEquipmentMenuBack(EquipmentMenuTransferType.FromRuneEquipMenuToHeroMenu);
            }
            else
            {
                EventGenerator.instance.UpdateEquipmentMenuBack(EquipmentMenuTransferType.FromEquipMenuToHeroMenu);
            }
        }
        else
        {
            if (IsRuneMode())
            {
                EventGenerator.instance.UpdateEquipmentMenuBack(EquipmentMenuTransferType.FromRuneEquipMenuToHeroRune);
            }
            else
            {
                EventGenerator.instance.UpdateEquipmentMenuBack(EquipmentMenuTransferType.FromEquipMenuToHeroEquip);
            }
        }
    }

    /// <summary>
    /// Tells the player the equipment's belonging cannot be changed.
    /// </summary>
    private void NotyDestoryEquip()
    {
        AlarmManager.instance.AlarmClientMessage(ClientMessage.EquipDontChangeBelong);
    }

    /// <summary>
    /// Stops silently unless both the rune and the hero exist. While the tutorial holds a server
    /// reward, the tutorial's set direction runs instead of a network request.
    /// </summary>
    private void StartRuneSet(long creatureID, long runeID)
    {
        var inve = InventoryRuneManager.instance.GetItem(runeID);
        var crea = InventoryCreatureManager.instance.GetItem(creatureID);
        if (inve == null || crea == null)
        {
            return;
        }

        if (TutorialManager.instance.serverReward != null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            TutorialManager.instance.DirectionSetEquipment();
        }
        else
        {
            NetworkManager.instance.SendSetRune(creatureID, runeID);
        }
    }

    /// <summary>
    /// Equips after a chain of gates, each of which may stop with a message or a confirm box. First
    /// comes the set precondition, which can be accepted once through the flag. Then a worn belong
    /// or secret-grade item in the same category and grade blocks the equip when the shop row for
    /// the new item's unset count has a gold price. Last, a belong item either equips, asks about
    /// its set group or asks to confirm the belong cost. Other items go to the tutorial or the
    /// network.
    /// </summary>
    private void StartEquipSet(long creatureID, long equipID)
    {
        InventoryEquipmentData invenEquipmentData = InventoryEquipmentManager.instance.GetItem(equipID);
        InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(creatureID);
        if (invenEquipmentData == null || invenCreatureData == null)
        {
            return;
        }

        if (invenEquipmentData.isSetEquip())
        {
            //세트아이템 전제조건 불만족
            SetItemTable setEquipData = SetItemTableManager.instance.GetDataByIdAndCount(invenEquipmentData.data.setgroupid, 2);
            EffectConditionType precondType = (EffectConditionType)(byte)setEquipData.setPreconditionid;
            // The OK button of this box retries through
            // OnConfirmSetWithSetEquipmentNotPrecondition with the stored selection, not with this
            // call's arguments.
            if (isConfirmSetEquipPrecondition == false && GameRule.IsPreconditionPassedForBonusEffect(invenCreatureData, precondType, setEquipData.preconValue2) == false)
            {
                //세트아이템을 착용할 수 없습니다. 세트옵션을 착용할 수 없습니다.
                string messageText = string.Empty;
                if (precondType == EffectConditionType.CasterCreature)
                {
                    var creatureData = CreatureDataManager.GetData(setEquipData.preconValue2);
                    // For a creature-specific precondition the required creature's name fills both
                    // format slots of the error string.
                    messageText = string.Format(StringTableManager.GetStringAtValue(setEquipData.errerstringid), creatureData.name, creatureData.name);
                }
                else
                {
                    messageText = StringTableManager.GetStringAtValue(setEquipData.errerstringid);
                }

                MessageBoxData precondData = new MessageBoxData();
                precondData.messageText = messageText;
                precondData.OnResultHandler += OnConfirmSetWithSetEquipmentNotPrecondition;
                precondData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
                MessageBoxManager.instance.RequestOpen(ref precondData);
                return;
            }
        }

        var sameCateEquipementData = invenCreatureData.GetEquipment((EquipCategory)invenEquipmentData.data.equipCategory,
            invenEquipmentData.data.equipGrade);
        if (sameCateEquipementData != null)
        {
            if (sameCateEquipementData.isBelong() || (sameCateEquipementData.isSetEquip() && sameCateEquipementData.data.secretegrade != 0))
            {
                ShopData newEquipShopData = ShopDataManager.instance.GetDataWithEquipUnSetCount(invenEquipmentData.unSetCount);
                if (newEquipShopData != null && newEquipShopData.goldPrice > 0)
                {
                    NotyDestoryEquip();
                    return;
                }
            }
        }

        if (invenEquipmentData.isBelong())
        {
            ShopData shopData = ShopDataManager.instance.GetDataWithEquipUnSetCount(invenEquipmentData.unSetCount);
            // A belong item with no priced shop row can be equipped without the belong-cost
            // confirmation.
            if (shopData == null || shopData.goldPrice <= 0)
            {
                // 세트사용중인 아이템이 없을 경우
                InventoryEquipmentData[] creatureEquipments = invenCreatureData.GetAllEquipment();
                // Array.Find returns null when the hero wears nothing of this item's grade, which
                // opens the set-group prompt.
                if (System.Array.Find(creatureEquipments, (e) => { return (e != null ? (e.data.equipGrade == invenEquipmentData.data.equipGrade) : false); }) == null)
                {
                    // Looks for any other inventory item of the same set group; finding one
                    // triggers the set-group prompt.
                    InventoryEquipmentData belongEquipmentData = InventoryEquipmentManager.instance.items.Find((e) => e.instanceId != invenEquipmentData.instanceId && e.data.setgroupid == invenEquipmentData.data.setgroupid);
                    if (belongEquipmentData != null)
                    {
                        // 세트그룹에 속한 아이템의 착용 확인 메세지
                        string messageText = StringTableManager.GetStringAtValue(9587);

                        MessageBoxData groupSetData = new MessageBoxData();
                        groupSetData.messageText = messageText;
                        groupSetData.OnResultHandler += OnConfirmSetWithSetGroup;
                        groupSetData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
                        MessageBoxManager.instance.RequestOpen(ref groupSetData);
                        return;
                    }
                }

                // 착용
                NetworkManager.instance.SendSetEquipment(creatureID, equipID);
            }
            else
            {
                string messageText = StringTableManager.GetString(ClientMessage.ConfirmEquipSetWithBelong);

                MessageBoxData data = new MessageBoxData();
                data.messageText = messageText;
                data.OnResultHandler += OnConfirmSetWithBelong;
                data.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
                MessageBoxManager.instance.RequestOpen(ref data);
            }
        }
        else
        {
            if (TutorialManager.instance.serverReward != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
                TutorialManager.instance.DirectionSetEquipment();
            }
            else
            {
                NetworkManager.instance.SendSetEquipment(creatureID, equipID);
            }
        }
    }

    /// <summary>
    /// Runs only on OK with both popups open. The shop row is taken from the left (worn) item's
    /// unset count, and when that price can be paid, the right item is equipped with the paid flag
    /// and the shop id as an uppercase hexadecimal string.
    /// </summary>
    private void SwapEquippedSetEquipForNoneSet(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
        {
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        var rightPopup = GetOpendRightDetailPopup();
        var leftPopup = GetOpendLeftDetailPopup();
        if (rightPopup != null && rightPopup.isOpened
            && leftPopup != null && leftPopup.isOpened)
        {
            var shopData = ShopDataManager.instance.GetDataWithEquipUnSetCount(leftPopup.invenEquipData.unSetCount);
            if (ShopManager.instance.IsEnablePurchasePrice(shopData))
            {
                NetworkManager.instance.SendSetEquipment(selectInvenCreatureID,
                    rightPopup.invenEquipData.instanceId, true, shopData.shopId.ToString("X"));
            }
        }
    }
    #endregion
    #endregion

    #region Functions
    /// <summary>
    /// Closes the detail popups without clearing the selection ids, then scrolls the hero list so
    /// this hero is first.
    /// </summary>
    public void FocusCreature(long creatureInstanceId)
    {
        ClosePopupWindow();
        uiEquipSetList.MoveAtFirst(creatureInstanceId);
    }

    /// <summary>
    /// Shows an inventory item in the right popup; an unknown id just leaves the right side closed.
    /// </summary>
    public void FocusEquipment(long equipmentInstanceId)
    {
        ClosePopupWindow();
        OpenRightDetailPopup(equipmentInstanceId, EquipmentDetailPopupType.EquipmentSet_Inventory);
    }
    #endregion

    #region DetailEquipmentPopup Event
    /// <summary>
    /// Cancel returns to the Set screen. OK marks the precondition as accepted and retries the
    /// equip with the stored hero and item ids.
    /// </summary>
    private void OnConfirmSetWithSetEquipmentNotPrecondition(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
        {
            OpenEquipSetPopup();
            return;
        }

        isConfirmSetEquipPrecondition = true;
        StartEquipSet(selectInvenCreatureID, selectEquipInstanceID);
    }

    /// <summary>
    /// Cancel still equips only the chosen item. OK also gathers, for each of categories 1 to 3
    /// other than the chosen item's, the same-group item with the highest enchant count, and sends
    /// them all in one request. Example: a chosen category 2 item pulls the best category 1 and 3
    /// pieces.
    /// </summary>
    private void OnConfirmSetWithSetGroup(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
        {
            NetworkManager.instance.SendSetEquipment(selectInvenCreatureID, selectEquipInstanceID);
            return;
        }

        List<long> equipInstanceIdList = new List<long>();
        equipInstanceIdList.Add(selectEquipInstanceID);
        InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
        InventoryEquipmentData invenEquipmentData = InventoryEquipmentManager.instance.GetItem(selectEquipInstanceID);
        if (invenCreatureData != null && invenEquipmentData != null)
        {
            for (int category = 1; category <= 3; category++)
            {
                if (category == invenEquipmentData.data.equipCategory)
                    continue;

                List<InventoryEquipmentData> list = InventoryEquipmentManager.instance.items.FindAll(
                    (e) => e.data.setgroupid == invenEquipmentData.data.setgroupid && e.data.equipCategory == category
                    );
                // Sorting by descending enchant count puts the strongest candidate at index 0.
                list.Sort((e1, e2) => e2.enchantCount.CompareTo(e1.enchantCount));
                if (list != null && list.Count > 0)
                    equipInstanceIdList.Add(list[0].instanceId);
            }
        }

        NetworkManager.instance.SendSetEquipmentList(selectInvenCreatureID, equipInstanceIdList);
    }

    /// <summary>
    /// OK equips the stored belong item, and Cancel returns to the Set screen.
    /// </summary>
    private void OnConfirmSetWithBelong(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
        {
            OpenEquipSetPopup();
            return;
        }

        NetworkManager.instance.SendSetEquipment(selectInvenCreatureID, selectEquipInstanceID);
    }
    #endregion

    #region Popup Event
    /// <summary>
    /// A function window starting its compose closes the detail popups and clears the selection
    /// ids.
    /// </summary>
    private void OnEquipmentComposeStart()
    {
        CloseDetailPopup();
    }

    private void OnRuneComposeStart()
    {
        CloseDetailPopup();
    }
    #endregion

    #region Transfer Methods
    /// <summary>
    /// Handles menu transfer requests. None closes the menu to the lobby from Set mode, or returns
    /// to Set from a function mode. The hero-bound types close this window and open the hero info
    /// window on the matching tab. They stop early when no selected hero exists, and several record
    /// where back should lead afterwards.
    /// </summary>
    private void OnEquipmentMenuTrasnfer(EquipmentMenuTransferType type)
    {
        if (type == EquipmentMenuTransferType.None)
        {
            if (currentEquipMenuType == EquipmentMenuType.Set)
            {
                CloseWindow();
                backMenuType = EquipmentMenuTransferType.None;
                // The hero info window is created before it is fetched, so the cast below gets an
                // instance.
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
                HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
                heroinfowindow.SetBackMenu(HeroInfoMenuTrasnferType.None);
                GUIManager.instance.OpenWindow(WindowType.MainLobby);
            }
            else
            {
                OpenEquipSetPopup();
            }
        }
        else if (type == EquipmentMenuTransferType.FromHeroMenuToEquipMenu)
        {
            CloseWindow();
            HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            heroinfowindow.OpenWindow();
            heroinfowindow.OpenMenu(HeroMenuType.Equipment);
        }
        else if (type == EquipmentMenuTransferType.FromEquipMenuToHeroEquip)
        {
            InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
            if (invenCreatureData == null)
            {
                return;
            }
            CloseWindow();
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
            HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            heroinfowindow.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToEquipmentMenu);
            heroinfowindow.OpenWindow();
            heroinfowindow.OnSelectItemAtInvenData(invenCreatureData, HeroMenuType.Equipment);
            backMenuType = EquipmentMenuTransferType.FromEquipMenuToHeroEquip;
        }
        else if (type == EquipmentMenuTransferType.FromEquipMenuToHeroMenu)
        {
            InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
            if (invenCreatureData == null)
            {
                return;
            }
            CloseWindow();
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
            HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            heroinfowindow.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToEquipmentMenu);
            heroinfowindow.OpenWindow();
            heroinfowindow.OnSelectItemAtInvenData(invenCreatureData, HeroMenuType.DetailStat);
            // Heading to the hero stat view records FromLobbyToEquipMenu as the back target.
            backMenuType = EquipmentMenuTransferType.FromLobbyToEquipMenu;
        }
        else if (type == EquipmentMenuTransferType.FromHeroRuneMenuToEquipMenu)
        {
            CloseWindow();
            HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            heroinfowindow.OpenWindow();
            heroinfowindow.OpenMenu(HeroMenuType.Rune);
        }
        else if (type == EquipmentMenuTransferType.FromRuneEquipMenuToHeroRune)
        {
            InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
            if (invenCreatureData == null)
            {
                return;
            }
            CloseWindow();
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
            HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            heroinfowindow.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToRuneMenu);
            heroinfowindow.OpenWindow();
            heroinfowindow.OnSelectItemAtInvenData(invenCreatureData, HeroMenuType.Rune);
            backMenuType = EquipmentMenuTransferType.FromRuneEquipMenuToHeroRune;
        }
        else if (type == EquipmentMenuTransferType.FromRuneEquipMenuToHeroMenu)
        {
            InventoryCreatureData invenCreatureData = InventoryCreatureManager.instance.GetItem(selectInvenCreatureID);
            if (invenCreatureData == null)
            {
                return;
            }
            CloseWindow();
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
            HeroInfoMenuGUISeason2 heroinfowindow = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            heroinfowindow.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToRuneMenu);
            heroinfowindow.OpenWindow();
            heroinfowindow.OnSelectItemAtInvenData(invenCreatureData, HeroMenuType.DetailStat);
            backMenuType = EquipmentMenuTransferType.FromLobbyToEquipMenu;
        }
    }
    #endregion

    #region Close Popup Methods
    /// <summary>
    /// Both branches reset the lord info bar. Outside Set mode the close button only returns to the
    /// hero list screen. In Set mode it emits the stored back target and then clears it.
    /// </summary>
    private void OnCloseButtonPressed()
    {
        LordInfoGUI lordInfoPopup = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
        if (IsRuneMode())
        {
            lordInfoPopup.InitAsMenu(MenuType.EquipmentMenu);
            if (currentEquipMenuType != EquipmentMenuType.Set)
            {
                OpenEquipSetListCurrent();
                return;
            }
            EventGenerator.instance.UpdateEquipmentMenuBack(backMenuType);
            backMenuType = EquipmentMenuTransferType.None;
        }
        else
        {
            lordInfoPopup.InitAsMenu(MenuType.EquipmentMenu);
            if (currentEquipMenuType != EquipmentMenuType.Set)
            {
                OpenEquipSetListCurrent();
                return;
            }
            EventGenerator.instance.UpdateEquipmentMenuBack(backMenuType);
            backMenuType = EquipmentMenuTransferType.None;
        }
    }

    /// <summary>
    /// Phone back key registered through InputController in OnEnable.
    /// </summary>
    private void OnCloseButtonPressedOnPhone(GameObject go)
    {
        OnCloseButtonPressed();
    }
    /// <summary>
    /// Closes the function windows and this menu, then opens the main lobby. When the menu was
    /// entered from the hero menu, the hero window's back target is cleared so it does not return
    /// here. The dungeon GUI's current id and the back target are reset.
    /// </summary>
    public void OnHomeButtonPressed()
    {
        GUIManager.instance.CloseWindow(WindowType.RuneGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentGradeUp);
        GUIManager.instance.CloseWindow(WindowType.EquipmentSmelt);
        GUIManager.instance.CloseWindow(WindowType.EquipmentOptionChange);
        CloseWindow();

        GUIManager.instance.OpenWindow(WindowType.MainLobby);

        if (backMenuType == EquipmentMenuTransferType.FromHeroMenuToEquipMenu)
        {
            HeroInfoMenuGUISeason2 heroInfoMenu = (HeroInfoMenuGUISeason2)GUIManager.instance.GetWindow(WindowType.HeroInfo);
            if (heroInfoMenu != null)
            {
                heroInfoMenu.SetBackMenu(HeroInfoMenuTrasnferType.None);
            }
        }

        GUIManager.instance.dungeonGUIManager.resetCurrentID();

        backMenuType = EquipmentMenuTransferType.None;
    }

    /// <summary>
    /// Full inventory refresh used while a tutorial runs.
    /// </summary>
    public void UpdateInventoryOnTutorial()
    {
        rightInventory.AllUpdateItems(true);
    }

    /// <summary>
    /// Closes both popup sides but, unlike CloseDetailPopup, keeps the selected item and hero ids.
    /// </summary>
    public void ClosePopupWindow()
    {
        CloseRightPopups();
        CloseLeftPopups();
    }
    #endregion

    #region Other Methods
    private void OnTipButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // The tip page follows the mode: rune help in rune mode, enchant help otherwise.
        if (IsRuneMode())
        {
            TipURLManager.instance.OpenWebByTipURL(TipURLType.HeroRune);
        }
        else
        {
            TipURLManager.instance.OpenWebByTipURL(TipURLType.EquipmentEnchant);
        }
    }

    /// <summary>
    /// Requests at most one tutorial per open: the divert tutorial once the equipment tutorial is
    /// cleared and divert is not, otherwise the transcend tutorial if it is not cleared yet.
    /// </summary>
    private void ExecuteEquipmentTutorial()
    {
        if (TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.Equipment) &&
            !TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.EquipDivert))
        {
            TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.EquipDivert);
        }
        else if (!TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.EquipTranscend))
        {
            TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.EquipTranscend);
        }
    }

    /// <summary>
    /// zoom 관련 설정
    /// </summary>
    public void WindowZoomInit()
    {
        // Does nothing without a zoom parent. Otherwise it anchors the zoom sprite to the GUI
        // camera object found by hierarchy path.
        if (uiSpriteZoomParent != null)
            uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
    }

    /// <summary>
    /// Maps a tutorial phase to the button the tutorial should highlight, and registers it only if
    /// the object exists and is active. Some phases pick between the plain and set popup by which
    /// is open. Reading uiGradeUPPopup or uiDisAssemblyPopup here creates that window if it does
    /// not exist yet.
    /// </summary>
    public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int dataID)
    {
        GameObject go = null;
        switch (uiType)
        {
            case TutorialUIBtnPhase.EquipSelectRightFirstItem:
                if (rightInventory != null)
                    go = rightInventory.equipItemObj;
                break;
            case TutorialUIBtnPhase.EquipRightSetGearButton:
                if (uiRightDetailPopup != null)
                {
                    // 적용하고자 하는 영웅 CreatureID를 기준으로 현재 보유중인 영웅 데이터 검색
                    InventoryCreatureData invenCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(dataID);
                    if (invenCreature != null)
                    {
                        // 위아래 팝업의 적용하고자 하는 영웅 CreatureID를 기준으로 현재 보유중인 영웅 데이터  강조
                        uiEquipSetList.MoveAtFirst(invenCreature.instanceId);
                    }

                    // 적용버튼 강조
                    go = (uiRightDetailPopup.isOpened == true ? uiRightDetailPopup.uiEquipSetButtonObj : uiRightDetailWithSetPopup.uiEquipSetButtonObj);
                }
                break;
            case TutorialUIBtnPhase.EquipLeftForceButton:
                if (uiLeftDetailPopup != null)
                    go = (uiLeftDetailPopup.isOpened == true ? uiLeftDetailPopup.uiEquipEnchantUPButtonObj : uiLeftDetailWithSetPopup.uiEquipEnchantUPButtonObj);
                break;
            case TutorialUIBtnPhase.EquipFirstItemInCharacterInven:
                if (uiEquipSetList != null)
                    go = uiEquipSetList.GetFirstItemInCharacterInvenObj;
                break;
            case TutorialUIBtnPhase.EquipReFirstItemInCharacterInven:
                if (uiEquipSetList != null)
                {
                    if (uiEquipSetList.IsEquipWeapone)
                        go = uiEquipSetList.GetFirstItemInCharacterInvenObj;
                }
                break;
            case TutorialUIBtnPhase.EquipRealForceButton:
                if (uiGradeUPPopup != null)
                    go = uiGradeUPPopup.uiGradeUPButtonObj;
                break;
            case TutorialUIBtnPhase.LobbyButtonInEquipMenu:
                //로비버튼 활성화 (default hide)
                LordInfoGUI lordInfoPopup = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
                // The home button is hidden by default in this menu, so it is switched on for the
                // tutorial to point at.
                go = lordInfoPopup.uiHomeButton.gameObject;
                if (go != null && !go.activeSelf)
                    go.SetActive(true);
                break;
            case TutorialUIBtnPhase.EquipRightDivertButton:
                go = (uiRightDetailWithSetPopup.isOpened == true ? uiRightDetailWithSetPopup.divertGo : null);
                break;
            case TutorialUIBtnPhase.EquipmentExtractButton:
                go = uiDisAssembleButton.gameObject;
                break;
            case TutorialUIBtnPhase.EquipmentExtractPopupButton:
                go = uiDisAssemblyPopup.popUpOkGo;
                break;
            case TutorialUIBtnPhase.EquipRightTranscendButton:
                go = (uiRightDetailWithSetPopup.isOpened ? uiRightDetailWithSetPopup.transcendGo : null);
                break;
        }

        if (go != null && go.activeSelf == true)
            evnetbtn.SetEventGameObject(go, go.transform.parent, -1);
    }

    /// <summary>
    /// Public entry that behaves exactly like pressing the home button.
    /// </summary>
    public void CloseEquipMenu()
    {
        OnHomeButtonPressed();
    }

    /// <summary>
    /// Only stores the grade. The tabs, smelt display and inventory are not redrawn until a later
    /// UpdateDisplay or tab change.
    /// </summary>
    public void SetUpdateCurrentShowGrade(int grade)
    {
        currentShowGrade = grade;
    }
    #endregion
}
