/// <summary>
/// One entry of the main lobby's side menu (a row of SideMenuControlManager's table): menuOrder
/// is its place in the menu and also names it (an entry that opens a web page has its address in
/// the side menu link table under the same menuOrder).
/// </summary>
public class SideMenuControl
{
    public int menuOrder;
}
