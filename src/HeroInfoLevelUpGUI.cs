/*
 * Runs the level up panel: it lists the player's monsters as experience material, lets up to
 * MaxMaterialCount of them be picked across pages, and sends the compose for the shown hero.
 * UpdateDisplay clears the picks and the page, and ReadMaterials rebuilds and sorts the list,
 * dropping picks whose monster is gone. Refresh redraws from that state. The reply arrives as a
 * creature inventory event: a compose reply for the hero sent last fires both public events,
 * clears the picks and shows the result popup. Any other event for the shown hero only re-reads
 * and redraws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level up (experience compose) panel: the player's monsters as material (not the rebirth
/// materials), a page of them at a time, best experience first (GameRule.GetEXPAsMonsterIngredient for this hero). Up to
/// MaxMaterialCount are picked and composed into the hero (SUMEXP_CREATURE). When the inventory
/// reports the compose, OnStartComposeEvent tells how it went (the hero menu plays that tween on
/// the portrait), OnUpdateCreatureInventoryEvent gives the hero's id, and the result popup
/// (uiComposeResultLevelUP) shows it. A panel of the hero menu: the menu opens and closes it.
/// </summary>
public class HeroInfoLevelUpGUI : WindowGUI
{
    /// <summary>
    /// Listeners receive the menu the compose belongs to and the result type from the stored
    /// compose result.
    /// </summary>
    public delegate void OnStartComposeHandler(HeroMenuType menuType, ResultType resultType);
    public delegate void OnUpdateCreatureInventoryHandler(long instanceID);

    public event OnStartComposeHandler OnStartComposeEvent;
    public event OnUpdateCreatureInventoryHandler OnUpdateCreatureInventoryEvent;

    /// <summary>
    /// Caps the number of monsters picked for one compose; OnMaterialButton refuses the next pick
    /// once the cap is reached.
    /// </summary>
    public const int MaxMaterialCount = 5;

    /// <summary>
    /// Holds the result popup, which is closed on Awake and on CloseWindow, and shown when this
    /// panel's compose reply arrives.
    /// </summary>
    public ComposeResultPopupLevelUP uiComposeResultLevelUP;

    [SerializeField]
    protected UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiHeroLabel;
    [SerializeField]
    private UILabel uiExpLabel;
    /// <summary>
    /// One page of materials; each shows a monster and is tapped to pick or drop it.
    /// </summary>
    [SerializeField]
    private UIButton[] uiMaterialButtons;
    /// <summary>
    /// Select marks pair with uiMaterialButtons by index; the array may be shorter or contain gaps,
    /// and Refresh skips any slot without a mark.
    /// </summary>
    [SerializeField]
    private GameObject[] uiMaterialSelectMarks;
    [SerializeField]
    private UIButton uiPrevPageButton;
    [SerializeField]
    private UIButton uiNextPageButton;
    [SerializeField]
    private UILabel uiPageLabel;
    [SerializeField]
    private UILabel uiNoMaterialLabel;
    [SerializeField]
    private UIButton uiComposeButton;

    protected InventoryCreatureData invenCreatureData;
    private readonly List<InventoryMonsterData> materials = new List<InventoryMonsterData>();
    /// <summary>
    /// Picks are stored as instance ids, not list positions, so they survive re-sorting and paging.
    /// </summary>
    private readonly List<long> selectedMaterials = new List<long>();
    private int page;

    /// <summary>
    /// The hero whose compose was sent last; its reply (and no other hero's) shows the result.
    /// </summary>
    private long composingInstanceId = -1;

    /// <summary>
    /// True for a window that closes with the device's back key; the season 1 panel leaves the
    /// back key to its menu.
    /// </summary>
    protected virtual bool closesWithBackKey
    {
        get { return false; }
    }

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(UIText.ComposeEXP);
        uiComposeButton.titleText = StringTableManager.GetString(UIText.ComposeEXP);
        uiNoMaterialLabel.text = StringTableManager.GetString(UIText.LevelUpNoMaterial);

        for (int i = 0; i < uiMaterialButtons.Length; i++)
            UIEventListener.Get(uiMaterialButtons[i].gameObject).onClick += OnMaterialButton;
        UIEventListener.Get(uiPrevPageButton.gameObject).onClick += OnPrevPageButton;
        UIEventListener.Get(uiNextPageButton.gameObject).onClick += OnNextPageButton;
        UIEventListener.Get(uiComposeButton.gameObject).onClick += OnComposeButton;

        uiComposeResultLevelUP.Close();
    }

    protected override void OnDestroy()
    {
        if (uiMaterialButtons != null)
        {
            for (int i = 0; i < uiMaterialButtons.Length; i++)
            {
                if (uiMaterialButtons[i] != null)
                    UIEventListener.Get(uiMaterialButtons[i].gameObject).onClick -= OnMaterialButton;
            }
        }
        if (uiPrevPageButton != null)
            UIEventListener.Get(uiPrevPageButton.gameObject).onClick -= OnPrevPageButton;
        if (uiNextPageButton != null)
            UIEventListener.Get(uiNextPageButton.gameObject).onClick -= OnNextPageButton;
        if (uiComposeButton != null)
            UIEventListener.Get(uiComposeButton.gameObject).onClick -= OnComposeButton;
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        // Base back-key handling is registered only when closesWithBackKey is true; the inventory
        // subscription happens either way.
        if (closesWithBackKey)
            base.OnEnable();

        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
    }

    protected override void OnDisable()
    {
        if (closesWithBackKey)
            base.OnDisable();

        if (EventGenerator.instance != null)
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
    }

    public override bool CloseWindow()
    {
        // The result popup belongs to the panel and would otherwise stay up after the panel
        // closes.
        uiComposeResultLevelUP.Close();
        return base.CloseWindow();
    }

    /// <summary>
    /// Shows the hero with the materials afresh (nothing picked, first page); null shows no hero.
    /// </summary>
    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        selectedMaterials.Clear();
        page = 0;
        ReadMaterials();
        Refresh();
    }

    private int pageCount
    {
        get
        {
            int size = Mathf.Max(1, uiMaterialButtons.Length);
            // This is ceiling division with a floor of one page. For example, 12 materials on 5
            // buttons give (12 + 4) / 5 = 3 pages, and 0 materials still give 1 page. The size
            // floor prevents a division by zero when no buttons are assigned.
            return Mathf.Max(1, (materials.Count + size - 1) / size);
        }
    }

    /// <summary>
    /// The experience a monster gives this hero.
    /// </summary>
    private int GetMaterialExp(InventoryMonsterData monster)
    {
        // Returns 0 for no hero or no monster, which also covers a picked id that Find no longer
        // locates.
        if (invenCreatureData == null || monster == null)
            return 0;

        // The experience depends on the hero's job type as well as on the monster's level and
        // data.
        JobType jobType = GameRule.GetCreatureNumbering(invenCreatureData.dataId).jobType;
        return GameRule.GetEXPAsMonsterIngredient(monster.level, monster.dataId, jobType, monster);
    }

    private void ReadMaterials()
    {
        materials.Clear();
        if (invenCreatureData != null)
        {
            // Rebirth materials are kept for rebirths.
            foreach (InventoryMonsterData monster in InventoryMonsterManager.instance.items)
            {
                if (monster != null && monster.data != null && monster.data.utilization != (int)MonsterUtilType.RebirthMaterial)
                    materials.Add(monster);
            }
            // Best experience first; equal ones keep the order the inventory has them in.
            List<InventoryMonsterData> ordered = new List<InventoryMonsterData>(materials);
            // List.Sort is not stable, so equal experience is ordered by position in the snapshot.
            // Each comparison scans the snapshot and recomputes both experience values.
            materials.Sort((a, b) =>
            {
                int byExp = GetMaterialExp(b).CompareTo(GetMaterialExp(a));
                return byExp != 0 ? byExp : ordered.IndexOf(a).CompareTo(ordered.IndexOf(b));
            });
        }

        // Picks whose monster left the list, for example because a compose consumed it, are
        // dropped so they are neither counted nor sent.
        selectedMaterials.RemoveAll(id => materials.Exists(m => m.instanceId == id) == false);
        // The page is clamped into range after the list shrinks or grows.
        page = Mathf.Clamp(page, 0, pageCount - 1);
    }

    private void Refresh()
    {
        if (invenCreatureData != null)
            uiHeroLabel.text = string.Format(StringTableManager.GetString(UIText.HeroNameLevelMax), invenCreatureData.name, invenCreatureData.level, invenCreatureData.maxLevel);
        else
            uiHeroLabel.text = string.Empty;

        int totalExp = 0;
        // The total counts only the picks still listed.
        foreach (long id in selectedMaterials)
            totalExp += GetMaterialExp(materials.Find(m => m.instanceId == id));
        uiExpLabel.text = string.Format(StringTableManager.GetString(UIText.LevelUpExp), totalExp, selectedMaterials.Count, MaxMaterialCount);

        int first = page * uiMaterialButtons.Length;
        for (int i = 0; i < uiMaterialButtons.Length; i++)
        {
            int index = first + i;
            bool has = index < materials.Count;
            uiMaterialButtons[i].gameObject.SetActive(has);
            bool selected = false;
            if (has)
            {
                InventoryMonsterData monster = materials[index];
                uiMaterialButtons[i].titleText = string.Format(StringTableManager.GetString(UIText.LevelUpMaterial), monster.data.name, monster.level, GetMaterialExp(monster));
                selected = selectedMaterials.Contains(monster.instanceId);
            }

            // The mark is cleared on empty slots and on slots whose monster is not picked.
            if (uiMaterialSelectMarks != null && i < uiMaterialSelectMarks.Length && uiMaterialSelectMarks[i] != null)
                uiMaterialSelectMarks[i].SetActive(selected);
        }

        uiNoMaterialLabel.gameObject.SetActive(invenCreatureData != null && materials.Count == 0);
        uiPageLabel.text = string.Format(StringTableManager.GetString(UIText.PageNumber), page + 1, pageCount);
        uiPrevPageButton.isEnabled = page > 0;
        uiNextPageButton.isEnabled = page + 1 < pageCount;
        uiComposeButton.isEnabled = invenCreatureData != null;
    }

    private void OnMaterialButton(GameObject go)
    {
        // The slot is -1 when the clicked object is not one of the material buttons. The check
        // below rejects that case, and also a slot past the last material on the final page.
        int slot = System.Array.FindIndex(uiMaterialButtons, button => button != null && button.gameObject == go);
        int index = page * uiMaterialButtons.Length + slot;
        if (slot < 0 || index >= materials.Count)
            return;

        long id = materials[index].instanceId;
        // Tapping a picked monster drops it. Tapping an unpicked one adds it unless the cap is
        // reached.
        if (selectedMaterials.Contains(id))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            selectedMaterials.Remove(id);
        }
        else
        {
            if (selectedMaterials.Count >= MaxMaterialCount)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                // The message is formatted with the cap, for example 5.
                AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.LevelUpMaterialMax), MaxMaterialCount));
                return;
            }
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            selectedMaterials.Add(id);
        }
        Refresh();
    }

    private void OnPrevPageButton(GameObject go)
    {
        // The guard covers calls made while the button is disabled.
        if (page <= 0)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        page--;
        Refresh();
    }

    private void OnNextPageButton(GameObject go)
    {
        if (page + 1 >= pageCount)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        page++;
        Refresh();
    }

    private void OnComposeButton(GameObject go)
    {
        if (invenCreatureData == null)
            return;

        if (selectedMaterials.Count == 0)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.LevelUpNeedMaterial);
            return;
        }

        // A maxLevel of 0 or less skips this check.
        if (invenCreatureData.maxLevel > 0 && invenCreatureData.level >= invenCreatureData.maxLevel)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.HeroLevelMax);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // A copy of the picks is sent. The hero is only remembered as composing when the send
        // reports true, so a failed send never pairs with a reply.
        if (NetworkManager.instance.SendSumExpCreature(invenCreatureData.instanceId, new List<long>(selectedMaterials)))
            composingInstanceId = invenCreatureData.instanceId;
    }

    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        // Only a ComposeEXP event for the hero sent last counts as the reply; isSuccess is not
        // read.
        if (invenEvent != CreatureInventoryEventType.ComposeEXP || instanceID != composingInstanceId)
        {
            // Another change of the hero shown (a rebirth, a limit break) shows its new level.
            if (invenCreatureData != null && instanceID == invenCreatureData.instanceId)
            {
                ReadMaterials();
                Refresh();
            }
            return;
        }

        // The id is cleared first, so a repeated event for the same hero is not treated as a
        // second result.
        composingInstanceId = -1;

        // The hero record is reloaded so the redraw shows the level after the compose.
        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(instanceID);
        if (item != null)
            invenCreatureData = item;

        // The result comes from the shared result container, not from the event arguments.
        CreatureEXPResult result = ItemTransfromResultContainer.instance.creatureEXPResult;
        if (OnStartComposeEvent != null)
            OnStartComposeEvent(HeroMenuType.LevelUP, result.resultType);
        if (OnUpdateCreatureInventoryEvent != null)
            OnUpdateCreatureInventoryEvent(instanceID);

        // Picks are cleared before the re-read, because the composed monsters are gone.
        selectedMaterials.Clear();
        ReadMaterials();
        Refresh();

        // The popup opens last, after the list and labels already show the new state.
        uiComposeResultLevelUP.Show(result);
    }
}
