using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mastery tab of the lord menu (battle or support): the lord's masteries of that kind, each a
/// button with its grade. The mastery picked shows in the detail part; its learn button reserves
/// one more grade of it (LordMasteryUpgradeController, one point each), and the decide button asks
/// the server to learn every grade reserved of this kind. The reply's update of the controller
/// redraws the tab.
/// </summary>
public class LordInfoMasteryGUI : MonoBehaviour
{
    public UILabel uiTitleLabel;
    /// <summary>
    /// One button per mastery of the kind; more masteries than buttons get copies of the first.
    /// </summary>
    public UIButton[] uiMasteryItemButtons;
    public UILabel uiSelectedNameLabel;
    public UILabel uiSelectedGradeLabel;
    public UIButton uiLearnButton;
    public UIButton uiDecideButton;

    [System.NonSerialized]
    public LordMasteryType masteryType = LordMasteryType.None;

    /// <summary>
    /// The masteries shown, in table order, and the one picked (its code, -1 for none).
    /// </summary>
    [System.NonSerialized]
    public List<LordMasteryPower.Mastery> masteries = new List<LordMasteryPower.Mastery>();
    [System.NonSerialized]
    public int selectedMasteryCode = Global.INVALID_VALUE;

    private readonly List<UIButton> itemButtons = new List<UIButton>();

    /// <summary>
    /// Set by Show: the lord menu drops every reservation just after it shows a tab,
    /// so the tab is drawn again on the next frame.
    /// </summary>
    private bool isRedrawNeeded;

    public GameObject firstMasteryItemObj
    {
        get { return itemButtons.Count > 0 ? itemButtons[0].gameObject : (uiMasteryItemButtons.Length > 0 ? uiMasteryItemButtons[0].gameObject : null); }
    }

    public GameObject leranMasteryButtonObj
    {
        get { return uiLearnButton.gameObject; }
    }

    public GameObject decideButtonObj
    {
        get { return uiDecideButton.gameObject; }
    }

    void Awake()
    {
        itemButtons.AddRange(uiMasteryItemButtons);
        foreach (UIButton button in itemButtons)
            UIEventListener.Get(button.gameObject).onClick += OnMasteryItemPressed;

        UIEventListener.Get(uiLearnButton.gameObject).onClick += OnLearnButtonPressed;
        UIEventListener.Get(uiDecideButton.gameObject).onClick += OnDecideButtonPressed;

        uiLearnButton.titleText = StringTableManager.GetString(UIText.LordMasteryLearn);
        uiDecideButton.titleText = StringTableManager.GetString(UIText.LordMasteryDecide);
    }

    void OnEnable()
    {
        EventGenerator.instance.OnUpdateMasteryController += OnUpdateMasteryController;
        EventGenerator.instance.OnLordInfo += OnUpdateLordInfo;
    }

    void OnDisable()
    {
        if (EventGenerator.instance == null)
            return;

        EventGenerator.instance.OnUpdateMasteryController -= OnUpdateMasteryController;
        EventGenerator.instance.OnLordInfo -= OnUpdateLordInfo;
    }

    void OnDestroy()
    {
        foreach (UIButton button in itemButtons)
        {
            if (button != null)
                UIEventListener.Get(button.gameObject).onClick -= OnMasteryItemPressed;
        }
        if (uiLearnButton != null)
            UIEventListener.Get(uiLearnButton.gameObject).onClick -= OnLearnButtonPressed;
        if (uiDecideButton != null)
            UIEventListener.Get(uiDecideButton.gameObject).onClick -= OnDecideButtonPressed;
    }

    /// <summary>
    /// Shows the tab of a mastery kind, which becomes the controller's current kind; the first
    /// mastery is picked.
    /// </summary>
    public void Show(LordMasteryType type)
    {
        masteryType = type;
        LordMasteryUpgradeController.instance.currentMasteryType = type;
        gameObject.SetActive(true);

        uiTitleLabel.text = GetMasteryTypeName(type);

        masteries.Clear();
        foreach (LordMasteryPower.Mastery mastery in LordUserManager.instance.lordData.lordMasteryPower.masteries)
        {
            if (mastery.masteryType == type)
                masteries.Add(mastery);
        }

        selectedMasteryCode = masteries.Count > 0 ? masteries[0].code : Global.INVALID_VALUE;
        UpdateDisplay();
        isRedrawNeeded = true;
    }

    void Update()
    {
        if (isRedrawNeeded)
        {
            isRedrawNeeded = false;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// Redraws the masteries with their grades (learned and reserved) and the one picked.
    /// </summary>
    public void UpdateDisplay()
    {
        while (itemButtons.Count < masteries.Count && itemButtons.Count > 0)
        {
            GameObject copy = NGUITools.AddChild(itemButtons[0].transform.parent.gameObject, itemButtons[0].gameObject);
            UIButton button = copy.GetComponent<UIButton>();
            UIEventListener.Get(copy).onClick += OnMasteryItemPressed;
            itemButtons.Add(button);
        }

        for (int i = 0; i < itemButtons.Count; i++)
        {
            bool isShown = i < masteries.Count;
            itemButtons[i].gameObject.SetActive(isShown);
            if (isShown)
                itemButtons[i].titleText = string.Format(StringTableManager.GetString(UIText.LordMasteryItem), GetMasteryName(i), GetGrade(masteries[i]), masteries[i].maxGrade);
        }

        LordMasteryPower.Mastery selected = GetSelectedMastery();
        if (selected == null)
        {
            uiSelectedNameLabel.text = string.Empty;
            uiSelectedGradeLabel.text = string.Empty;
            uiLearnButton.isEnabled = false;
        }
        else
        {
            uiSelectedNameLabel.text = GetMasteryName(masteries.IndexOf(selected));
            uiSelectedGradeLabel.text = string.Format(StringTableManager.GetString(UIText.LordMasteryGrade), GetGrade(selected), selected.maxGrade);
            uiLearnButton.isEnabled = GetGrade(selected) < selected.maxGrade && GetAvailablePoint() > 0;
        }

        uiDecideButton.isEnabled = LordMasteryUpgradeController.instance.GetTotalReservedLevelUp(masteryType) > 0;
    }

    /// <summary>
    /// The grades a mastery will have: learned and reserved.
    /// </summary>
    private static int GetGrade(LordMasteryPower.Mastery mastery)
    {
        int reserved;
        LordMasteryUpgradeController.instance.reservedLevelUps.TryGetValue(mastery.code, out reserved);
        return mastery.gradeCount + reserved;
    }

    private int GetAvailablePoint()
    {
        LordData lordData = LordUserManager.instance.lordData;
        int points = masteryType == LordMasteryType.BattleMastery ? lordData.battlePoint : lordData.supportPoint;
        return points - LordMasteryUpgradeController.instance.GetTotalReservedLevelUp(masteryType);
    }

    private LordMasteryPower.Mastery GetSelectedMastery()
    {
        return masteries.Find(m => m.code == selectedMasteryCode);
    }

    private static string GetMasteryTypeName(LordMasteryType type)
    {
        return StringTableManager.GetString(type == LordMasteryType.SupportMastery ? UIText.LordMenuSupportMastery : UIText.LordMenuBattleMastery);
    }

    /// <summary>
    /// A mastery is named after its kind and its place in the kind ("Battle Mastery 2").
    /// </summary>
    private string GetMasteryName(int index)
    {
        return string.Format(StringTableManager.GetString(UIText.LordMasteryName), GetMasteryTypeName(masteryType), index + 1);
    }

    private void OnMasteryItemPressed(GameObject go)
    {
        int index = itemButtons.FindIndex(button => button.gameObject == go);
        if (index < 0 || index >= masteries.Count)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        selectedMasteryCode = masteries[index].code;
        UpdateDisplay();
    }

    /// <summary>
    /// Reserves one more grade of the mastery picked; the lord menu's points follow.
    /// </summary>
    private void OnLearnButtonPressed(GameObject go)
    {
        LordMasteryPower.Mastery selected = GetSelectedMastery();
        if (selected == null || LordMasteryUpgradeController.instance.ReserveLevelUp(selected.code) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        UpdateDisplay();
        EventGenerator.instance.UpdateMasteryController(LordSkillMsteryEventType.Init);
    }

    /// <summary>
    /// Asks the server to learn the grades reserved in this kind (mastery codes in hex with their
    /// counts); with none reserved the player is told so.
    /// </summary>
    private void OnDecideButtonPressed(GameObject go)
    {
        List<ReqOpenMastery> openCodes = new List<ReqOpenMastery>();
        foreach (LordMasteryPower.Mastery mastery in masteries)
        {
            int reserved;
            if (LordMasteryUpgradeController.instance.reservedLevelUps.TryGetValue(mastery.code, out reserved) && reserved > 0)
                openCodes.Add(new ReqOpenMastery(mastery.code.ToString("X"), reserved));
        }

        if (openCodes.Count == 0)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.LordMasteryNothingReserved));
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendOpenMastery(openCodes);
    }

    private void OnUpdateMasteryController(LordSkillMsteryEventType type)
    {
        if (gameObject.activeInHierarchy)
            UpdateDisplay();
    }

    private void OnUpdateLordInfo(LordFlag flag, LordFlagParameter parameter)
    {
        if (gameObject.activeInHierarchy && UtilFunc.HasFlag(flag, LordFlag.Lordpoint))
            UpdateDisplay();
    }
}
