using System.Collections.Generic;

/// <summary>
/// The guild skills of a guild raid run: which guild skills the run offers (the guild skill
/// table's, for a player in a guild) and the guild skill effects in force, which a restored run
/// takes back from its snapshot.
/// </summary>
public class GuildSkillManager
{
    public static GuildSkillManager instance = new GuildSkillManager();

    /// <summary>
    /// True once CreateInfo has set up the run.
    /// </summary>
    public bool isCreated;

    /// <summary>
    /// The guild skills the run offers, in table order; none for a player without a guild.
    /// </summary>
    public List<GuildSkillInfo> guildSkillList = new List<GuildSkillInfo>();

    /// <summary>
    /// The guild skill effects in force in the run.
    /// </summary>
    public List<GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo> guildSkillEffectList = new List<GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo>();

    /// <summary>
    /// Sets up a guild raid run: the guild skills it offers, no effect in force yet.
    /// </summary>
    public void CreateInfo()
    {
        guildSkillList.Clear();
        guildSkillEffectList.Clear();

        if (GuildSystemManager.instance.guildUserType != GuildUserType.NoMember && GuildSkillInfoManager.instance.data != null)
        {
            foreach (GuildSkillInfo skillInfo in GuildSkillInfoManager.instance.data)
            {
                if (skillInfo != null)
                    guildSkillList.Add(skillInfo);
            }
        }

        isCreated = true;
    }

    /// <summary>
    /// Whether the run offers guild skills (the skill window shows only then).
    /// </summary>
    public bool IsEnableGuildSkill()
    {
        return isCreated && guildSkillList.Count > 0;
    }

    /// <summary>
    /// A restored run takes back the guild skill effects its snapshot kept (a null list leaves
    /// none).
    /// </summary>
    public void RestoreGuildSkillEffect(List<GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo> effectList)
    {
        guildSkillEffectList.Clear();
        if (effectList != null)
        {
            guildSkillEffectList.AddRange(effectList);
        }
    }
}
