/// <summary>
/// Window events from EventGenerator; GUIManager itself acts only on Create and Destory.
/// </summary>
public enum GUIEventType
{
    Create,
    Destory,
    UpdateShopList,
    ShopMainReposition,
    EnableDungeonMenu,
    EnableGameBackground,
    DisableGameBackground,
    EnablePatchGUI,
}
