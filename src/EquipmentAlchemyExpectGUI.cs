using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The alchemy preview beside the disassembly window (WindowType.EquipmentAlchemyExpect): the
/// grade's alchemy points and alchemy equipment count, and the pieces picked for disassembly.
/// It decides which picks are taken (SelectAlchemyEquipMeterial) and plays the alchemy after the
/// disassembly reply, handing back to the disassembly window when it ends.
/// </summary>
public class EquipmentAlchemyExpectGUI : WindowGUI
{
    /// <summary>
    /// At most this many pieces go into one disassembly (as the menu's bulk pick).
    /// </summary>
    public const int MaxSelectCount = 25;

    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiGradeLabel;
    [SerializeField] private UILabel uiAlchemyPointLabel;
    [SerializeField] private UILabel uiAlchemyCountLabel;
    [SerializeField] private UILabel uiSelectCountLabel;
    [SerializeField] private UILabel uiSelectQualityLabel;
    [SerializeField] private GameObject uiEffectObj;

    /// <summary>
    /// How long the alchemy plays after the disassembly reply.
    /// </summary>
    public float effectSeconds = 1.5f;

    private int currentGrade = 1;
    private List<long> selectedEquipments = new List<long>();
    private bool isPlayingEffect;

    protected override WindowType windowType { get { return WindowType.EquipmentAlchemyExpect; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipAlchemyTitle);
    }

    /// <summary>
    /// The disassembly window owns the back key while this preview shows beside it.
    /// </summary>
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
        StopAllCoroutines();
        isPlayingEffect = false;
    }

    /// <summary>
    /// Starts the preview for a grade: nothing picked, the grade's points and counts.
    /// </summary>
    public void SetDefaultInfo(int grade)
    {
        currentGrade = grade;
        selectedEquipments.Clear();
        isPlayingEffect = false;
        uiEffectObj.SetActive(false);
        UpdateDisplay();
    }

    /// <summary>
    /// Takes a pick, or refuses it with the reason shown: a locked or worn piece, one of another
    /// grade, or one more than a disassembly takes. A piece picked already counts as taken.
    /// </summary>
    public bool SelectAlchemyEquipMeterial(long id)
    {
        if (selectedEquipments.Contains(id))
        {
            return true;
        }

        InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(id);
        ClientMessage? refusal = null;
        if (equipData == null || equipData.data == null)
        {
            refusal = ClientMessage.EquipmentNotFound;
        }
        else if (isPlayingEffect)
        {
            return false;
        }
        else if (equipData.isWeared())
        {
            refusal = ClientMessage.DisAssemblyWornEquipment;
        }
        else if (equipData.IsDisAssemblyLock())
        {
            refusal = ClientMessage.DisAssemblyLockedEquipment;
        }
        else if (equipData.data.equipGrade != currentGrade)
        {
            refusal = ClientMessage.DisAssemblyOtherGrade;
        }
        else if (selectedEquipments.Count >= MaxSelectCount)
        {
            refusal = ClientMessage.DisAssemblySelectFull;
        }

        if (refusal.HasValue)
        {
            AlarmManager.instance.AlarmClientMessage(refusal.Value);
            return false;
        }

        selectedEquipments.Add(id);
        UpdateDisplay();
        return true;
    }

    public void UnselectAlchemyEquipMeterial(long id)
    {
        if (selectedEquipments.Remove(id))
        {
            UpdateDisplay();
        }
    }

    public void OnDisAssemblySelectCancel()
    {
        selectedEquipments.Clear();
        UpdateDisplay();
    }

    /// <summary>
    /// Plays the alchemy of the disassembly just answered, then shows the new points and hands
    /// back to the disassembly window (its result popup).
    /// </summary>
    public void StartNewAlchemyEffect()
    {
        if (!gameObject.activeInHierarchy)
        {
            FinishAlchemy();
            return;
        }
        StopAllCoroutines();
        StartCoroutine(PlayAlchemyEffect());
    }

    private IEnumerator PlayAlchemyEffect()
    {
        isPlayingEffect = true;
        uiEffectObj.SetActive(true);
        yield return new WaitForSeconds(effectSeconds);
        uiEffectObj.SetActive(false);
        isPlayingEffect = false;
        FinishAlchemy();
    }

    private void FinishAlchemy()
    {
        selectedEquipments.Clear();
        UpdateDisplay();

        EquipmentDisAssemblyGUI disAssemblyGUI = GUIManager.instance.GetWindow(WindowType.EquipmentDisAssembly) as EquipmentDisAssemblyGUI;
        if (disAssemblyGUI != null)
        {
            disAssemblyGUI.EndAssemblyDirection();
        }
    }

    private void UpdateDisplay()
    {
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(currentGrade);

        int itemId = ItemManager.instance.GetAlchemyItemID(currentGrade);
        Item item = ItemManager.GetItem(itemId);
        uiAlchemyPointLabel.text = string.Format(StringTableManager.GetString(UIText.EquipMaterialCountFormat),
            item != null ? item.name : string.Empty, InventoryItemManager.instance.GetItemCount(itemId));

        LordUser user = LordUserManager.instance.lordUser;
        uiAlchemyCountLabel.text = string.Format(StringTableManager.GetString(UIText.EquipAlchemyCountFormat),
            user != null ? user.GetAlcemySetCount(currentGrade) : 0, user != null ? user.GetMaxAlcemySetCount(currentGrade) : 0);

        uiSelectCountLabel.text = string.Format(StringTableManager.GetString(UIText.EquipAlchemySelectFormat), selectedEquipments.Count, MaxSelectCount);
        uiSelectQualityLabel.text = GetQualityCountText();
    }

    /// <summary>
    /// How many of the picks are of each quality, lowest quality first.
    /// </summary>
    private string GetQualityCountText()
    {
        SortedDictionary<int, int> counts = new SortedDictionary<int, int>();
        foreach (long id in selectedEquipments)
        {
            InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(id);
            if (equipData == null || equipData.data == null)
            {
                continue;
            }
            int count;
            counts.TryGetValue(equipData.data.quality, out count);
            counts[equipData.data.quality] = count + 1;
        }

        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (KeyValuePair<int, int> pair in counts)
        {
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(string.Format(StringTableManager.GetString(UIText.EquipQualityCountFormat),
                EquipmentDisplayText.GetQualityText(pair.Key), pair.Value));
        }
        return text.ToString();
    }
}
