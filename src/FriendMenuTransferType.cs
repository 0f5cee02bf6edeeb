/// <summary>
/// Where the friend menu goes when it is left (OnFriendBackEvent).
/// </summary>
public enum FriendMenuTransferType
{
    None = 0,
    FriendMenuToLobby,
    FriendMenuToGachaShop,
}
