using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorials. The beginner tutorial is a chain of server steps (putting Alfredo and Sraca in
/// the team, the free equipment capsule, equipping what it gave); curTutorialState is the chain's
/// step the player is on, None once the chain is done. The other tutorials (TutorialFileList) each
/// play once per lord when their menu is first used; those the server counts are also cleared on
/// the server. A step sent to the server (CLEAR_TUTORIAL) is kept until its reply, across a restart
/// too, so it can be sent again.
/// </summary>
public class TutorialManager
{
    public static TutorialManager instance = new TutorialManager();

    /// <summary>
    /// The heroes the team steps of the beginner tutorial put in the attack team.
    /// </summary>
    public const int AlfredoCreatureId = 1114705;
    public const int SracaCreatureId = 1179681;

    private static readonly TutorialNumbering[] beginnerSteps =
    {
        TutorialNumbering.SetPartyAlfredo,
        TutorialNumbering.SetPartySraca,
        TutorialNumbering.FreeShopEquipGacha,
        TutorialNumbering.Equipment,
    };

    /// <summary>
    /// The tutorials the server counts, by the tutorial file that plays them.
    /// </summary>
    private static readonly Dictionary<TutorialFileList, TutorialNumbering> serverTutorials = new Dictionary<TutorialFileList, TutorialNumbering>
    {
        { TutorialFileList.Setequipgear, TutorialNumbering.Equipment },
        { TutorialFileList.Heroexpcompose, TutorialNumbering.ComposeExp },
        { TutorialFileList.Heropotentionupgrade, TutorialNumbering.Potential },
        { TutorialFileList.LordMasteryUpgrade, TutorialNumbering.LordMateryUpgrade },
        { TutorialFileList.EquipDivert, TutorialNumbering.EquipDivert },
        { TutorialFileList.EquipTranscend, TutorialNumbering.EquipTranscend },
    };

    /// <summary>
    /// The menus a tutorial file teaches; it plays only once its menu is open.
    /// </summary>
    private static readonly Dictionary<TutorialFileList, MenuLockType> tutorialMenus = new Dictionary<TutorialFileList, MenuLockType>
    {
        { TutorialFileList.Setequipgear, MenuLockType.EquipSet },
        { TutorialFileList.EquipExtract, MenuLockType.EquipSet },
        { TutorialFileList.EquipDivert, MenuLockType.EquipSet },
        { TutorialFileList.EquipTranscend, MenuLockType.EquipSet },
        { TutorialFileList.Heroexpcompose, MenuLockType.EXPCompose },
        { TutorialFileList.Heropotentionupgrade, MenuLockType.PotentailGradeUP },
        { TutorialFileList.Rebirth, MenuLockType.Rebirth },
        { TutorialFileList.DefenseStart, MenuLockType.Defense },
    };

    private readonly HashSet<TutorialNumbering> clearedTutorials = new HashSet<TutorialNumbering>();
    private readonly HashSet<string> playedTutorials = new HashSet<string>();
    private long loadedLordId = long.MinValue;

    /// <summary>
    /// The step sent to the server and not answered yet; None when there is none.
    /// </summary>
    private TutorialNumbering requestTutorial = TutorialNumbering.None;
    private long requestInstanceID;
    private long requestPotentialID;

    public TutorialNumbering curTutorialState = TutorialNumbering.None;

    /// <summary>
    /// The product the free equipment capsule of the beginner tutorial gave; while it is set the
    /// equipping is the tutorial's step (DirectionSetEquipment) instead of a normal request.
    /// </summary>
    public ShopData serverReward;

    /// <summary>
    /// The hero a team step of the beginner tutorial put in the team; -1 when none.
    /// </summary>
    public long selectedMemeberIntanceID = -1;

    /// <summary>
    /// Whether the battle field shows the movement grid as a guide.
    /// </summary>
    public bool isShowGridBox;

    /// <summary>
    /// Off while the last tutorial step failed on the server and waits to be sent again.
    /// </summary>
    public bool isEnablePushButton = true;

    private bool _isWaitServerRequest;

    /// <summary>
    /// Set from sending a tutorial step until its reply (or its failure) arrives.
    /// </summary>
    public bool IsWaitServerRequest
    {
        get { return _isWaitServerRequest; }
    }

    #region Cleared tutorials

    public bool IsGetTutorialClear(TutorialNumbering tutorialNum)
    {
        return clearedTutorials.Contains(tutorialNum);
    }

    /// <summary>
    /// Records the tutorial as cleared on the server; a beginner step cleared moves the chain on.
    /// </summary>
    public void SetTutorialClear(TutorialNumbering tutorialNum)
    {
        if (tutorialNum == TutorialNumbering.None)
            return;

        clearedTutorials.Add(tutorialNum);

        if (curTutorialState == tutorialNum)
            curTutorialState = GetNextBeginnerStep();
    }

    #endregion

    /// <summary>
    /// Resets what the tutorial in progress holds (the hero selected, the grid guide, the push
    /// button) and, with isResume, puts the player back on the first beginner step not cleared;
    /// without it no tutorial is in progress.
    /// </summary>
    public void InitTutorialManager(bool isResume)
    {
        LoadLordData();

        selectedMemeberIntanceID = -1;
        isShowGridBox = false;
        isEnablePushButton = true;

        curTutorialState = isResume ? GetNextBeginnerStep() : TutorialNumbering.None;
        if (curTutorialState != TutorialNumbering.Equipment)
            serverReward = null;
    }

    /// <summary>
    /// At login, once the cleared tutorials are known: sends again the step the last session left
    /// unanswered (unless the server has it cleared meanwhile) and resumes the beginner tutorial.
    /// </summary>
    public void ReSendTutorial()
    {
        LoadLordData();

        if (requestTutorial != TutorialNumbering.None && IsGetTutorialClear(requestTutorial))
            ClearRequest();

        InitTutorialManager(true);

        if (requestTutorial != TutorialNumbering.None)
            SendStep(requestTutorial, requestInstanceID, requestPotentialID);
    }

    /// <summary>
    /// Sends again the step whose request failed (the player chose to resend).
    /// </summary>
    public void ReSendServerRequest()
    {
        if (requestTutorial == TutorialNumbering.None || _isWaitServerRequest)
            return;

        SendStep(requestTutorial, requestInstanceID, requestPotentialID);
    }

    /// <summary>
    /// The server answered the step: it is cleared, the request forgotten, and the beginner
    /// tutorial moves on. The equipping step uses up the capsule's product.
    /// </summary>
    public void ResultTutorial(Packet_CLEAR_TUTORIAL sendPacket, Result_CLEAR_TUTORIAL result)
    {
        TutorialNumbering tutorialNum = ParseTutorialCode(sendPacket.tutorial_code);

        _isWaitServerRequest = false;
        if (tutorialNum == requestTutorial || tutorialNum == TutorialNumbering.None)
            ClearRequest();

        if (tutorialNum == TutorialNumbering.Equipment)
        {
            serverReward = null;
            PlayerPrefs.DeleteKey(GetKey("serverReward"));
        }

        SetTutorialClear(tutorialNum);
        if (Array.IndexOf(beginnerSteps, tutorialNum) >= 0)
            curTutorialState = GetNextBeginnerStep();
    }

    /// <summary>
    /// On a failed step (false) the push button stops and the step waits to be sent again; the
    /// request is no longer waited for. A step answered (true) starts the button again.
    /// </summary>
    public void SetStopPuchButtonOnServerError(bool isEnable)
    {
        isEnablePushButton = isEnable;
        if (isEnable == false)
            _isWaitServerRequest = false;
    }

    #region Beginner tutorial

    /// <summary>
    /// Whether saving the team is a step of the beginner tutorial: a team step is not cleared yet.
    /// </summary>
    public bool IsEnableSetAttackTeam()
    {
        return IsGetTutorialClear(TutorialNumbering.SetPartyAlfredo) == false
            || IsGetTutorialClear(TutorialNumbering.SetPartySraca) == false;
    }

    /// <summary>
    /// The team step's hero is in the saved team: the step is sent to the server, and the hero is
    /// the one the team windows show selected.
    /// </summary>
    public void SetAttackTeamMember(TutorialNumbering tutorialNum)
    {
        int creatureId = tutorialNum == TutorialNumbering.SetPartySraca ? SracaCreatureId : AlfredoCreatureId;
        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureId);
        selectedMemeberIntanceID = creature != null ? creature.instanceId : -1;

        curTutorialState = tutorialNum;
        SendStep(tutorialNum, 0, 0);
    }

    /// <summary>
    /// The free equipment capsule of the beginner tutorial was drawn: the product is kept for the
    /// equipping step and the step is sent to the server, which gives the equipment.
    /// </summary>
    public void DirectionGetEquipmentGacha(ShopData shopData)
    {
        if (curTutorialState != TutorialNumbering.FreeShopEquipGacha || shopData == null || _isWaitServerRequest)
            return;

        serverReward = shopData;
        PlayerPrefs.SetInt(GetKey("serverReward"), shopData.shopId);
        PlayerPrefs.Save();

        SendStep(TutorialNumbering.FreeShopEquipGacha, 0, 0);
    }

    /// <summary>
    /// The player equipped the capsule's equipment in the equipping step: the step is sent to the
    /// server, which puts it on.
    /// </summary>
    public void DirectionSetEquipment()
    {
        if (serverReward == null || curTutorialState != TutorialNumbering.Equipment || _isWaitServerRequest)
            return;

        SendStep(TutorialNumbering.Equipment, 0, 0);
    }

    #endregion

    #region Menu tutorials

    /// <summary>
    /// Plays the tutorial of a menu if it is due: not while another tutorial or step is going on,
    /// not before its menu is open and only once per lord (for the server's tutorials, only while
    /// the server has it uncleared). The hero tutorials need the hero shown (dataId). The equipping
    /// tutorial is the beginner step and plays only while that step waits for the capsule's
    /// equipment. A server tutorial whose step needs nothing the player chooses is cleared on the
    /// server right away. Returns whether the tutorial plays.
    /// </summary>
    public bool SendServerRequestTutorial(TutorialFileList tutorialFile, long dataId = -1)
    {
        LoadLordData();

        if (_isWaitServerRequest)
            return false;

        if (tutorialFile == TutorialFileList.Setequipgear)
            return curTutorialState == TutorialNumbering.Equipment && serverReward != null;

        if (curTutorialState != TutorialNumbering.None)
            return false;

        TutorialNumbering tutorialNum;
        serverTutorials.TryGetValue(tutorialFile, out tutorialNum);

        if (playedTutorials.Contains(tutorialFile.ToString()))
            return false;
        if (tutorialNum != TutorialNumbering.None && IsGetTutorialClear(tutorialNum))
            return false;

        MenuLockType menuLockType;
        if (tutorialMenus.TryGetValue(tutorialFile, out menuLockType) && GameRule.CanOpenMenuByDungeonClear(menuLockType) == false)
            return false;

        InventoryCreatureData creature = null;
        if (tutorialFile == TutorialFileList.Heroexpcompose || tutorialFile == TutorialFileList.Heropotentionupgrade || tutorialFile == TutorialFileList.HeroSkillUP)
        {
            if (Global.IsInvalidValue(dataId))
                return false;

            creature = InventoryCreatureManager.instance.GetItemAsSameCreature((int)dataId);
            if (creature == null)
                return false;
        }

        SetPlayed(tutorialFile.ToString());

        switch (tutorialNum)
        {
            case TutorialNumbering.EquipDivert:
            case TutorialNumbering.EquipTranscend:
                SendStep(tutorialNum, 0, 0);
                break;
            case TutorialNumbering.ComposeExp:
                SendStep(tutorialNum, creature.instanceId, 0);
                break;
        }
        return true;
    }

    /// <summary>
    /// Whether the soul gear tutorial plays for the hero shown (the hero menu then leaves the info
    /// tab to it): never, as no tutorial file (TutorialFileList) plays one.
    /// </summary>
    public bool EnableSoulGearTutorial(int creatureId)
    {
        return false;
    }

    /// <summary>
    /// The battle field shows the movement grid as a guide until the battle tutorials (mercenary
    /// and lord skill) have been played.
    /// </summary>
    public void EnableShowGridBox()
    {
        LoadLordData();

        isShowGridBox = playedTutorials.Contains(TutorialFileList.UseMercenary.ToString()) == false
            || playedTutorials.Contains(TutorialFileList.UseLordSkill.ToString()) == false;
    }

    #endregion

    private TutorialNumbering GetNextBeginnerStep()
    {
        foreach (TutorialNumbering step in beginnerSteps)
        {
            if (IsGetTutorialClear(step))
                continue;

            // The equipping step directs the capsule's equipment; without it known, the chain ends.
            if (step == TutorialNumbering.Equipment)
            {
                if (serverReward == null)
                    serverReward = ShopDataManager.GetData(PlayerPrefs.GetInt(GetKey("serverReward"), -1));
                if (serverReward == null)
                    return TutorialNumbering.None;
            }
            return step;
        }
        return TutorialNumbering.None;
    }

    private bool SendStep(TutorialNumbering tutorialNum, long instanceID, long potentialID)
    {
        requestTutorial = tutorialNum;
        requestInstanceID = instanceID;
        requestPotentialID = potentialID;
        PlayerPrefs.SetString(GetKey("request"), string.Format("{0},{1},{2}", (int)tutorialNum, instanceID, potentialID));
        PlayerPrefs.Save();

        if (NetworkManager.instance.SendTutorialStep(tutorialNum, instanceID, potentialID) == false)
            return false;

        _isWaitServerRequest = true;
        return true;
    }

    private void ClearRequest()
    {
        requestTutorial = TutorialNumbering.None;
        requestInstanceID = 0;
        requestPotentialID = 0;
        PlayerPrefs.DeleteKey(GetKey("request"));
        PlayerPrefs.Save();
    }

    private void SetPlayed(string tutorialName)
    {
        if (playedTutorials.Add(tutorialName) == false)
            return;

        PlayerPrefs.SetString(GetKey("played"), string.Join(",", playedTutorials));
        PlayerPrefs.Save();
    }

    private static TutorialNumbering ParseTutorialCode(string tutorialCode)
    {
        int code;
        if (int.TryParse(tutorialCode, out code) == false)
            return TutorialNumbering.None;
        return (TutorialNumbering)code;
    }

    private static long GetLordId()
    {
        LordData lordData = LordUserManager.instance.lordData;
        return lordData != null ? lordData.lordID : -1L;
    }

    private static string GetKey(string name)
    {
        return string.Format("Tutorial.{0}.{1}", GetLordId(), name);
    }

    /// <summary>
    /// Reads what this lord's earlier sessions left (tutorials played, the step unanswered) the
    /// first time the lord's tutorials are used.
    /// </summary>
    private void LoadLordData()
    {
        long lordId = GetLordId();
        if (lordId == loadedLordId)
            return;

        loadedLordId = lordId;
        playedTutorials.Clear();
        string played = PlayerPrefs.GetString(GetKey("played"), string.Empty);
        foreach (string name in played.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            playedTutorials.Add(name);
        }

        requestTutorial = TutorialNumbering.None;
        requestInstanceID = 0;
        requestPotentialID = 0;
        string[] request = PlayerPrefs.GetString(GetKey("request"), string.Empty).Split(',');
        int code;
        if (request.Length == 3 && int.TryParse(request[0], out code))
        {
            long.TryParse(request[1], out requestInstanceID);
            long.TryParse(request[2], out requestPotentialID);
            requestTutorial = (TutorialNumbering)code;
        }
    }
}
