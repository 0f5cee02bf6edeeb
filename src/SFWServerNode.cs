/// <summary>
/// Which of the server addresses a request goes to; None takes the first.
/// </summary>
public enum SFWServerNode : short
{
    None,
}
