using System.Collections;
using UnityEngine;

/// <summary>
/// The full-screen direction played over a dungeon list: the dimension break starting again
/// (OpenWindowForRestart) or the first entry into the tower of god event (OpenWindowForTOGLobby).
/// It shows for directionSeconds of game time, or until tapped, then closes and tells the list
/// (EventGenerator OnDimensionBreakDirectionPopupCompletedEvent). A close while it plays (the back
/// key, the dungeon screens closing) tells the list as well, so the list never waits for it.
/// </summary>
public class DimensionBreakDirectionPopup : WindowGUI
{
    public enum DirectionType
    {
        None,
        Restart,
        TOGLobby,
    }

    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UILabel uiDesc;
    [SerializeField]
    private GameObject uiRestartDirection;
    [SerializeField]
    private GameObject uiTOGDirection;
    [SerializeField]
    private TweenAlpha uiFadeTween;
    /// <summary>
    /// The tap that ends the direction at once.
    /// </summary>
    [SerializeField]
    private UIButton uiSkipButton;

    /// <summary>
    /// How long a direction shows, in seconds of game time.
    /// </summary>
    public float directionSeconds = 2f;

    private DirectionType _directionType = DirectionType.None;
    private bool isPlaying;

    protected override void Awake()
    {
        if (uiSkipButton != null)
            UIEventListener.Get(uiSkipButton.gameObject).onClick += OnSkipButtonPressed;
    }

    protected override void OnDestroy()
    {
        if (uiSkipButton != null)
            UIEventListener.Get(uiSkipButton.gameObject).onClick -= OnSkipButtonPressed;
    }

    /// <summary>
    /// The dimension break has started again: its restart is shown.
    /// </summary>
    public void OpenWindowForRestart()
    {
        OpenWithDirection(DirectionType.Restart);
    }

    /// <summary>
    /// The first entry into the tower of god event: its entry is shown.
    /// </summary>
    public void OpenWindowForTOGLobby()
    {
        OpenWithDirection(DirectionType.TOGLobby);
    }

    public override bool CloseWindow()
    {
        bool wasPlaying = isPlaying;
        isPlaying = false;
        StopAllCoroutines();

        bool result = base.CloseWindow();

        if (wasPlaying && EventGenerator.instance != null)
            EventGenerator.instance.UpdateDimensionBreakDirectionPopupCompleted();
        return result;
    }

    private void OpenWithDirection(DirectionType type)
    {
        // A direction still playing ends first, so its list hears of it.
        if (isPlaying)
            CloseWindow();

        _directionType = type;

        bool isRestart = type == DirectionType.Restart;
        if (uiRestartDirection != null)
            uiRestartDirection.SetActive(isRestart);
        if (uiTOGDirection != null)
            uiTOGDirection.SetActive(isRestart == false);
        if (uiTitle != null)
            uiTitle.text = isRestart ? StringTableManager.GetString(UIText.DimensionBreakRestartTitle) : StringTableManager.GetString(UIText.TowerOfGodTitle);
        if (uiDesc != null)
            uiDesc.text = isRestart ? StringTableManager.GetString(UIText.DimensionBreakRestartDesc) : StringTableManager.GetStringAtValue(10024);

        base.OpenWindow();

        isPlaying = true;
        if (uiFadeTween != null)
        {
            uiFadeTween.from = 0f;
            uiFadeTween.to = 1f;
            uiFadeTween.duration = Mathf.Min(0.5f, directionSeconds);
            uiFadeTween.ResetToBeginning();
            uiFadeTween.PlayForward();
        }
        SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);
        StartCoroutine(PlayDirection());
    }

    private IEnumerator PlayDirection()
    {
        yield return new WaitForSeconds(directionSeconds);
        CloseWindow();
    }

    private void OnSkipButtonPressed(GameObject go)
    {
        if (isPlaying == false)
            return;
        CloseWindow();
    }
}
