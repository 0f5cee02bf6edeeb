/// <summary>
/// Tutorials, by the name of the tutorial file each plays.
/// </summary>
public enum TutorialFileList
{
    DefenseStart,
    EquipDivert,
    EquipExtract,
    EquipTranscend,
    HellFireSkillUP,
    Heroexpcompose,
    Heropotentionupgrade,
    HeroSkillUP,
    LibraryintheSky,
    LordMasteryUpgrade,
    NeptisTutorial,
    RaidGuildSkill,
    Rebirth,
    Setequipgear,
    Towerofdawn,
    UseLordSkill,
    UseMercenary,
}
