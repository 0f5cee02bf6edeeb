/// <summary>
/// Screens whose opening can pop up a package; control rows store them as ints.
/// </summary>
public enum PackageShopPopupSceneType
{
    /// <summary>
    /// Implicitly 0, so a popupScene of -1 matches no screen.
    /// </summary>
    InventoryCreature,
    EquipmentMenu,
}
