using System;
using UnityEngine;

/// <summary>
/// The choice of world map, where the world lobby's world map button leads before a world dungeon
/// was played on this device (or while the first one is not cleared): the first world, the bridge
/// between the worlds (region 274) and the second world. A world's button is On when one of its
/// regions may be entered and opens its map (DungeonGUIManager.OnEnterWorldMap…); an Off one only
/// plays the cancel sound. The lord bar's close button goes back to the world lobby, home to the
/// main lobby.
/// </summary>
public class WorldChoiceLobbyGUI : WindowGUI
{
    [SerializeField] private MenuButton uiWorldMapButton;
    [SerializeField] private MenuButton uiBridgeButton;
    [SerializeField] private MenuButton uiWorldMap2Button;

    protected override void Awake()
    {
        uiWorldMapButton.SetLabel(StringTableManager.GetString(UIText.WorldMapFirst));
        uiBridgeButton.SetLabel(StringTableManager.GetString(UIText.WorldMapBridge));
        uiWorldMap2Button.SetLabel(StringTableManager.GetString(UIText.WorldMapSecond));
        UIEventListener.Get(uiWorldMapButton.gameObject).onClick += OnWorldButtonPressed;
        UIEventListener.Get(uiBridgeButton.gameObject).onClick += OnWorldButtonPressed;
        UIEventListener.Get(uiWorldMap2Button.gameObject).onClick += OnWorldButtonPressed;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();

        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(MenuType.WorldLobby);
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;

        uiWorldMapButton.state = CanEnterWorld(regionId => regionId < DungeonGUIManager.BridgeRegionId) ? ButtonState.On : ButtonState.Off;
        uiBridgeButton.state = CanEnterWorld(regionId => regionId == DungeonGUIManager.BridgeRegionId) ? ButtonState.On : ButtonState.Off;
        uiWorldMap2Button.state = CanEnterWorld(regionId => regionId > DungeonGUIManager.BridgeRegionId) ? ButtonState.On : ButtonState.Off;
        return result;
    }

    public override bool CloseWindow()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
        lordInfoGUI.CloseWindow();
        return base.CloseWindow();
    }

    private static bool CanEnterWorld(Predicate<int> isWorldRegion)
    {
        foreach (RegionType regionType in new RegionType[] { RegionType.Normal, RegionType.WorldMap })
        {
            if (DungeonManager.instance.GetRegionAsRegionGroup(regionType, true).Exists(region => isWorldRegion(region.regionId)))
                return true;
        }
        return false;
    }

    private void OnWorldButtonPressed(GameObject go)
    {
        MenuButton button = go.GetComponent<MenuButton>();
        if (button.state != ButtonState.On)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
        if (button == uiWorldMapButton)
            GUIManager.instance.dungeonGUIManager.OnEnterWorldMap();
        else if (button == uiBridgeButton)
            GUIManager.instance.dungeonGUIManager.OnEnterWorldMapBridge();
        else
            GUIManager.instance.dungeonGUIManager.OnEnterWorldMapS2();
    }

    private void OnCloseButtonPressed()
    {
        GUIManager.instance.dungeonGUIManager.ReturnWorldLobby();
    }

    private void OnHomeButtonPressed()
    {
        GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
    }
}
