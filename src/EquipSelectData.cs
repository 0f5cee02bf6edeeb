/// <summary>
/// A row of the equipment select table (EquipSelectDataManager): a reward that lets the player
/// pick one piece of a list. equipListId is the list id in hex form.
/// </summary>
public class EquipSelectData
{
    public int equipListId;
    public string title;
    public string desc;
}
