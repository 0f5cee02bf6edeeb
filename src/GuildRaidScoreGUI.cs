using System.Collections;
using UnityEngine;

/// <summary>
/// The score of a guild raid battle: the points earned so far (BattleManager.raidScoreManager),
/// the points a hit just added for a moment, the player's raid score so far this day and whether
/// this is practice. A score ball can fly into the points (DirectScoreWithScoreBall).
/// </summary>
public class GuildRaidScoreGUI : InGamePanelGUI
{
    /// <summary>
    /// Seconds the points just added show.
    /// </summary>
    public const float AddPointShowTime = 1.5f;

    public UILabel uiScoreLabel;
    public UILabel uiAddPointLabel;
    public UILabel uiMyScoreLabel;
    public GameObject uiPracticeMark;

    [System.NonSerialized]
    public int currentPoint;

    private RaidScoreManager subscribedScoreManager;
    private Coroutine addPointCoroutine;

    protected override void OnDestroy()
    {
        Unsubscribe();
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();

        Subscribe();
        uiAddPointLabel.gameObject.SetActive(false);
        uiPracticeMark.SetActive(GuildRaidManager.instance.isPracticeMode);
        uiMyScoreLabel.text = string.Format(StringTableManager.GetString(UIText.InGameRaidMyScore), GuildRaidManager.instance.myScore);
        SetPoint(BattleManager.instance.raidScoreManager.currentPoint);
        return result;
    }

    public override bool CloseWindow()
    {
        Unsubscribe();
        return base.CloseWindow();
    }

    /// <summary>
    /// A character's turn begins: the points show as they are and the last addition is gone.
    /// </summary>
    public void StartTurn()
    {
        SetPoint(BattleManager.instance.raidScoreManager.currentPoint);
        HideAddPoint();
    }

    public void DirectScoreWithScoreBall()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        EmitScoreBall(uiScoreLabel.transform);
    }

    private void SetPoint(int point)
    {
        currentPoint = point;
        uiScoreLabel.text = string.Format(StringTableManager.GetString(UIText.InGameScore), point);
    }

    private void OnUpdateScore(int currentPoint, int point)
    {
        SetPoint(currentPoint);

        if (point <= 0 || gameObject.activeInHierarchy == false)
            return;

        uiAddPointLabel.text = string.Format(StringTableManager.GetString(UIText.InGameAddPoint), point);
        uiAddPointLabel.gameObject.SetActive(true);
        if (addPointCoroutine != null)
            StopCoroutine(addPointCoroutine);
        addPointCoroutine = StartCoroutine(HideAddPointAfter(AddPointShowTime));
    }

    private void HideAddPoint()
    {
        if (addPointCoroutine != null)
            StopCoroutine(addPointCoroutine);
        addPointCoroutine = null;
        uiAddPointLabel.gameObject.SetActive(false);
    }

    private IEnumerator HideAddPointAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        addPointCoroutine = null;
        uiAddPointLabel.gameObject.SetActive(false);
    }

    private void Subscribe()
    {
        RaidScoreManager scoreManager = BattleManager.instance.raidScoreManager;
        if (subscribedScoreManager == scoreManager)
            return;

        Unsubscribe();
        subscribedScoreManager = scoreManager;
        subscribedScoreManager.OnUpdateScoreEvent += OnUpdateScore;
    }

    private void Unsubscribe()
    {
        if (subscribedScoreManager != null)
            subscribedScoreManager.OnUpdateScoreEvent -= OnUpdateScore;
        subscribedScoreManager = null;
    }
}
