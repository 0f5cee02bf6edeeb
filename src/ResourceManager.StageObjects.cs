using System;
using UnityEngine;

// The stage object factories of ResourceManager. GameStage.Spawning.cs (CreateSpawningObject) is their
// caller: it places what they return on a tile, sets it up and starts it.
public partial class ResourceManager
{
    public const string CharacterPrefabPath = "/Resources/Character";
    public const string MapObjectPrefabPath = "/Resources/Map/Object";
    public const string MapItemPrefabPath = "/Resources/Map/Item";

    /// <summary>
    /// A new copy of a prefab (a placeholder here) with a stage object component of that type on it,
    /// given its data; null when there is no prefab.
    /// </summary>
    private static Character CreateStageObject(Type characterType, string folderPath, string prefabName, int dataId,
        SpawnContainerAdditionalData specialSpawnData, bool[] isActiveEquip, InventoryCreatureData characterItem)
    {
        GameObject go = LoadPrefabFromAssetBundle(GetAssetBundlePath(folderPath, prefabName, false), prefabName, true, true);
        if (go == null)
            return null;

        Character character = go.AddComponent(characterType) as Character;
        if (character == null)
        {
            UnityEngine.Object.Destroy(go);
            return null;
        }

        character.Init(dataId, specialSpawnData, isActiveEquip, characterItem);
        return character;
    }

    /// <summary>
    /// A hero, monster or NPC of the stage, of the Character type the stage asks for. The model is
    /// the creature's (its creatureIcon names it): a hero's from its inventory data, a monster's
    /// through the monster table.
    /// </summary>
    public static Character CreateCharacter(Type characterType, int dataId, SpawnContainerAdditionalData specialSpawnData, bool[] isActiveEquip, InventoryCreatureData characterItem)
    {
        CreatureData creatureData = characterItem != null ? characterItem.data : CreatureDataManager.GetData(dataId);
        if (creatureData == null)
        {
            MonsterData monsterData = MonsterDataManager.GetData(dataId);
            if (monsterData != null)
                creatureData = CreatureDataManager.GetData(monsterData.creatureid);
        }
        string prefabName = creatureData != null && SpriteManager.IsValidSpriteName(creatureData.creatureIcon) ? creatureData.creatureIcon : "Character_" + dataId;
        return CreateStageObject(characterType, CharacterPrefabPath, prefabName, dataId, specialSpawnData, isActiveEquip, characterItem);
    }

    public static Character CreateMapObject(int dataId)
    {
        return CreateStageObject(typeof(MapObject), MapObjectPrefabPath, "MapObject_" + dataId, dataId, null, null, null);
    }

    public static Character CreateMapItem(int dataId)
    {
        return CreateStageObject(typeof(MapItem), MapItemPrefabPath, "MapItem_" + dataId, dataId, null, null, null);
    }

    // The lord, the guild loader and the crystal skill caster are heroes of the user's side that
    // GameStage only uses as Character; they are Players.
    public static Character CreateLordCharacter(int dataId)
    {
        return CreateStageObject(typeof(Player), CharacterPrefabPath, "Lord_" + dataId, dataId, null, null, null);
    }

    public static Character CreateGuildLoader(int dataId)
    {
        return CreateStageObject(typeof(Player), CharacterPrefabPath, "GuildLoader_" + dataId, dataId, null, null, null);
    }

    public static Character CreateCrystalSkillPlayer()
    {
        return CreateStageObject(typeof(Player), CharacterPrefabPath, "CrystalSkillPlayer", 0, null, null, null);
    }
}
