using UnityEngine;

/// <summary>
/// The boss's HUD at the top of the battle (GameGUI.BossHUDCreate makes it under the battle
/// window): the boss's name, its HP gauge with the trail of the HP it lost, and the effects on it.
/// The gauge follows the boss's HP at once; the trail stays where it was until PlayRealHP lets it
/// fall to the HP (slowly with isDirect, at once without). A HUD made once the battle has started
/// shows itself; one made before shows when the battle starts.
/// </summary>
public class BossHUDGUI : InGamePanelGUI
{
    /// <summary>
    /// Parts of the gauge a second the trail falls by.
    /// </summary>
    public const float TrailFallSpeed = 1f;

    public UILabel uiNameLabel;
    public UISprite uiPortraitSprite;
    public UILabel uiHpLabel;
    public UISlider uiHpGauge;
    public UISlider uiHpTrailGauge;
    public UILabel uiStatusEffectLabel;

    private Character owner;
    private bool isTrailFalling;

    protected override void OnDestroy()
    {
        SetOwner(null);
    }

    protected override void Update()
    {
        if (isTrailFalling == false)
            return;

        float hpRate = GetHpRate(owner);
        uiHpTrailGauge.value = Mathf.MoveTowards(uiHpTrailGauge.value, hpRate, TrailFallSpeed * Time.deltaTime);
        if (Mathf.Approximately(uiHpTrailGauge.value, hpRate))
            isTrailFalling = false;
    }

    public void CreateHUD(Character owner)
    {
        SetOwner(owner);

        uiNameLabel.text = GetCharacterName(owner);
        uiPortraitSprite.spriteName = GetCharacterIcon(owner);
        UpdateHp();
        PlayRealHP(false);
        UpdateStatusEffect();

        if (GameStage.instance.isStartGame)
            ShowPanel();
        else if (isOpened == false)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// The trail of lost HP falls to the boss's HP: slowly when isDirect, else at once.
    /// </summary>
    public void PlayRealHP(bool isDirect)
    {
        float hpRate = GetHpRate(owner);
        if (isDirect && gameObject.activeInHierarchy && uiHpTrailGauge.value > hpRate)
        {
            isTrailFalling = true;
            return;
        }

        isTrailFalling = false;
        uiHpTrailGauge.value = hpRate;
    }

    public void UpdateStatusEffect()
    {
        if (owner == null)
            return;

        uiStatusEffectLabel.text = CharacterDetailPopupGUI.GetStatusEffectText(owner);
    }

    private void SetOwner(Character newOwner)
    {
        if (owner == newOwner)
            return;

        if (owner != null)
            owner.stats.OnUpdateStat -= OnUpdateStat;

        owner = newOwner;

        if (owner != null)
            owner.stats.OnUpdateStat += OnUpdateStat;
    }

    private void OnUpdateStat(Character character)
    {
        UpdateHp();
    }

    private void UpdateHp()
    {
        if (owner == null)
            return;

        uiHpLabel.text = GetValueOfMax(owner.stats.hp, owner.stats.maxHp);
        uiHpGauge.value = GetHpRate(owner);

        // Healing raises the trail with the gauge; only a loss leaves a trail behind.
        if (uiHpTrailGauge.value < uiHpGauge.value)
            uiHpTrailGauge.value = uiHpGauge.value;
    }
}
