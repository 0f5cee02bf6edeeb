/// <summary>
/// Holds the fields of the platform login result that NetworkManager's sign-in code reads.
/// </summary>
public class TELDEVIALoginResult
{
    public string loginType;//1:guest 2:account
    public string teldeviaID;
    public string hongCheck;
    public string sign;
}
