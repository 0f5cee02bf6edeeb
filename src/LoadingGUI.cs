using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen between a dungeon and the lobby (a copy of WidgetGUIPrefabs.loadingGUI put
/// under the GUI root). PlayLoadingToLobby leaves the game stage at once, fills the progress bar
/// in LoadingSeconds, then opens the main lobby and goes on to where the player asked to go; the
/// screen then removes itself.
/// </summary>
public class LoadingGUI : MonoBehaviour
{
    public const float LoadingSeconds = 1f;

    public UISlider uiProgressBar;
    public UILabel uiLoadingLabel;
    public UILabel uiPercentLabel;

    /// <summary>
    /// True from PlayLoadingToLobby until the lobby is reached.
    /// </summary>
    [System.NonSerialized]
    public bool isLoading;

    public void PlayLoadingToLobby(DungeonResultNextType nextType)
    {
        if (isLoading)
            return;

        isLoading = true;
        // A copy of an inactive prefab starts inactive.
        gameObject.SetActive(true);
        StartCoroutine(LoadingToLobby(nextType));
    }

    private IEnumerator LoadingToLobby(DungeonResultNextType nextType)
    {
        uiLoadingLabel.text = StringTableManager.GetString(UIText.LoadingToLobby);
        SetProgress(0f);

        LeaveGameStage();

        // The bar fills in real time: a dungeon may have left the game time slowed or stopped.
        float elapsed = 0f;
        while (elapsed < LoadingSeconds)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
            SetProgress(elapsed / LoadingSeconds);
        }
        SetProgress(1f);

        GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
        switch (nextType)
        {
            case DungeonResultNextType.GuideQuestMenu:
                GuideQuestManager.instance.MoveFromMainLobby();
                break;
        }

        isLoading = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// The battle window closes, the stage goes and the game is in the lobby again, at normal
    /// speed; the heroes' models go back to wait for the lobby.
    /// </summary>
    private void LeaveGameStage()
    {
        GUIManager.instance.CloseWindow(WindowType.GameGUI);
        if (GameStage.instance != null)
            Destroy(GameStage.instance.gameObject);

        Time.timeScale = 1f;
        GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
        GUIManager.instance.HideModelAsAttackTeam();
    }

    private void SetProgress(float progress)
    {
        progress = Mathf.Clamp01(progress);
        uiProgressBar.value = progress;
        uiPercentLabel.text = string.Format(StringTableManager.GetString(UIText.LoadingPercent), Mathf.RoundToInt(progress * 100f));
    }
}
