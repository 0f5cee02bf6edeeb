/// <summary>
/// A status effect (buff, debuff, trap) on a stage object: the skill and effect it comes from, its
/// power, the turn it began, whether it has fired and how often its condition was met. A copied
/// effect also names the skill and caster it was copied from. containerType holds the kind of
/// effect list it belongs to as a number, as the game snapshot keeps it.
/// </summary>
public class StatusEffect
{
    public int containerType;
    public Skill skill;
    public int effectIndex;
    public float effectPower;
    public int turnNo;
    public bool isInvoked;
    public int conditionCount;
    public SkillFromType skillFromType;
    public bool isCopiedEffect;
    public int copyBuffSkillId;
    public Character copyBuffSkillCaster;
    /// <summary>
    /// The tile of the trap that put the effect on; null when it did not come from a trap.
    /// </summary>
    public string trapTileName;

    public int skillId
    {
        get { return skill != null ? skill.skillId : -1; }
    }

    /// <summary>
    /// Whether this is the same effect (same list, skill and effect of the skill) as another.
    /// </summary>
    public bool IsSameEffect(int otherContainerType, int otherSkillId, int otherEffectIndex)
    {
        return containerType == otherContainerType && skillId == otherSkillId && effectIndex == otherEffectIndex;
    }
}
