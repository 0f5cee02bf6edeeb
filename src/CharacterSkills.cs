using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The skills of a stage object (Character.skills), in the order they were given.
/// </summary>
public class CharacterSkills : IEnumerable<Skill>
{
    public Character owner;
    private readonly List<Skill> skills = new List<Skill>();

    public CharacterSkills(Character owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// The skill with that id, or null when the object does not have it.
    /// </summary>
    public Skill GetSkillWithID(int skillId)
    {
        return skills.Find(s => s.skillId == skillId);
    }

    public IEnumerator<Skill> GetEnumerator()
    {
        return skills.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
