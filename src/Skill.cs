/// <summary>
/// A skill as a stage object has it: its data (with the caster's overlaps applied), who casts it,
/// the skill it came from and its cooldown in turns. What the skill does in battle is not kept
/// here, only its state.
/// </summary>
public class Skill
{
    public Character caster;
    public SkillData data;
    /// <summary>
    /// The skill this one was derived from (a skill's follow-up or copy); its own id otherwise.
    /// </summary>
    public int rootSkillId;
    public SkillFromType fromType;
    /// <summary>
    /// Turns left before the skill can be used again; 0 when it is ready.
    /// </summary>
    public int remainCoolTime;

    public Skill(Character caster, SkillData data, int rootSkillId, SkillFromType fromType)
    {
        this.caster = caster;
        this.data = data;
        this.rootSkillId = rootSkillId;
        this.fromType = fromType;
    }

    /// <summary>
    /// The skill's id; -1 when it has no data.
    /// </summary>
    public int skillId
    {
        get { return data != null ? data.skillId : -1; }
    }

    /// <summary>
    /// A negative cooldown counts as ready (0).
    /// </summary>
    public void SetRemainCoolTime(int coolTime)
    {
        remainCoolTime = coolTime < 0 ? 0 : coolTime;
    }
}
