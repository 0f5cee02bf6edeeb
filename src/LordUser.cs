using System;
using System.Collections.Generic;

/// <summary>
/// The player's account state: currencies, stamina, the dungeon being played, attendance,
/// event coin, monthly deliveries and the online-time reward. LordUserManager fills the values the
/// server sends in LordInfo; -1 in a count means no value was received yet.
/// </summary>
public class LordUser
{
    /// <summary>
    /// short_type of an AttendanceShort entry.
    /// </summary>
    public const int ShortAttendanceRelay = 0;
    public const int ShortAttendanceDormantRelay = 1;
    public const int ShortAttendanceNewUser = 2;

    /// <summary>
    /// One monthly delivery (coocoo gift) the player bought.
    /// </summary>
    public class CoocooGiftData
    {
        public MonthlyDeliveryType deliveryType;
        /// <summary>
        /// Deliveries still to come.
        /// </summary>
        public int remainCount;
        public DateTime startDate;
        /// <summary>
        /// True when today's delivery mail was already sent.
        /// </summary>
        public bool isReceivedMail;
    }

    // Account
    public string nickName = string.Empty;
    public string myWord = string.Empty;
    public DateTime accountRegisterTime;
    public DateTime lastPlayTime;
    public int userPermission;
    /// <summary>
    /// True for an account registered at most 7 days before this login.
    /// </summary>
    public bool isNewbieUser;

    // Currencies
    public int gold = -1;
    /// <summary>
    /// Jewels held in all (free and bought); cashJewelry is the bought part.
    /// </summary>
    public int cash = -1;
    public int cashJewelry = -1;
    public int cashGold = -1;
    public int coin = -1;
    public int manaStone = -1;
    public int friendShipPoint = -1;

    // Capacities the server allows: friends, monsters, equipment, runes, team presets.
    public int maxFriendCount = -1;
    public int maxMonsterCount = -1;
    public int maxEquipmentCount = -1;
    public int maxRuneCount = -1;
    public int maxPresetCount = -1;

    // Stamina
    public int stamina = -1;
    public int maxStamina = -1;
    /// <summary>
    /// Seconds until the next stamina point.
    /// </summary>
    public float leftTimeUpdateStamina;
    public int nightmareStamina = -1;
    public int maxNightmareStamina = -1;

    // Dungeon being played
    /// <summary>
    /// Key the server gave for the dungeon run in progress; 0 when no run is open.
    /// </summary>
    public int dungeonKey;
    /// <summary>
    /// Floors cleared in the infinity dungeon run in progress.
    /// </summary>
    public int infinityFloorCount;
    /// <summary>
    /// True when the server asks for the battle replay with the result.
    /// </summary>
    public bool replay;

    // Event coin: one coin kind is held at a time.
    public int eventCoinCode = -1;
    public int eventCoin = -1;

    // Attendance
    public int attendanceCheckCount = -1;
    public int reservedAttendanceCheckCount = -1;
    public int shortTermAttendanceCheckCount = -1;
    public int shortTermTargetAttendanceCheckCount = -1;
    public List<AttendanceShort> shortAttendances = new List<AttendanceShort>();
    public AttendanceShort newUserAttendanceData;
    public bool isNeedShowNewUserAttendance;

    // Equipment alchemy: sets made so far and the most allowed, per equipment grade.
    public Dictionary<int, int> alchemySetCounts = new Dictionary<int, int>();
    public Dictionary<int, int> maxAlchemySetCounts = new Dictionary<int, int>();

    /// <summary>
    /// Shop codes of level-up packages whose reward was received.
    /// </summary>
    public HashSet<int> levelupPackageRewardReceived = new HashSet<int>();

    public Dictionary<MonthlyDeliveryType, CoocooGiftData> coocooGifts = new Dictionary<MonthlyDeliveryType, CoocooGiftData>();

    // Online-time reward
    /// <summary>
    /// Reward slots of the online-time event, in the order the server lists them.
    /// </summary>
    public List<OnlineRewardInfo> onlineRewardInfos = new List<OnlineRewardInfo>();
    /// <summary>
    /// Seconds counted by the online-time timer (may start below zero when the device clock is
    /// behind the server).
    /// </summary>
    public float remainOnlineTime;
    /// <summary>
    /// True once the slots are loaded and the online timer runs.
    /// </summary>
    public bool isWorkingOnlineTime;

    public void SetStamina(int currentStamina, int maximumStamina)
    {
        stamina = currentStamina;
        maxStamina = maximumStamina;
    }

    #region Event coin
    /// <summary>
    /// Stores the server's count of the coin. Returns true when the coin kind changed (a new
    /// event coin replaced the held one).
    /// </summary>
    public bool SetEventCoin(int code, int count)
    {
        bool isNewCoin = eventCoinCode != code;
        eventCoinCode = code;
        eventCoin = count;
        return isNewCoin;
    }

    /// <summary>
    /// Adds gained coins. A coin of another kind replaces the held one, starting from the count
    /// given; then true is returned.
    /// </summary>
    public bool AddEventCoin(int code, int count)
    {
        if (eventCoinCode == code)
        {
            eventCoin = Math.Max(eventCoin, 0) + count;
            return false;
        }

        eventCoinCode = code;
        eventCoin = Math.Max(count, 0);
        return true;
    }
    #endregion

    #region Alchemy
    public void SetAlcemySetCount(int grade, int count)
    {
        alchemySetCounts[grade] = count;
    }

    public void SetMaxAlcemySetCount(int grade, int maxCount)
    {
        maxAlchemySetCounts[grade] = maxCount;
    }

    public int GetAlcemySetCount(int grade)
    {
        int count;
        return alchemySetCounts.TryGetValue(grade, out count) ? count : 0;
    }

    public int GetMaxAlcemySetCount(int grade)
    {
        int count;
        return maxAlchemySetCounts.TryGetValue(grade, out count) ? count : 0;
    }
    #endregion

    #region Level-up package
    public void SetLevelupPackageRewardReceived(int shopCode)
    {
        levelupPackageRewardReceived.Add(shopCode);
    }

    public bool IsLevelupPackageRewardReceived(int shopCode)
    {
        return levelupPackageRewardReceived.Contains(shopCode);
    }
    #endregion

    #region Attendance
    /// <summary>
    /// Takes the short attendances the server runs for this account: the relay and dormant relay
    /// check counts, and the new-user attendance with whether its popup should open.
    /// </summary>
    public void SetShortAttendance(List<AttendanceShort> attendances)
    {
        shortAttendances = attendances ?? new List<AttendanceShort>();

        AttendanceShort relay = shortAttendances.Find(a => a != null && a.short_type == ShortAttendanceRelay);
        if (relay != null && relay.check_list != null)
            shortTermAttendanceCheckCount = relay.check_list.Count;

        AttendanceShort dormant = shortAttendances.Find(a => a != null && a.short_type == ShortAttendanceDormantRelay);
        if (dormant != null && dormant.check_list != null)
            shortTermTargetAttendanceCheckCount = dormant.check_list.Count;

        newUserAttendanceData = shortAttendances.Find(a => a != null && a.short_type == ShortAttendanceNewUser);
        isNeedShowNewUserAttendance = newUserAttendanceData != null && newUserAttendanceData.is_popup;
    }
    #endregion

    #region Monthly delivery (coocoo gift)
    public void SetCoocooGiftData(MonthlyDeliveryType deliveryType, int remainCount, DateTime startDate, bool isReceivedMail)
    {
        if (deliveryType == MonthlyDeliveryType.None)
            return;

        CoocooGiftData gift;
        if (coocooGifts.TryGetValue(deliveryType, out gift) == false)
        {
            gift = new CoocooGiftData();
            gift.deliveryType = deliveryType;
            coocooGifts.Add(deliveryType, gift);
        }

        gift.remainCount = remainCount;
        gift.startDate = startDate;
        gift.isReceivedMail = isReceivedMail;
    }

    /// <summary>
    /// True when every monthly delivery kind was bought.
    /// </summary>
    public bool IsCoocooGiftPurchasedAll()
    {
        foreach (MonthlyDeliveryType deliveryType in Enum.GetValues(typeof(MonthlyDeliveryType)))
        {
            if (deliveryType == MonthlyDeliveryType.None)
                continue;
            if (coocooGifts.ContainsKey(deliveryType) == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// True when a bought delivery has run out, so it can be bought again.
    /// </summary>
    public bool IsCoocooGiftRenewable()
    {
        foreach (CoocooGiftData gift in coocooGifts.Values)
        {
            if (gift.remainCount <= 0)
                return true;
        }
        return false;
    }
    #endregion

    #region Online-time reward
    public void ClearOnlineRewardInfo()
    {
        onlineRewardInfos.Clear();
        isWorkingOnlineTime = false;
    }

    /// <summary>
    /// While the slots load (before the timer runs) each entry is added as the next slot. Once the
    /// timer runs, a received reward marks the first slot not yet received. Returns the slot index,
    /// or -1 when no slot took the entry.
    /// </summary>
    public int UpdateOnlineReward(OnlineRewardInfo info)
    {
        if (info == null)
            return -1;

        if (isWorkingOnlineTime == false)
        {
            onlineRewardInfos.Add(info);
            return onlineRewardInfos.Count - 1;
        }

        if (info.is_reward == false)
            return -1;

        int index = onlineRewardInfos.FindIndex(slot => slot.is_reward == false);
        if (index < 0)
            return -1;

        onlineRewardInfos[index].is_reward = true;
        return index;
    }
    #endregion
}
