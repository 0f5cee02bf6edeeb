/// <summary>
/// New-content marks on the lobby menus.
/// </summary>
public enum MenuNotifyType
{
    ShowNewHero,
    ShowNewEquipment,
    ShowNewAchieve,
    ShowNewGuideQuest,
    FriendNewGet,
    FriendMadeNewGet,
    MailNewNormalGet,
    MailNewRewardGet,
    MailNewFriendPointGet,
    MailNewEventGet,
}
