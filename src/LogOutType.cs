/// <summary>
/// Two kinds of logout: one the user asks for, one from the system.
/// </summary>
public enum LogOutType
{
    UserLogOut,
    System,
}
