/// <summary>
/// The lobby's side menu entries as the server sends them (GET_SIDE_MENU_CONTROL); empty until it
/// has.
/// </summary>
public class SideMenuControlManager
{
    public static SideMenuControlManager instance = new SideMenuControlManager();

    public SideMenuControl[] data = new SideMenuControl[0];

    /// <summary>
    /// The entry at index; null for an index out of the list.
    /// </summary>
    public static SideMenuControl GetDataAtIndex(int index)
    {
        SideMenuControl[] rows = instance.data;
        if (rows == null || index < 0 || index >= rows.Length)
        {
            return null;
        }
        return rows[index];
    }
}
