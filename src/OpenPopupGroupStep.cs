/// <summary>
/// Popup group of the open-popup and package popup tables (popupType); MONSTER_PICK_UP has the
/// number of PackagePopupType.PackageShopNone, both showing in the special package shop.
/// </summary>
public enum OpenPopupGroupStep
{
    Shop,
    MONSTER_PICK_UP,
}
