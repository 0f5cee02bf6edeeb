using UnityEngine;

/// <summary>
/// The bulk disassembly check popup inside the disassembly windows: the player checks the kinds
/// (normal, platinum, set) and qualities of equipment to take apart, or for runes the rune grades,
/// and the equipment menu picks every unlocked piece of the current grade that matches
/// (EquipmentMenuGUI.BlockSelect / BlockRuneSelect) and starts the disassembly.
/// </summary>
public class EquipmentDisassembleBlockCheckPopup : MonoBehaviour
{
    /// <summary>
    /// Equipment kinds by dismantle icon index (GameRule.GetEquipIconIndex: kind + 1).
    /// </summary>
    private const int EquipKindCount = 3;

    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiDescLabel;
    [SerializeField] private UIButton[] uiGradeCheckButtons;
    [SerializeField] private GameObject[] uiGradeCheckMarks;
    [SerializeField] private UIButton[] uiQualityCheckButtons;
    [SerializeField] private GameObject[] uiQualityCheckMarks;
    [SerializeField] private UIButton uiOkButton;
    [SerializeField] private UIButton uiCancelButton;

    /// <summary>
    /// Set by the rune disassembly window: the grade checks are rune grades and there are no
    /// quality checks.
    /// </summary>
    public bool isRuneMode;

    /// <summary>
    /// The popup is made shown with its window; its first showing hides it until the window
    /// shows it.
    /// </summary>
    private bool isMade;

    private bool[] gradeChecks = new bool[0];
    private bool[] qualityChecks = new bool[0];

    private void Awake()
    {
        uiOkButton.titleText = StringTableManager.GetString(UIText.OK);
        uiCancelButton.titleText = StringTableManager.GetString(UIText.Cancel);

        UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButtonPressed;
        UIEventListener.Get(uiCancelButton.gameObject).onClick += OnCancelButtonPressed;
        for (int i = 0; i < uiGradeCheckButtons.Length; i++)
        {
            UIEventListener.Get(uiGradeCheckButtons[i].gameObject).onClick += OnGradeCheckPressed;
        }
        for (int i = 0; i < uiQualityCheckButtons.Length; i++)
        {
            UIEventListener.Get(uiQualityCheckButtons[i].gameObject).onClick += OnQualityCheckPressed;
        }
    }

    /// <summary>
    /// Each showing starts with nothing checked.
    /// </summary>
    private void OnEnable()
    {
        if (!isMade)
        {
            isMade = true;
            gameObject.SetActive(false);
            return;
        }

        uiTitleLabel.text = StringTableManager.GetString(UIText.BlockDisassembleTitle);
        uiDescLabel.text = StringTableManager.GetString(isRuneMode ? UIText.BlockDisassembleRuneDesc : UIText.BlockDisassembleDesc);

        int gradeCount = isRuneMode ? uiGradeCheckButtons.Length : Mathf.Min(EquipKindCount, uiGradeCheckButtons.Length);
        int qualityCount = isRuneMode ? 0 : uiQualityCheckButtons.Length;
        gradeChecks = new bool[gradeCount];
        qualityChecks = new bool[qualityCount];

        for (int i = 0; i < uiGradeCheckButtons.Length; i++)
        {
            bool show = i < gradeCount;
            uiGradeCheckButtons[i].gameObject.SetActive(show);
            if (show)
            {
                uiGradeCheckButtons[i].titleText = isRuneMode
                    ? EquipmentDisplayText.GetGradeName(i + 1)
                    : EquipmentDisplayText.GetEquipTypeName(i);
            }
        }
        for (int i = 0; i < uiQualityCheckButtons.Length; i++)
        {
            bool show = i < qualityCount;
            uiQualityCheckButtons[i].gameObject.SetActive(show);
            if (show)
            {
                uiQualityCheckButtons[i].titleText = EquipmentDisplayText.GetQualityText(i + 1);
            }
        }
        UpdateMarks();
    }

    private void UpdateMarks()
    {
        for (int i = 0; i < uiGradeCheckMarks.Length; i++)
        {
            uiGradeCheckMarks[i].SetActive(i < gradeChecks.Length && gradeChecks[i]);
        }
        for (int i = 0; i < uiQualityCheckMarks.Length; i++)
        {
            uiQualityCheckMarks[i].SetActive(i < qualityChecks.Length && qualityChecks[i]);
        }
    }

    private void OnGradeCheckPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiGradeCheckButtons, button => button.gameObject == go);
        if (index < 0 || index >= gradeChecks.Length)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        gradeChecks[index] = !gradeChecks[index];
        UpdateMarks();
    }

    private void OnQualityCheckPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiQualityCheckButtons, button => button.gameObject == go);
        if (index < 0 || index >= qualityChecks.Length)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        qualityChecks[index] = !qualityChecks[index];
        UpdateMarks();
    }

    /// <summary>
    /// Hands the checks to the equipment menu. Its arrays hold one entry more than there are
    /// checks: the menu reads entries 0 to length - 2 (a kind index or quality minus one).
    /// </summary>
    private void OnOkButtonPressed(GameObject go)
    {
        bool isChecked = System.Array.IndexOf(gradeChecks, true) >= 0
            && (isRuneMode || System.Array.IndexOf(qualityChecks, true) >= 0);
        if (!isChecked)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedBlockDisassembleCheck);
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        bool[] gradeChecked = new bool[gradeChecks.Length + 1];
        System.Array.Copy(gradeChecks, gradeChecked, gradeChecks.Length);
        bool[] qualityChecked = new bool[qualityChecks.Length + 1];
        System.Array.Copy(qualityChecks, qualityChecked, qualityChecks.Length);

        gameObject.SetActive(false);

        EquipmentMenuGUI equipmentMenuGUI = GUIManager.instance.GetWindow<EquipmentMenuGUI>(WindowType.EquipmentMenu);
        if (isRuneMode)
        {
            equipmentMenuGUI.BlockRuneSelect(gradeChecked);
        }
        else
        {
            equipmentMenuGUI.BlockSelect(gradeChecked, qualityChecked);
        }
    }

    private void OnCancelButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        gameObject.SetActive(false);
    }
}
