/// <summary>
/// A row of the package popup table: one package group as shown in the package shop. popupType is
/// a PackagePopupType.
/// </summary>
public class PackagePopUpTable
{
    public int popupId;
    public int popupType;
    public string popupTite;
    public int packagegroupId;
    public string packagegroupColor;
    public int packageOrder;
}
