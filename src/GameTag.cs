/// <summary>
/// The tag a stage object is spawned with (Character.gametag): the name the dungeon's events and
/// scoring know it by ("Boss", "crystal", "MercenaryTag", "NoDetailInfo"…). IsEqualTagName
/// matches the whole tag, IsContainName any part of it; both are case-sensitive.
/// </summary>
public class GameTag
{
    public string tagName = string.Empty;

    /// <summary>
    /// Null is kept as an empty tag.
    /// </summary>
    public void Init(string tagName)
    {
        this.tagName = tagName ?? string.Empty;
    }

    public bool IsEqualTagName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        return string.Equals(tagName, name, System.StringComparison.Ordinal);
    }

    public bool IsContainName(string name)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(tagName))
            return false;
        return tagName.IndexOf(name, System.StringComparison.Ordinal) >= 0;
    }
}
