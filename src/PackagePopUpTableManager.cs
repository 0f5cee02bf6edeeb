using System;

/// <summary>
/// The package popup table (Tables/PackagePopUpTableManager.json), by popupId.
/// PackagePopUpTableID is the package the package shop was opened for, -1 for none.
/// </summary>
public class PackagePopUpTableManager
{
    public static PackagePopUpTableManager instance = new PackagePopUpTableManager();

    public PackagePopUpTable[] data;
    public int PackagePopUpTableID = -1;

    public PackagePopUpTableManager()
    {
        data = GameTable.Load<PackagePopUpTable>("PackagePopUpTableManager");
    }

    public static PackagePopUpTable GetData(int popupId)
    {
        return Array.Find(instance.data, row => row.popupId == popupId);
    }

    /// <summary>
    /// The popups that sell a package group in the package shop (those with a valid
    /// packagegroupId), in table order, as a new array the caller may sort.
    /// </summary>
    public PackagePopUpTable[] GetDatasInPackageShop()
    {
        return Array.FindAll(data, row => Global.IsValidValue(row.packagegroupId));
    }
}
