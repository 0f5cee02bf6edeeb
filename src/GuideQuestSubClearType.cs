/// <summary>
/// Action that can clear a guide quest step.
/// </summary>
public enum GuideQuestSubClearType
{
    OwnCharacter,
    SkillLevelup,
    CheckSkillLevel,
    ChangePotential,
    Enchant,
    SetEquipment,
    EquipDisassemble,
    DivertEquipment,
    TranscendEquipment,
    LordMasteryUpgrade,
    SendFriendshipPoint,
    StartExpedition,
    CheckTheStory,
}
