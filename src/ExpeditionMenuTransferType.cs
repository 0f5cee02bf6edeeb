/// <summary>
/// Three members: None, and two that each name a move from the expedition screen to another screen.
/// </summary>
public enum ExpeditionMenuTransferType
{
    None,
    FromExpeditionToWorldBossLobby,
    FromExpeditionToAchievement,
}
