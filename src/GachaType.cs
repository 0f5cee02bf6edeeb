public enum GachaType
{
    Red,
    Rainbow,
    Gold,
}
