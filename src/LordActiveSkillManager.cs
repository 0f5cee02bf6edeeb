using System;
using System.Collections.Generic;
using UnityEngine;
using StatusEffectSnapInfo = GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo;

/// <summary>
/// The lord's active skills: each opens when its dungeon is cleared (Tables/LordActiveSkillManager.json).
/// A newly opened skill is announced once (a direction, queued in newSkillDirections; which were
/// announced is kept per lord in PlayerPrefs). In a battle the skills open at its start can be
/// used, and the effects they put in force are kept so that a resumed battle has them again.
/// </summary>
public class LordActiveSkillManager
{
    public static LordActiveSkillManager instance = new LordActiveSkillManager();

    public LordActiveSkillTable[] data;

    /// <summary>
    /// The skills usable in the current battle, as CreateInfo found them.
    /// </summary>
    public List<int> battleSkillIds = new List<int>();

    /// <summary>
    /// Effects of lord skills in force in the current battle.
    /// </summary>
    public List<StatusEffectSnapInfo> influences = new List<StatusEffectSnapInfo>();

    /// <summary>
    /// Skills opened whose direction has not played yet, oldest first; the lobby plays and removes
    /// them.
    /// </summary>
    public List<int> newSkillDirections = new List<int>();

    public LordActiveSkillManager()
    {
        data = GameTable.Load<LordActiveSkillTable>("LordActiveSkillManager");
    }

    /// <summary>
    /// Whether the lord has a skill to use: at least one is open.
    /// </summary>
    public bool IsEnableLordSkill()
    {
        return Array.Exists(data, IsOpenSkill);
    }

    /// <summary>
    /// Sets up a battle: the skills open now are the ones it can use, and no effect is in force
    /// yet.
    /// </summary>
    public void CreateInfo()
    {
        battleSkillIds.Clear();
        foreach (LordActiveSkillTable row in data)
        {
            if (IsOpenSkill(row))
            {
                battleSkillIds.Add(row.skillId);
            }
        }
        influences.Clear();
    }

    /// <summary>
    /// Puts back the lord skill effects a resumed battle had in force (from its snapshot).
    /// </summary>
    public void RestoreInfluences(List<StatusEffectSnapInfo> savedInfluences)
    {
        influences = savedInfluences != null ? new List<StatusEffectSnapInfo>(savedInfluences) : new List<StatusEffectSnapInfo>();
    }

    /// <summary>
    /// After dungeon clears came in (clearedDungeonId: the highest cleared, -1 for none): every
    /// skill now open that was never announced is queued for its direction and marked announced.
    /// </summary>
    public void ProcessNewLordSkillDirection(int clearedDungeonId)
    {
        if (Global.IsInvalidValue(clearedDungeonId))
        {
            return;
        }

        foreach (LordActiveSkillTable row in data)
        {
            if (IsOpenSkill(row) == false)
            {
                continue;
            }

            string key = GetDirectionKey(row.skillId);
            if (PlayerPrefs.GetInt(key, 0) != 0)
            {
                continue;
            }

            PlayerPrefs.SetInt(key, 1);
            if (newSkillDirections.Contains(row.skillId) == false)
            {
                newSkillDirections.Add(row.skillId);
            }
        }
        PlayerPrefs.Save();
    }

    private static bool IsOpenSkill(LordActiveSkillTable row)
    {
        return row != null && (Global.IsInvalidValue(row.openDungeonId) || DungeonManager.instance.isClearDungeon(row.openDungeonId));
    }

    private static string GetDirectionKey(int skillId)
    {
        return "LordSkillDirection_" + LordUserManager.instance.lordData.lordID + "_" + skillId;
    }
}
