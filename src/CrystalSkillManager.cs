using System.Collections.Generic;
using StatusEffectSnapInfo = GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo;

/// <summary>
/// The crystal skills of the world boss raid: the skills of the lord's ship, learned by levelling
/// them (skillLevels, as the ship's info gives them). In a raid battle the learned ones can be
/// used, and the effects they put in force are kept so that a resumed battle has them again.
/// </summary>
public class CrystalSkillManager
{
    public static CrystalSkillManager instance = new CrystalSkillManager();

    /// <summary>
    /// Level of each crystal skill of the ship, in the order of the ship info's skill_levels; 0
    /// for one not learned.
    /// </summary>
    public int[] skillLevels = new int[0];

    /// <summary>
    /// The skills (indexes into skillLevels) usable in the current raid battle, as CreateInfo
    /// found them.
    /// </summary>
    public List<int> battleSkillIndexes = new List<int>();

    /// <summary>
    /// Effects of crystal skills in force in the current raid battle.
    /// </summary>
    public List<StatusEffectSnapInfo> crystalSkillEffects = new List<StatusEffectSnapInfo>();

    /// <summary>
    /// Whether the ship has a crystal skill to use: at least one is learned.
    /// </summary>
    public bool IsEnableCrystalSkill()
    {
        if (skillLevels == null)
        {
            return false;
        }

        foreach (int level in skillLevels)
        {
            if (level > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets up a raid battle: the learned skills are the ones it can use, and no effect is in
    /// force yet.
    /// </summary>
    public void CreateInfo()
    {
        battleSkillIndexes.Clear();
        if (skillLevels != null)
        {
            for (int i = 0; i < skillLevels.Length; i++)
            {
                if (skillLevels[i] > 0)
                {
                    battleSkillIndexes.Add(i);
                }
            }
        }
        crystalSkillEffects.Clear();
    }

    /// <summary>
    /// Puts back the crystal skill effects a resumed raid battle had in force (from its snapshot).
    /// </summary>
    public void RestoreCrystalSkillEffect(List<StatusEffectSnapInfo> savedEffects)
    {
        crystalSkillEffects = savedEffects != null ? new List<StatusEffectSnapInfo>(savedEffects) : new List<StatusEffectSnapInfo>();
    }
}
