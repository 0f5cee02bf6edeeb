/// <summary>
/// A row of the package event control table: when and to whom the package popup popupId is
/// offered (read by PackageShopManager).
/// </summary>
public class PackageEventControl
{
    public int popupId;
}
