/// <summary>
/// Friend event kinds for EventGenerator.UpdateFriend; ResetDaliyData sends UpdateGameList with -1
/// after clearing each friend's sent-points flag.
/// </summary>
public enum FriendEventType
{
    UpdateGameList,
    UpdateMakeFriendList,
    UpdateSearchList,
    SearchOtherLord,
    ConfirmAskRecommendUser,
    RequestBeFriend,
    AcceptFriend,
    RefuseFriend,
    RemoveFriend,
    SendFriendshipPoint,
    SendFriendshipPointAll,
    VisitFriend,
}
