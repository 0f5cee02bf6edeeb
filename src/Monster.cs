/// <summary>
/// A monster on the stage. Its creature comes through the monster table; its AI depends on the
/// stage and its tag: guild raid monsters follow a raid pattern, defense monsters head for a tile,
/// a monster tagged "Boss" is a boss.
/// </summary>
public class Monster : Character
{
    public Monster()
    {
        characterType = CharacterType.Monster;
    }

    public override void Init(int dataId, SpawnContainerAdditionalData specialSpawnData, bool[] isActiveEquip, InventoryCreatureData itemData)
    {
        base.Init(dataId, specialSpawnData, isActiveEquip, itemData);

        data.monsterData = MonsterDataManager.GetData(dataId);
        if (itemData == null && data.monsterData != null)
        {
            CreatureData creatureData = CreatureDataManager.GetData(data.monsterData.creatureid);
            if (creatureData != null)
                data.creatureData = creatureData;
        }
    }

    protected override CharactersAI CreateAI()
    {
        bool isBoss = gametag.IsContainName("Boss");
        int raidAIData = specialSpawnData != null ? specialSpawnData.raidAIData : 0;
        GameStageType stageType = GetCurrentStageType();

        if (stageType == GameStageType.GuildRaidDungeon || raidAIData > 0)
        {
            if (isBoss)
                return new RaidMonsterBossAI(this, raidAIData);
            return new RaidMonsterAI(this, raidAIData);
        }

        if (stageType == GameStageType.Defense || stageType == GameStageType.DefenseNormal)
            return new DefenseMonsterAI(this);

        if (isBoss)
            return new MonsterBossAI(this);
        return new CharactersAI(this);
    }

    /// <summary>
    /// The kind of stage the current dungeon is played as (its region's); Basic without a dungeon.
    /// </summary>
    private static GameStageType GetCurrentStageType()
    {
        if (DungeonManager.instance == null || DungeonManager.instance.curDungeon == null)
            return GameStageType.Basic;
        return GameRule.GetGameStageTypeFromRegionId(DungeonManager.instance.curDungeon.regionId);
    }
}
