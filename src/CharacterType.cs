/// <summary>
/// Kinds of character: player variants, NPC, map item, monster, map object.
/// </summary>
public enum CharacterType
{
    Player,
    TutorialPlayer,
    NightmareNPCPlayer,
    Npc,
    MapItem,
    Monster,
    MapObject,
}
