using System.Collections;
using UnityEngine;

/// <summary>
/// The stage table of the defense dungeon: the wave being fought (one after the waves cleared,
/// which a resumed battle takes from its snapshot) and the turn being played. Each wave cleared
/// plays the wave clear effect; at the start of each character's turn a bubble tells the turn for
/// a moment.
/// </summary>
public class StageTableGUI : TurnInfoPanelGUI
{
    /// <summary>
    /// Seconds the wave clear effect shows.
    /// </summary>
    public const float WaveClearShowTime = 2f;

    public UILabel uiWaveLabel;
    public GameObject uiWaveClearEffect;
    public UILabel uiWaveClearLabel;

    [System.NonSerialized]
    public int clearedWaveCount;

    private Coroutine waveClearCoroutine;

    protected override void Awake()
    {
        base.Awake();
        uiWaveClearEffect.SetActive(false);
    }

    public void StartGame()
    {
        isPlaying = true;

        GameSnapShotSystem.BasisSnapInfo basis = GameSnapShotSystem.instance.basisSnapInfo;
        clearedWaveCount = (basis != null && basis.defenseBasis != null && basis.defenseBasis.defenseData != null)
            ? basis.defenseBasis.defenseData.lastClearedWaveCount : 0;

        UpdateWave();
        ChangeTurn();
        uiTurnInfoRoot.SetActive(false);
        uiWaveClearEffect.SetActive(false);

        if (GameStage.instance.IsShowStageTableDungeon())
            ShowPanel();
    }

    public void EndGame()
    {
        isPlaying = false;
        CloseTurnInfo();
        HideWaveClearEffect();
    }

    /// <summary>
    /// A wave has been cleared: it is counted, the effect tells it and the next wave shows.
    /// </summary>
    public void ShowWaveClearEffect()
    {
        clearedWaveCount++;

        uiWaveClearLabel.text = string.Format(StringTableManager.GetString(UIText.InGameWaveClear), clearedWaveCount);
        uiWaveClearEffect.SetActive(true);
        UpdateWave();

        if (waveClearCoroutine != null)
            StopCoroutine(waveClearCoroutine);
        waveClearCoroutine = gameObject.activeInHierarchy ? StartCoroutine(HideWaveClearAfter(WaveClearShowTime)) : null;
    }

    private void UpdateWave()
    {
        uiWaveLabel.text = string.Format(StringTableManager.GetString(UIText.InGameWave), clearedWaveCount + 1);
    }

    private void HideWaveClearEffect()
    {
        if (waveClearCoroutine != null)
            StopCoroutine(waveClearCoroutine);
        waveClearCoroutine = null;
        uiWaveClearEffect.SetActive(false);
    }

    private IEnumerator HideWaveClearAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        waveClearCoroutine = null;
        uiWaveClearEffect.SetActive(false);
    }
}
