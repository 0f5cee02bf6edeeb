using UnityEngine;

/// <summary>
/// The world boss ship's repair shop: the ship's HP (while a repair is under way, the HP it has
/// regained by now), the time the repair still takes, and two ways to repair: over time
/// (SendRepairBegin_UseTime) or at once for jewels (SendRepairImmediatly). It is reached in the
/// lobby (Spwan.LOBBY) or found on the way (Spwan.TRAVEL, a lobby event), which the NPC's line
/// tells apart. It follows the ship's info while it shows.
/// </summary>
public class WorldBossLobbyRepairGUI : WorldBossPopupBaseGUI
{
    /// <summary>
    /// Where the repair shop was reached.
    /// </summary>
    public enum Spwan
    {
        LOBBY,
        TRAVEL,
    }

    /// <summary>
    /// The NPC's line when the repair shop is found on the way.
    /// </summary>
    public const int TravelNpcLineId = 103940;

    [SerializeField]
    private UILabel uiNpcName;
    [SerializeField]
    private UILabel uiNpcLine;
    [SerializeField]
    private UISlider uiShipHpSlider;
    [SerializeField]
    private UISprite uiShipHpSprite;
    [SerializeField]
    private UILabel uiShipHpLabel;
    [SerializeField]
    private UILabel uiRepairTimeTitle;
    [SerializeField]
    private UILabel uiRepairTime;
    [SerializeField]
    private UIButton uiRepairTimeButton;
    [SerializeField]
    private UIButton uiRepairNowButton;

    private Spwan spawnType = Spwan.LOBBY;
    private float elapsedTimeUpdate;

    protected override UIText TitleText
    {
        get { return UIText.WorldBossRepairTitle; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (uiNpcName != null)
            uiNpcName.text = StringTableManager.GetStringAtValue(WorldBossRaidManager.NPCNameStringId);
        if (uiRepairTimeTitle != null)
            uiRepairTimeTitle.text = StringTableManager.GetString(UIText.WorldBossRepairTimeTitle);

        if (uiRepairTimeButton != null)
        {
            uiRepairTimeButton.titleText = StringTableManager.GetString(UIText.WorldBossRepairUseTime);
            UIEventListener.Get(uiRepairTimeButton.gameObject).onClick += OnRepairTimeButtonPressed;
        }
        if (uiRepairNowButton != null)
        {
            uiRepairNowButton.titleText = StringTableManager.GetString(UIText.WorldBossRepairUseCash);
            UIEventListener.Get(uiRepairNowButton.gameObject).onClick += OnRepairNowButtonPressed;
        }
    }

    protected override void OnDestroy()
    {
        if (uiRepairTimeButton != null)
            UIEventListener.Get(uiRepairTimeButton.gameObject).onClick -= OnRepairTimeButtonPressed;
        if (uiRepairNowButton != null)
            UIEventListener.Get(uiRepairNowButton.gameObject).onClick -= OnRepairNowButtonPressed;
        base.OnDestroy();
    }

    /// <summary>
    /// The repair's time left and the HP regained are counted once a second.
    /// </summary>
    protected override void Update()
    {
        if (WorldBossRaidManager.instance.worldBossShipInfo.isRepairing == false)
            return;

        elapsedTimeUpdate += Time.deltaTime;
        if (elapsedTimeUpdate < 1f)
            return;
        elapsedTimeUpdate = 0f;
        UpdateDisplay();
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// Where the shop was reached; the NPC greets accordingly.
    /// </summary>
    public void SetData(Spwan spawn)
    {
        spawnType = spawn;
        if (uiNpcLine != null)
        {
            uiNpcLine.text = spawn == Spwan.TRAVEL
                ? StringTableManager.GetStringAtValue(TravelNpcLineId)
                : StringTableManager.GetString(UIText.WorldBossRepairShopDesc);
        }
        UpdateDisplay();
    }

    /// <summary>
    /// Shows the ship as it stands now.
    /// </summary>
    public void UpdateDisplay()
    {
        WorldBossShipInfo shipInfo = WorldBossRaidManager.instance.worldBossShipInfo;
        int currentHp = GetCurrentHp();
        int maxHp = shipInfo.maxShipHp;

        if (uiShipHpSlider != null)
            uiShipHpSlider.value = maxHp > 0 ? Mathf.Clamp01((float)currentHp / maxHp) : 0f;
        if (uiShipHpSprite != null)
            uiShipHpSprite.color = shipInfo.GetColorByGradeOfShipHp(shipInfo.GetCradeOfShipHp(currentHp, maxHp));
        if (uiShipHpLabel != null)
            uiShipHpLabel.text = string.Format("{0}/{1}", currentHp, maxHp);

        bool isRepairing = shipInfo.isRepairing;
        if (uiRepairTime != null)
        {
            if (isRepairing)
            {
                bool lessThanOneSecond;
                uiRepairTime.text = GameRule.instance.GetLeftTimeString(shipInfo.repairEndTime, out lessThanOneSecond);
            }
            else
            {
                uiRepairTime.text = string.Empty;
            }
        }
        if (uiRepairTimeTitle != null)
            uiRepairTimeTitle.gameObject.SetActive(isRepairing);

        bool isFull = maxHp > 0 && currentHp >= maxHp;
        if (uiRepairTimeButton != null)
            uiRepairTimeButton.isEnabled = isFull == false && isRepairing == false;
        if (uiRepairNowButton != null)
            uiRepairNowButton.isEnabled = isFull == false;
    }

    /// <summary>
    /// The ship's HP now: while a repair is under way, what the shipyard has regained by now (the
    /// shipyard's level 1 repair of the cycle's world), as the lobby shows it.
    /// </summary>
    private static int GetCurrentHp()
    {
        WorldBossRaidManager raid = WorldBossRaidManager.instance;
        WorldBossShipInfo shipInfo = raid.worldBossShipInfo;
        int currentHp = shipInfo.currentShipHp;
        if (shipInfo.isRepairing)
        {
            ShipyardData repairData = ShipyardDataManager.GetRepairData((byte)raid.worldBossRaidInfo.worldType, 1);
            if (repairData != null)
            {
                int repairMinutesUnit;
                int.TryParse(repairData.timeRequired, out repairMinutesUnit);
                currentHp = shipInfo.GetExpectedRepairedHP(repairMinutesUnit, repairData.repairHpValue);
            }
        }
        return currentHp;
    }

    private bool CanRepair(bool byTime)
    {
        WorldBossShipInfo shipInfo = WorldBossRaidManager.instance.worldBossShipInfo;
        if (shipInfo.maxShipHp > 0 && GetCurrentHp() >= shipInfo.maxShipHp)
        {
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.WorldBossShipHpFull));
            return false;
        }
        if (byTime && shipInfo.isRepairing)
        {
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.WorldBossAlreadyRepairing));
            return false;
        }
        return true;
    }

    private void OnRepairTimeButtonPressed(GameObject go)
    {
        if (CanRepair(true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendRepairBegin_UseTime(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
    }

    private void OnRepairNowButtonPressed(GameObject go)
    {
        if (CanRepair(false) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendRepairImmediatly(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
    }

    protected override void OnUpdateWorldBoss(WorldBossEvent worldBossEvent)
    {
        switch (worldBossEvent)
        {
            case WorldBossEvent.SHIP_INFO:
            case WorldBossEvent.SHIP_REPAIR_USE_TIME:
            case WorldBossEvent.SHIP_REPAIR_USE_CASH:
            case WorldBossEvent.WorldBossGetWorldBossInfo:
                UpdateDisplay();
                break;
        }
    }
}
