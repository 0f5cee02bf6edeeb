using UnityEngine;

/// <summary>
/// The dungeon details panel of a ticket dungeon: the dungeon, its mission, difficulty and rewards
/// (uiMissionInfo) and the team that will play it. The enter button starts the dungeon with the
/// ticket the ticket lobby was opened with (DungeonTicketManager.ticketMailIdx, the mail holding
/// it).
/// </summary>
public class TicketDungeonDetailInfoGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiTicketDesc;
    [SerializeField]
    public TicketDungeonDetailInfoMissionGUI uiMissionInfo;
    [SerializeField]
    public DungeonDetailInfoAttackTeamGUI uiAttackTeam;

    /// <summary>
    /// Shows a ticket dungeon; it must be the current dungeon (the mission part reads
    /// DungeonManager.curDungeon).
    /// </summary>
    public void InitDungeonDetailInfo(DungeonData dungeon)
    {
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        if (uiTicketDesc != null)
            uiTicketDesc.text = StringTableManager.GetString(UIText.TicketDungeonDesc);

        if (uiMissionInfo != null)
            uiMissionInfo.UpdateDisplay();
        if (uiAttackTeam != null)
            uiAttackTeam.SetTeam(AttackTeamManager.instance, dungeon.combatpower, true);

        // A ticket dungeon is entered with its ticket, however far the route is.
        if (uiEnterButton != null)
            uiEnterButton.state = Global.IsValidValue(DungeonTicketManager.instance.ticketMailIdx) ? ButtonState.On : ButtonState.Off;
    }

    protected override bool SendStartGame()
    {
        return NetworkManager.instance.SendTicketDungeonStartGame(currentDungeon.dgId, true, DungeonTicketManager.instance.ticketMailIdx);
    }
}
