/// <summary>
/// A row of the nickname word table (NickNameManager): a word for the front (part 0) or the back
/// (part 1) of a random nickname.
/// </summary>
public class NickNameWord
{
    public int part;
    public string word;
}
