/// <summary>
/// Kind of object spawned on a stage.
/// </summary>
public enum StageObjectType
{
    Player,
    Monster,
    Npc,
    TutorialPlayer,
    NpcPlayer,
    NpcLordCharacter,
    PVPMonster,
    NightmareNPCPlayer,
    MapObject,
    MapItem,
    LordCharacter,
    GuildLorder,
    CrystalSkillPlayer,
}
