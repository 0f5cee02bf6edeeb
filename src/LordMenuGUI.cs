/*
 * Runs the lord menu window. Three tab buttons switch between the info panel and the mastery
 * panel, and the point labels show spendable points once levels reserved in
 * LordMasteryUpgradeController are subtracted. The lord appears either as a 2D illustration or as
 * the lord model, reparented under uiLordPrefabParent, where dragging turns it. Enabling the
 * window opens the LordInfo window and routes its close and home buttons to OnCloseButtonsPressed,
 * which resets the controller, sends the model back to its parent and opens the main lobby.
 * EventGenerator handlers keep labels and illustration in step with mastery, lord-point and
 * costume events.
 */
using UnityEngine;

public class LordMenuGUI : WindowGUI
{
	[SerializeField]
    SpriteOnOff uiLordInfoButton;
    [SerializeField]
    SpriteOnOff uiBattleMasteryButton;
    [SerializeField]
    SpriteOnOff uiSupportMasteryButton;

    [SerializeField]
    LordInfoMenuGUI uiLordInfoMenu;
    [SerializeField]
    LordInfoMasteryGUI uiMastery;

    /// <summary>
    /// Both arrays of each pair show the same value; UpdateMasteryPoint writes every element.
    /// </summary>
    [SerializeField]
    UILabel[] uiBattleMasteryPoints = new UILabel[2];
    [SerializeField]
    UILabel[] uiSupportMasteryPoints = new UILabel[2];

    [SerializeField]
    UIButton uiLordMasteryPurchase;

    [SerializeField]
    UISprite uiLordIllust;

	[SerializeField]
	BigIllustPopup uiBigIllustPopup;
	
	[SerializeField]
    GameObject uiLordPrefabParent;
    [SerializeField]
    GameObject uiLordTouchBox;

	[SerializeField]
	SpriteOnOff	ui3DIllustChange;

    /// <summary>
    /// Index 0 marks the battle tab and index 1 the support tab; OpenWindow sets each from whether
    /// points remain, and opening that tab clears it.
    /// </summary>
    [SerializeField]
    GameObject[] uiTabNewMark = new GameObject[2];
	[SerializeField]
	protected UISprite		_uiSpriteZoomParent;

    /// <summary>
    /// Set only in UpdateLordPrefab; while null, touches do nothing and OnEnable hides the touch
    /// box.
    /// </summary>
    GameObject lordPrefab;

	protected override WindowType windowType { get { return WindowType.LordMenu; } }
	protected UISprite uiSpriteZoomParent { get { return _uiSpriteZoomParent; } }
	
    /// <summary>
    /// Labels and click handlers are wired once here and removed in OnDestroy, so they persist
    /// across enable and disable; only the OnLordInfo handler follows OnEnable and OnDisable.
    /// </summary>
    protected override void Awake()
    {
        uiLordMasteryPurchase.titleText = StringTableManager.GetString(UIText.LordMasteryPurchaseTitle);

        uiLordInfoButton.SetLabel(StringTableManager.GetString(UIText.CommonInfo));
        uiBattleMasteryButton.SetLabel(StringTableManager.GetString(UIText.LordMenuBattleMastery));
        uiSupportMasteryButton.SetLabel(StringTableManager.GetString(UIText.LordMenuSupportMastery));

        EventGenerator.instance.OnUpdateMasteryController += OnUpdateMastery;
        EventGenerator.instance.OnCostume += OnCostumeEvent;

        UIEventListener.Get(uiBattleMasteryButton.gameObject).onClick += OnBattleMasteryButtonsPressed;
        UIEventListener.Get(uiSupportMasteryButton.gameObject).onClick += OnUtilMasterylButtonsPressed;
        UIEventListener.Get(uiLordInfoButton.gameObject).onClick += OnLordInfoButtonsPressed;

        UIEventListener.Get(uiLordMasteryPurchase.gameObject).onClick += OnClickLordMasteryPurchase;
        UIEventListener.Get(uiLordIllust.gameObject).onClick += OnLordILlustPressed;

        UIEventListener.Get(uiLordTouchBox).onClick += OnLordTouch;
        UIEventListener.Get(uiLordTouchBox).onDrag += OnLordDrag;

        UIEventListener.Get(ui3DIllustChange.gameObject).onClick += On3DIllustChangeButton;
    }

    protected override void OnEnable()
    {
        EventGenerator.instance.OnLordInfo += OnUpdateLordInfo;

		// The LordInfo window is opened alongside this one and set up as the lord menu frame;
		// OnDisable closes it again.
		LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfo.OpenWindow();
		lordInfo.InitAsMenu(MenuType.LordMenu);

		// Both the close and home buttons of LordInfo lead to OnCloseButtonsPressed, and OnDisable
		// removes both.
		lordInfo.AddOnCloseButtonInLordInfoEvent(OnCloseButtonsPressed);
        lordInfo.OnHomeButtonInLordInfoEvent += OnCloseButtonsPressed;

        // The touch box is enabled only if a model was attached on an earlier visit.
        uiLordTouchBox.SetActive(lordPrefab != null);
		
		WindowZoomInit();
    }

    protected override void OnDisable()
    {
        EventGenerator.instance.OnLordInfo -= OnUpdateLordInfo;

		// During teardown the GUI manager may be gone; the lord-info handler has already been
		// removed by then.
		if(GUIManager.instance == null) {
			return;
		}
		
        LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfo != null)
        {
            lordInfo.CloseWindow();
            lordInfo.SubOnCloseButtonInLordInfoEvent(OnCloseButtonsPressed);
            lordInfo.OnHomeButtonInLordInfoEvent -= OnCloseButtonsPressed;
        }
    }

    protected override void Start()
    {
    }

    protected override void OnDestroy()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnUpdateMasteryController -= OnUpdateMastery;
            EventGenerator.instance.OnCostume -= OnCostumeEvent;
        }

        if (uiBattleMasteryButton != null)
        {
            UIEventListener.Get(uiBattleMasteryButton.gameObject).onClick -= OnBattleMasteryButtonsPressed;
        }
        if (uiSupportMasteryButton != null)
        {
            UIEventListener.Get(uiSupportMasteryButton.gameObject).onClick -= OnUtilMasterylButtonsPressed;
        }
        if (uiLordInfoButton != null)
        {
            UIEventListener.Get(uiLordInfoButton.gameObject).onClick -= OnLordInfoButtonsPressed;
        }
        if (uiLordMasteryPurchase != null)
        {
            UIEventListener.Get(uiLordMasteryPurchase.gameObject).onClick -= OnClickLordMasteryPurchase;
        }
        if (uiLordIllust != null)
        {
            UIEventListener.Get(uiLordIllust.gameObject).onClick -= OnLordILlustPressed;
        }
        if (ui3DIllustChange != null)
        {
            UIEventListener.Get(ui3DIllustChange.gameObject).onClick -= On3DIllustChangeButton;
        }
        if (uiLordTouchBox != null)
        {
            UIEventListener.Get(uiLordTouchBox).onClick -= OnLordTouch;
            UIEventListener.Get(uiLordTouchBox).onDrag -= OnLordDrag;
        }
    }

    public override bool OpenWindow()
    {
        // UpdateDisplay resets the controller and selects the info tab before the new marks are
        // set.
        UpdateDisplay();

        // 체크 라벨 갯수 확인
        int point = LordUserManager.instance.lordData.battlePoint;
        // Example: a battlePoint of 3 shows the battle mark, while 0 or less hides it; the support
        // mark follows the same rule.
        if (point > 0)
        {
            uiTabNewMark[0].SetActive(true);
        }
        else
        {
            uiTabNewMark[0].SetActive(false);
        }
        point = LordUserManager.instance.lordData.supportPoint;
        if (point > 0)
        {
            uiTabNewMark[1].SetActive(true);
        }
        else
        {
            uiTabNewMark[1].SetActive(false);
        }

        TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.LordMasteryUpgrade);

        return base.OpenWindow();
    }
    
    public override bool CloseWindow()
    {
        return base.CloseWindow();
    }

    void UpdateDisplay()
    {
        // The controller is reset before UpdateMasteryPoint reads reserved levels from it.
        LordMasteryUpgradeController.instance.Init();

        UpdateMasteryPoint();

        // 이미지 or 3D 모델 표시
        UpdateIllust(GameConfig.instance.ModelView == CreaturePortraitMode.IllustView);

        // Starts on the info tab; a null go means no touch sound.
        OnLordInfoButtonsPressed(null);
    }

    void UpdateLordImage()
    {
        string imageName = GameRule.GetCreatureIllustSpriteName(LordUserManager.instance.lordData.illustName, CreatureIllustType.IllustMini);
        imageName = GameRule.GetCreatureIllustSpriteName(imageName, CreatureIllustType.IllustMini);
        // The atlas is chosen from the same final name that is assigned as spriteName.
        uiLordIllust.atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, imageName);
        uiLordIllust.spriteName = imageName;
    }
    void UpdateMasteryPoint()
    {
        // 연습중인 포인트도 고려해서 최종 사용가능 포인트 계산해서 보여줌
        int reservedLevelUp = LordMasteryUpgradeController.instance.GetTotalReservedLevelUp(LordMasteryUpgradeController.instance.currentMasteryType);
        // Reserved levels count only against the currently selected mastery type. Example:
        // battlePoint 10, supportPoint 4 and 3 reserved under BattleMastery give "(7)" and "(4)";
        // the same reservation under SupportMastery gives "(10)" and "(1)".
        int usedMasteryPoint = reservedLevelUp;
        int totalBattlePoint = LordUserManager.instance.lordData.battlePoint;
        int availableBattlePoint = LordMasteryUpgradeController.instance.currentMasteryType == LordMasteryType.BattleMastery ? totalBattlePoint - usedMasteryPoint : totalBattlePoint;
        int totalUtilPoint = LordUserManager.instance.lordData.supportPoint;
        int availableUtilPoint = LordMasteryUpgradeController.instance.currentMasteryType == LordMasteryType.SupportMastery ? totalUtilPoint - usedMasteryPoint : totalUtilPoint;

        for (int i = 0; i < uiBattleMasteryPoints.Length; i++)
        {
            uiBattleMasteryPoints[i].text = string.Format("({0})", availableBattlePoint);
        }
        for (int i = 0; i < uiSupportMasteryPoints.Length; i++)
        {
            uiSupportMasteryPoints[i].text = string.Format("({0})", availableUtilPoint);
        }
    }

    void UpdateLordPrefab()
    {
        // On a null model an error is logged and lordPrefab stays null, so OnLordTouch does
        // nothing.
        lordPrefab = LordUserManager.instance.GetLordModel();

        if (lordPrefab == null)
        {
            Debug.LogError("LordMenuUI - No Lord Prefab");
            return;
        }

        // The parent's rotation is cleared first; the model's SpinWithMouse rotation is moved onto
        // the parent below.
        uiLordPrefabParent.transform.localRotation = Quaternion.identity;
        // 모델 붙여줌
        LordUserManager.instance.LordModelSetParent(uiLordPrefabParent.transform);
        GUIManager.instance.SetModelScale(lordPrefab, uiLordPrefabParent.transform, GameDefs.modelScaleMultiInLobby);

        // 회전값을 대입해줌
        SpinWithMouse lordSpin = lordPrefab.GetComponent<SpinWithMouse>();
        Quaternion lordRot = lordSpin.GetRotation();

        // Detaching before rotating the parent keeps the model's world orientation; after
        // reattaching, the parent holds the spin rotation, which OnLordDrag then turns further.
        Transform trans = lordPrefab.transform;
        trans.parent = null;

        uiLordPrefabParent.transform.localRotation = lordRot;

        trans.parent = uiLordPrefabParent.transform;

        // 로비에서만 조정하게 되있는 SpinWithMouse의 코드를 여기서도 조정       
        trans.localScale = new Vector3(65f, 65f, 65f);
        // A fixed scale of 65 is set first, then each axis is multiplied by lordMenuOffsetScale
        // when the lord model has a CreatureCustomTemplate; an offset of (0.8, 0.8, 0.8) gives 52
        // on each axis.
        CreatureCustomTemplate lordCustom = LordUserManager.instance.lordModel.GetComponent<CreatureCustomTemplate>();
        if (lordCustom != null)
        {
            // lordMenuOffsetScale 변수에 축소를 시킬 스케일을 넣어주면 됨
            Vector3 localScale = trans.localScale;
            trans.localScale = new Vector3(localScale.x * lordCustom.lordMenuOffsetScale.x, localScale.y * lordCustom.lordMenuOffsetScale.y, localScale.z * lordCustom.lordMenuOffsetScale.z);
        }
        lordPrefab.SetActive(true);

        // The touch box is enabled here and again by UpdateIllust's model branch.
        uiLordTouchBox.SetActive(true);
    }

    /// <summary>
    /// Resets the controller and returns the model to its own parent before closing this window and
    /// opening the main lobby.
    /// </summary>
    public void OnCloseButtonsPressed()
    {
        LordMasteryUpgradeController.instance.Init();

        LordUserManager.instance.LordModelBackParent();

        CloseWindow();

        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    public void OnClickLordMasteryPurchase(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        // A Create GUI event is raised for the purchase window before it is opened.
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.LordMasteryPurchase);
        GUIManager.instance.OpenWindow(WindowType.LordMasteryPurchase);
    }

    public void OnLordInfoButtonsPressed(GameObject go)
    {
        // go is null when UpdateDisplay selects this tab, so no sound plays then.
        if (go != null) SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // Each of the three tab handlers sets exactly one tab button On, then re-runs Init and
        // UpdateMasteryPoint so the labels match the reset controller.
        uiLordInfoButton.state = ButtonState.On;
        uiBattleMasteryButton.state = ButtonState.Off;
        uiSupportMasteryButton.state = ButtonState.Off;

        uiMastery.gameObject.SetActive(false);
        uiLordInfoMenu.UpdateLordInfo();

        LordMasteryUpgradeController.instance.Init();
        UpdateMasteryPoint();
    }

    public void OnBattleMasteryButtonsPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiLordInfoButton.state = ButtonState.Off;
        uiBattleMasteryButton.state = ButtonState.On;
        uiSupportMasteryButton.state = ButtonState.Off;

        uiMastery.Show(LordMasteryType.BattleMastery);
        uiLordInfoMenu.gameObject.SetActive(false);

        LordMasteryUpgradeController.instance.Init();
        UpdateMasteryPoint();

        // Opening the battle tab clears its new mark.
        uiTabNewMark[0].SetActive(false);

        TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.HellFireSkillUP);
    }

    public void OnUtilMasterylButtonsPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiLordInfoButton.state = ButtonState.Off;
        uiBattleMasteryButton.state = ButtonState.Off;
        uiSupportMasteryButton.state = ButtonState.On;

        uiMastery.Show(LordMasteryType.SupportMastery);
        uiLordInfoMenu.gameObject.SetActive(false);

        LordMasteryUpgradeController.instance.Init();
        UpdateMasteryPoint();
        uiTabNewMark[1].SetActive(false);
    }

    /// <summary>
    /// Recomputes the labels for every mastery event type, including the purchase window's
    /// MasteryPurchase.
    /// </summary>
    void OnUpdateMastery(LordSkillMsteryEventType type)
    {
        UpdateMasteryPoint();
    }

    void OnLordILlustPressed(GameObject go)
    {
        GameRule.PlayCommentVoice(999);
    }

    void OnCostumeEvent(CostumeEvent costumeEvent, int costumeID, long costumeInstanceID, long creatureInstanceID)
    {
        // Only the server put-on and take-off events with creatureInstanceID 0 refresh the
        // illustration; other IDs are ignored.
        if (costumeEvent == CostumeEvent.PutCostumeOnServer
            || costumeEvent == CostumeEvent.PutCostumeOffServer)
        {
            if (creatureInstanceID == 0)
            {
                // 로드 이미지 업데이트
                UpdateLordImage();
            }
        }
    }

    void OnUpdateLordInfo(LordFlag flag, LordFlagParameter parameter)
    {
        if (UtilFunc.HasFlag(flag, LordFlag.Lordpoint))
        {
            UpdateMasteryPoint();
        }
    }

    void OnLordTouch(GameObject go)
    {
        if (lordPrefab != null)
        {
            GameRule.PlayAppealAnimationAndCommentVoice(lordPrefab, LordUserManager.instance.lordData.creatureData);
        }
    }

    void OnLordDrag(GameObject go, Vector2 delta)
    {
        // Only horizontal drag counts: a delta.x of 10 turns the parent by -5 degrees about its
        // local z axis.
        float rtSpeed = -0.5f * delta.x;
        uiLordPrefabParent.transform.Rotate(new Vector3(0, 0, 1), rtSpeed);
    }

    void On3DIllustChangeButton(GameObject go)
    {
        // Toggles between illustration (On) and model (Off), storing the choice in GameConfig; any
        // other state logs an error and returns without sound or change.
        if (ui3DIllustChange.state == ButtonState.Off)
        {
            ui3DIllustChange.state = ButtonState.On;
            GameConfig.instance.ModelView = CreaturePortraitMode.IllustView;
        }
        else if (ui3DIllustChange.state == ButtonState.On)
        {
            ui3DIllustChange.state = ButtonState.Off;
            GameConfig.instance.ModelView = CreaturePortraitMode.ModelView;
        }
        else
        {
            Debug.LogError("LordMenuUI - ui3DIllustChange.state : " + ui3DIllustChange.state);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        // UI on off 처리
        UpdateIllust(GameConfig.instance.ModelView == CreaturePortraitMode.IllustView);
    }

    /// <summary>
    /// Sets the toggle button to match iShowIllust as well, so UpdateDisplay can call this straight
    /// from the saved config.
    /// </summary>
    public void UpdateIllust(bool iShowIllust)
    {
        if (iShowIllust == true)
        {
            ui3DIllustChange.state = ButtonState.On;

            // 로리 이미지 업데이트
            UpdateLordImage();

            uiLordIllust.gameObject.SetActive(true);
            if (lordPrefab != null)
            {
                lordPrefab.SetActive(false);
            }
            uiLordTouchBox.SetActive(false);
        }
        else
        {
            ui3DIllustChange.state = ButtonState.Off;

            uiLordIllust.gameObject.SetActive(false);
            // The model branch rebuilds the model placement every time it is chosen.
            UpdateLordPrefab();
            uiLordTouchBox.SetActive(true);
        }
    }
    /// <summary>
    /// Anchors the zoom sprite to the GUI camera, which is found by its hierarchy path; with no
    /// sprite assigned nothing happens.
    /// </summary>
    public void WindowZoomInit()
    {
        if (uiSpriteZoomParent != null)
        {
            GameObject zoomInOutCamera = GameObject.Find("GUI/GameGUI/Camera");

            uiSpriteZoomParent.SetAnchor(zoomInOutCamera, 0, 0, 0, 0);
        }
    }
	
    /// <summary>
    /// Accessors that hand outside code the tab button and the mastery panel's item and button
    /// objects.
    /// </summary>
    public GameObject uiBattleMasteryGo { get { return uiBattleMasteryButton.gameObject; } }
    public GameObject firstBattleMasteryIconGo { get { return uiMastery.firstMasteryItemObj; } }
    public GameObject decideButtonGo { get { return uiMastery.decideButtonObj; } }
    public GameObject learnButtonGo { get { return uiMastery.leranMasteryButtonObj; } }
    /// <summary>
    /// Looked up from the LordInfo window on every read.
    /// </summary>
    public GameObject homeButtonGo
    {
        get
        {
            LordInfoGUI lordInfoCs = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
            return lordInfoCs.uiCloseButton.gameObject;
        }
    }
}
