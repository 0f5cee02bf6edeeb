using System;

/// <summary>
/// The package event control table (Tables/PackageEventControlManager.json), by popupId: when and
/// to whom each package popup is offered.
/// </summary>
public class PackageEventControlManager
{
    public static PackageEventControlManager instance = new PackageEventControlManager();

    public PackageEventControl[] data;

    public PackageEventControlManager()
    {
        data = GameTable.Load<PackageEventControl>("PackageEventControlManager");
    }

    /// <summary>
    /// The control row of a package popup; null when the popup has none (it is not offered).
    /// </summary>
    public static PackageEventControl GetData(int popupId)
    {
        return Array.Find(instance.data, row => row.popupId == popupId);
    }
}
