/// <summary>
/// The team edited in the arena team window: the PVP teams as the attack team list has them, and
/// the arena (arcade dungeon) team, whose heroes go in pairs: a hero joins or leaves with the
/// partner this week's arena list gives it (ArenaTeamListManager). There is no request that
/// registers the arena team: saving it keeps it in the arena's team manager
/// (ArcadeDungeonManager.myArcadeTeam), which the arena start sends.
/// </summary>
public class ArenaAttackTeamListGUIInInventory : AttackTeamListGUIInInventory
{
    protected override bool isPairTeam
    {
        get { return inventoryKind == InventoryKind.ArcadeAttackTeam; }
    }

    protected override bool SendSaveRequest()
    {
        if (inventoryKind != InventoryKind.ArcadeAttackTeam)
            return base.SendSaveRequest();

        teamManager.SetMembers(editMembers);
        CompleteSave();
        return true;
    }
}
