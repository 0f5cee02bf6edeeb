/// <summary>
/// A running event coin event (EventManager.GetCoinEventInfo): eventCode ties the coin shop's
/// products to it; coinSpriteName and coocooSprite are the sprites of the coin and of the coin
/// shop's coocoo.
/// </summary>
public class EventCoinEventInfo
{
    public int eventCode;
    public string coinSpriteName;
    public string coocooSprite;
}
