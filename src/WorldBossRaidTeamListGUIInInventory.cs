/// <summary>
/// The world boss raid team edited in its window (WorldBossRaidManager.myTeam): saved with
/// WORLDBOSS_SET_ATTACK_TEAM, done when the raid manager reports the team set (or not).
/// </summary>
public class WorldBossRaidTeamListGUIInInventory : AttackTeamListGUIInInventory
{
    protected override void Awake()
    {
        base.Awake();
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateWorldBoss += OnUpdateWorldBoss;
    }

    protected override void OnDestroy()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateWorldBoss -= OnUpdateWorldBoss;
        base.OnDestroy();
    }

    protected override bool SendSaveRequest()
    {
        if (inventoryKind != InventoryKind.WorldBossTeam)
            return base.SendSaveRequest();

        return NetworkManager.instance.SendSetWorldBossRaidTeam((long[])editMembers.Clone());
    }

    private void OnUpdateWorldBoss(WorldBossEvent worldBossEvent)
    {
        if (isSaving == false || inventoryKind != InventoryKind.WorldBossTeam)
            return;

        if (worldBossEvent == WorldBossEvent.WorldBossSetTeamSucceededEvent)
            CompleteSave();
        else if (worldBossEvent == WorldBossEvent.WorldBossSetTeamFailedEvent)
            FailSave();
    }
}
