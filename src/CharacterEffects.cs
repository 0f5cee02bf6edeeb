using System.Collections.Generic;

/// <summary>
/// The status effects on a stage object (Character.effects), in the order they were put on.
/// </summary>
public class CharacterEffects
{
    public Character owner;
    public List<StatusEffect> statusEffects = new List<StatusEffect>();

    public CharacterEffects(Character owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Puts a saved effect back on the object. The same effect (same list, skill and effect index)
    /// is replaced rather than doubled, so restoring twice leaves one. Returns the effect; null
    /// when there is no skill.
    /// </summary>
    public StatusEffect RestoreEffect(int containerType, Skill skill, int effectIndex, float effectPower, int turnNo, bool isInvoked, int conditionCount,
        SkillFromType skillFromType, bool isCopiedEffect, int copyBuffSkillId, Character copyBuffSkillCaster, string trapTileName)
    {
        if (skill == null)
            return null;

        StatusEffect effect = new StatusEffect();
        effect.containerType = containerType;
        effect.skill = skill;
        effect.effectIndex = effectIndex;
        effect.effectPower = effectPower;
        effect.turnNo = turnNo;
        effect.isInvoked = isInvoked;
        effect.conditionCount = conditionCount;
        effect.skillFromType = skillFromType;
        effect.isCopiedEffect = isCopiedEffect;
        effect.copyBuffSkillId = copyBuffSkillId;
        effect.copyBuffSkillCaster = copyBuffSkillCaster;
        effect.trapTileName = trapTileName;

        int index = statusEffects.FindIndex(e => e.IsSameEffect(containerType, skill.skillId, effectIndex));
        if (index >= 0)
            statusEffects[index] = effect;
        else
            statusEffects.Add(effect);
        return effect;
    }

}
