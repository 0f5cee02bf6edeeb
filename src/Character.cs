using UnityEngine;

/// <summary>
/// An object on the battle map: a hero, monster, NPC, map object or item. It keeps its table data,
/// stats, status effects, skills, AI state, state machine and tag, stands on a tile (assets.tile)
/// and belongs to a camp. The stage creates it through ResourceManager, places it on a tile and
/// calls StartGame; a restored game then overwrites its stats, effects, AI state and cooldowns.
/// Its events tell the stage when it scores in a raid and when it dies.
/// </summary>
public class Character : MonoBehaviour
{
    public delegate void OnCharacterHandler(Character character);
    public delegate void OnRaidScoreHandler(Character character, int point);

    /// <summary>
    /// Raised when the object dies (HP down to 0, an item used up).
    /// </summary>
    public event OnCharacterHandler OnDieEvent;
    /// <summary>
    /// Raised right after OnDieEvent, once the death has been dealt with: the stage may remove the
    /// object.
    /// </summary>
    public event OnCharacterHandler OnDeadEvent;
    /// <summary>
    /// Raised with the damage of each hit the object takes (guild raid score).
    /// </summary>
    public event OnRaidScoreHandler OnGuildRaidScoreEvent;
    /// <summary>
    /// Raised with the points of each hit the object takes (world boss score): the damage, or, once
    /// SetWorldBossRaidScoreOffset was called, only the HP taken below the lowest HP reached so far.
    /// </summary>
    public event OnRaidScoreHandler OnWorldBossRaidScoreEvent;

    public CharacterType characterType;
    public CharacterData data = new CharacterData();
    public CharacterStats stats;
    public CharacterAssets assets;
    public CharacterEffects effects;
    public CharacterSkills skills;
    public CharacterStates states;
    public GameTag gametag = new GameTag();
    /// <summary>
    /// Null for objects that do not act by themselves (map objects, items).
    /// </summary>
    public CharactersAI ai;
    public Camp camp;

    /// <summary>
    /// The inventory hero the object was made from; null for monsters and objects.
    /// </summary>
    public InventoryCreatureData itemData;
    public SpawnContainerAdditionalData specialSpawnData;
    /// <summary>
    /// Which of the hero's soul gears are shown.
    /// </summary>
    public bool[] isActiveEquip = new bool[InventoryCreatureData.SoulGearPartsCount];

    /// <summary>
    /// The scale the object was spawned with (a multiple of its model's own).
    /// </summary>
    public float spawningScale = 1.0f;
    public bool haveStayedHistory;
    /// <summary>
    /// Set when the object has left the stage (dead and removed, tagged out, finished).
    /// </summary>
    public bool DropOut;
    public bool IsTutorialInProgress;
    public bool isStartGame;
    public bool isDie;

    /// <summary>
    /// Id of the active skill the object used last; -1 for none.
    /// </summary>
    public int lastActiveSkillId = -1;
    /// <summary>
    /// The lowest HP the world boss score counts from; -1 until SetWorldBossRaidScoreOffset.
    /// </summary>
    public int worldBossRaidScoreOffset = -1;

    public Character()
    {
        characterType = CharacterType.Npc;
        stats = new CharacterStats(this);
        assets = new CharacterAssets(this);
        effects = new CharacterEffects(this);
        skills = new CharacterSkills(this);
        states = new CharacterStates(this);
    }

    /// <summary>
    /// A number no other object of this run has.
    /// </summary>
    public int instanceID
    {
        get { return GetInstanceID(); }
    }

    /// <summary>
    /// The camp this object's camp fights; null when it has no camp.
    /// </summary>
    public Camp opponentCamp
    {
        get { return camp != null ? camp.opponentCamp : null; }
    }

    /// <summary>
    /// The tile the object stood on before its last move.
    /// </summary>
    public GameMapTile lastPositionTile { get; private set; }

    /// <summary>
    /// Takes the object's data: the hero's inventory data if any, else the creature of dataId; the
    /// level comes from the hero (1 otherwise) plus the spawn's bonus level.
    /// </summary>
    public virtual void Init(int dataId, SpawnContainerAdditionalData specialSpawnData, bool[] isActiveEquip, InventoryCreatureData itemData)
    {
        data.dataId = dataId;
        this.specialSpawnData = specialSpawnData;
        this.itemData = itemData;
        if (isActiveEquip != null)
            this.isActiveEquip = (bool[])isActiveEquip.Clone();

        data.creatureData = (itemData != null && itemData.data != null) ? itemData.data : CreatureDataManager.GetData(dataId);

        stats.level = itemData != null ? itemData.level : 1;
        stats.exp = itemData != null ? itemData.exp : 0;
        if (specialSpawnData != null)
            stats.level += specialSpawnData.creatureBonusLevel;
    }

    /// <summary>
    /// The stage begins for the object: its start stats and HP history are set and it gets its AI.
    /// </summary>
    public virtual void StartGame()
    {
        isStartGame = true;
        stats.StartGame();
        ai = CreateAI();
    }

    /// <summary>
    /// A restored game goes on: the AI takes its saved state, nothing is left in progress and the
    /// object is on its tile again.
    /// </summary>
    public virtual void ResumeGame()
    {
        if (ai != null)
            ai.ResumeGame();

        states.SetState<IdleState>();

        if (assets.tile != null && !DropOut && !isDie)
            assets.tile.SetStageObject(this);
    }

    protected virtual CharactersAI CreateAI()
    {
        return null;
    }

    /// <summary>
    /// Handler for the end of a state pushed by the stage: the spawn effect over, the HUD shows.
    /// </summary>
    public void OnExitState(CharacterState state)
    {
        if (state is SpawnState && assets.hud != null)
            assets.hud.ShowHud();
    }

    /// <summary>
    /// Whether the object is busy with something (spawning, moving, acting) rather than idle or
    /// waiting for the player's command.
    /// </summary>
    public bool IsActing()
    {
        return !(states.IsEqualState<IdleState>() || states.IsEqualState<HandleInputState>());
    }

    /// <summary>
    /// Whether a sub mission of that type in force restricts what the object may do. Sub missions
    /// restrict the player's heroes only.
    /// </summary>
    public bool IsLimitActionBySubMission(MISSIONTYPE missionType)
    {
        if (characterType != CharacterType.Player && characterType != CharacterType.TutorialPlayer)
            return false;
        return GameMissionEvent.IsActiveSubMission(missionType);
    }

    public void CalculateBounds()
    {
        assets.CalculateBounds();
    }

    public void SetLastPositionTile(GameMapTile tile)
    {
        lastPositionTile = tile;
    }

    public void SetLastActiveSkill(int skillId)
    {
        lastActiveSkillId = skillId;
    }

    /// <summary>
    /// From now on the world boss score counts only HP taken below the current HP.
    /// </summary>
    public void SetWorldBossRaidScoreOffset()
    {
        worldBossRaidScoreOffset = stats.hp;
    }

    /// <summary>
    /// The object has lost damage HP (called by stats.ChangeHP, HP already lowered): the raid scores
    /// are told.
    /// </summary>
    public void OnDamaged(int damage)
    {
        if (damage <= 0)
            return;

        if (OnGuildRaidScoreEvent != null)
            OnGuildRaidScoreEvent(this, damage);

        int point = damage;
        if (worldBossRaidScoreOffset >= 0)
        {
            point = worldBossRaidScoreOffset - stats.hp;
            if (point < 0)
                point = 0;
            if (stats.hp < worldBossRaidScoreOffset)
                worldBossRaidScoreOffset = stats.hp;
        }

        if (point > 0 && OnWorldBossRaidScoreEvent != null)
            OnWorldBossRaidScoreEvent(this, point);
    }

    /// <summary>
    /// The object dies (once): OnDieEvent, then OnDeadEvent.
    /// </summary>
    public void Die()
    {
        if (isDie)
            return;
        isDie = true;

        if (OnDieEvent != null)
            OnDieEvent(this);
        if (OnDeadEvent != null)
            OnDeadEvent(this);
    }

    /// <summary>
    /// Removes the effects playing on the object and its floating texts at once.
    /// </summary>
    public void InstantlyDestroyEffect()
    {
        assets.DestroyAllVFXs();
        if (assets.hud != null)
            assets.hud.ClearHudTexts();
    }

    protected virtual void Update()
    {
        states.Update(Time.deltaTime);
    }

    protected virtual void OnDestroy()
    {
        if (assets.tile != null)
            assets.tile.RemoveStageObject(this);
    }
}
