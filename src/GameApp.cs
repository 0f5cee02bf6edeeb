using UnityEngine;

/// <summary>
/// What the first scene holds: creates the managers and components the game needs, loads the
/// tables and opens the title window.
/// </summary>
public class GameApp : MonoBehaviour
{
    public static GameApp instance;

    /// <summary>
    /// Where the game is: None until the lobby is entered, then the lobby or a dungeon.
    /// </summary>
    public GameSceneType gameSceneType;

    private void Awake()
    {
        instance = this;
        StringTableManager.Load();

        GameObject gui = new GameObject("GUI");
        gui.AddComponent<GUIManager>();
    }

    private void Start()
    {
        GUIManager.instance.OpenWindow(WindowType.Title);
    }

    public void SetGameSceneType(GameSceneType sceneType)
    {
        gameSceneType = sceneType;
    }
}
