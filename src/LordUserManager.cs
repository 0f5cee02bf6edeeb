using UnityEngine;

/// <summary>
/// The player's lord: account and currencies (lordUser), level, mastery and costume (lordData),
/// the rewards of the dungeon run in progress and the lord's lobby model. While the GUI visits
/// another lord (InventoryManagerBase.IsVisitMode), lordUser and lordData are that lord's, filled
/// from the visit reply; the player's own stay as they are.
/// </summary>
public class LordUserManager
{
    public static LordUserManager instance = new LordUserManager();

    private LordUser myLordUser = new LordUser();
    private LordData myLordData = new LordData();
    private LordUser visitLordUser = new LordUser();
    private LordData visitLordData = new LordData();

    /// <summary>
    /// Lord whose data the visit values hold, -1 before any visit.
    /// </summary>
    public long visitUserId = -1;

    public DungeonClientReward dungeonClientReward = new DungeonClientReward();
    public DungeonServerReward dungeonServerReward = new DungeonServerReward();

    /// <summary>
    /// The lord's model for the lobby menus (CreateLordModel), null until made. It carries
    /// SpinWithMouse, whose rotation the lord menu reads.
    /// </summary>
    public GameObject lordModel;

    /// <summary>
    /// Where the model was, and how it was placed, before LordModelSetParent moved it.
    /// </summary>
    private bool isModelMoved;
    private Transform modelBaseParent;
    private Vector3 modelBasePosition;
    private Quaternion modelBaseRotation;
    private Vector3 modelBaseScale;

    public LordUser lordUser
    {
        get { return InventoryManagerBase.IsVisitMode() ? visitLordUser : myLordUser; }
    }

    public LordData lordData
    {
        get { return InventoryManagerBase.IsVisitMode() ? visitLordData : myLordData; }
    }

    /// <summary>
    /// Applies the server's lord info and returns what changed. Values the reply leaves out (-1,
    /// an empty nickname, level 0) keep what is held. Gold is kept as sent, gold and cash_gold
    /// apart; jewels are held in all (cash is jewelry, the free part, plus cash_jewelry, the
    /// bought part). With isCheckLevelUp, a rise in the player's lord level is reported to the
    /// analytics account (the login sets the level it starts from without it).
    /// </summary>
    public LordFlag UpdateServerData(LordInfo info, bool isCheckLevelUp = true)
    {
        LordFlag flag = LordFlag.Undefined;
        if (info == null)
            return flag;

        LordUser user = lordUser;
        LordData data = lordData;
        int beforeLevel = data.lordLevel;

        // A reply with the lord's id carries the whole lord, gender included.
        if (info.lord_idx >= 0)
        {
            data.lordID = info.lord_idx;
            data.gender = info.gender;
        }
        if (string.IsNullOrEmpty(info.nick_name) == false)
            user.nickName = info.nick_name;
        if (data.creatureData == null)
            data.creatureData = CreatureDataManager.GetData(LordData.LordCreatureId);

        // Gold
        if (info.gold >= 0)
            flag |= Apply(ref user.gold, info.gold, LordFlag.Gold);
        if (info.cash_gold >= 0)
            flag |= Apply(ref user.cashGold, info.cash_gold, LordFlag.Gold);

        // Jewels; the lord flags have no value of their own for them, so they count as Gold.
        if (info.jewelry >= 0 || info.cash_jewelry >= 0)
        {
            int beforeCashJewelry = Mathf.Max(user.cashJewelry, 0);
            int freeJewelry = info.jewelry >= 0 ? info.jewelry : Mathf.Max(user.cash, 0) - beforeCashJewelry;
            int cashJewelry = info.cash_jewelry >= 0 ? info.cash_jewelry : beforeCashJewelry;
            flag |= Apply(ref user.cash, freeJewelry + cashJewelry, LordFlag.Gold);
            flag |= Apply(ref user.cashJewelry, cashJewelry, LordFlag.Gold);
        }

        // Coins have no lord flag of their own either.
        if (info.coin >= 0)
            flag |= Apply(ref user.coin, info.coin, LordFlag.Gold);
        if (info.manastone >= 0)
            flag |= Apply(ref user.manaStone, info.manastone, LordFlag.ManaStone);
        if (info.friendship_point >= 0)
            flag |= Apply(ref user.friendShipPoint, info.friendship_point, LordFlag.FriendshipPoint);

        // Level and experience; mastery points come with levels, so they count as Lordpoint.
        if (info.lord_level > 0)
            flag |= Apply(ref data.lordLevel, info.lord_level, LordFlag.Lordpoint);
        if (info.ex_level >= 0)
            flag |= Apply(ref data.exLevel, info.ex_level, LordFlag.Lordpoint);
        if (info.experience >= 0)
            flag |= Apply(ref data.exp, info.experience, LordFlag.Lordpoint);

        // Stamina
        if (info.stamina >= 0 || info.max_stamina >= 0)
        {
            int stamina = info.stamina >= 0 ? info.stamina : user.stamina;
            int maxStamina = info.max_stamina >= 0 ? info.max_stamina : user.maxStamina;
            if (stamina != user.stamina || maxStamina != user.maxStamina)
                flag |= LordFlag.Stamina;
            user.SetStamina(stamina, maxStamina);
        }
        if (info.stamina_time >= 0)
        {
            user.leftTimeUpdateStamina = info.stamina_time;
            flag |= LordFlag.Stamina;
        }
        if (info.nightmare_stamina >= 0)
            flag |= Apply(ref user.nightmareStamina, info.nightmare_stamina, LordFlag.Stamina);
        if (info.nightmare_stamina_max >= 0)
            flag |= Apply(ref user.maxNightmareStamina, info.nightmare_stamina_max, LordFlag.Stamina);

        // Mastery points and the points left to buy
        if (info.bt_lord_point >= 0)
            flag |= Apply(ref data.battlePoint, info.bt_lord_point, LordFlag.Lordpoint);
        if (info.ut_lord_point >= 0)
            flag |= Apply(ref data.supportPoint, info.ut_lord_point, LordFlag.Lordpoint);
        if (info.bt_buy_left_count >= 0)
            flag |= Apply(ref data.enablePurchaseBattlePoint, info.bt_buy_left_count, LordFlag.Lordpoint);
        if (info.ut_buy_left_count >= 0)
            flag |= Apply(ref data.enablePurchaseUtilPoint, info.ut_buy_left_count, LordFlag.Lordpoint);
        if (info.mastery_reset_count >= 0)
            data.masteryResetCount = info.mastery_reset_count;
        if (info.lord_gauge >= 0)
            data.SetLordGauge(info.lord_gauge);

        // Capacities
        if (info.friend_max >= 0)
            user.maxFriendCount = info.friend_max;
        if (info.monster_max >= 0)
            user.maxMonsterCount = info.monster_max;
        if (info.equipment_max >= 0)
            user.maxEquipmentCount = info.equipment_max;
        if (info.rune_max >= 0)
            user.maxRuneCount = info.rune_max;
        if (info.preset_max >= 0)
            user.maxPresetCount = info.preset_max;

        if (isCheckLevelUp && InventoryManagerBase.IsVisitMode() == false
            && beforeLevel > 0 && data.lordLevel > beforeLevel && TDGAAccount.current != null)
        {
            TDGAAccount.current.SetLevel(data.lordLevel);
        }

        return flag;
    }

    private static LordFlag Apply(ref int value, int newValue, LordFlag changedFlag)
    {
        if (value == newValue)
            return LordFlag.Undefined;

        value = newValue;
        return changedFlag;
    }

    /// <summary>
    /// Starts the visit values for userId afresh, before a visit reply fills them. The soul gear
    /// store, which a visit also fills, is emptied here too.
    /// </summary>
    public void ClearVisitCache(long userId)
    {
        visitLordUser = new LordUser();
        visitLordData = new LordData();
        visitUserId = userId;

        InventorySoulGearManager.instance.ClearVisitCache(userId);
    }

    #region Lord model
    /// <summary>
    /// Makes the lord's model, inactive. isRecreate rebuilds a model already made (after a costume
    /// change), in the place the old one had; otherwise a made model is kept.
    /// </summary>
    public void CreateLordModel(bool isRecreate)
    {
        if (lordModel != null)
        {
            if (isRecreate == false)
                return;

            Transform oldTrans = lordModel.transform;
            Transform parent = oldTrans.parent;
            Vector3 position = oldTrans.localPosition;
            Quaternion rotation = oldTrans.localRotation;
            Vector3 scale = oldTrans.localScale;
            bool isActive = lordModel.activeSelf;
            Object.Destroy(lordModel);

            lordModel = MakeLordModel();
            Transform trans = lordModel.transform;
            trans.SetParent(parent, false);
            trans.localPosition = position;
            trans.localRotation = rotation;
            trans.localScale = scale;
            lordModel.SetActive(isActive);
            return;
        }

        lordModel = MakeLordModel();
        lordModel.SetActive(false);
        isModelMoved = false;
    }

    private GameObject MakeLordModel()
    {
        LordData data = myLordData;
        string name = "LordModel";
        if (data.creatureData != null)
            name += "_" + data.creatureData.creatureIcon;
        if (data.costumeData != null)
            name += "_" + data.costumeData.costumeId;

        GameObject model = new GameObject(name);
        model.AddComponent<SpinWithMouse>();
        return model;
    }

    /// <summary>
    /// The lord's model, made when there is none yet.
    /// </summary>
    public GameObject GetLordModel()
    {
        if (lordModel == null)
            CreateLordModel(false);
        return lordModel;
    }

    /// <summary>
    /// Puts the model under parent (a menu's model anchor); LordModelBackParent returns it.
    /// </summary>
    public void LordModelSetParent(Transform parent)
    {
        GameObject model = GetLordModel();
        Transform trans = model.transform;
        if (isModelMoved == false)
        {
            modelBaseParent = trans.parent;
            modelBasePosition = trans.localPosition;
            modelBaseRotation = trans.localRotation;
            modelBaseScale = trans.localScale;
            isModelMoved = true;
        }

        trans.SetParent(parent, false);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Returns the model to where it was before LordModelSetParent, as it was placed there, and
    /// hides it.
    /// </summary>
    public void LordModelBackParent()
    {
        if (lordModel == null || isModelMoved == false)
            return;

        Transform trans = lordModel.transform;
        trans.SetParent(modelBaseParent, false);
        trans.localPosition = modelBasePosition;
        trans.localRotation = modelBaseRotation;
        trans.localScale = modelBaseScale;
        isModelMoved = false;
        lordModel.SetActive(false);
    }
    #endregion
}
