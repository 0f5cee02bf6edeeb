using UnityEngine;

/// <summary>
/// The HUD of the player's ship in a world boss raid (the ship stage object), part of the world
/// boss raid score window (on its GameObject): the ship's HP out of its maximum, the gauge in the
/// colour of its HP grade (WorldBossShipInfo). CreateHUD follows a ship; its HP shows as the
/// battle changes it.
/// </summary>
public class WorldBossShipHUDGUI : MonoBehaviour
{
    public UILabel uiShipHpLabel;
    public UISlider uiShipHpGauge;
    public UISprite uiShipHpGaugeSprite;

    private Character owner;

    void OnDestroy()
    {
        SetOwner(null);
    }

    public void CreateHUD(Character owner)
    {
        SetOwner(owner);
        Refresh();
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
        Refresh();
    }

    private void Refresh()
    {
        if (owner == null)
            return;

        int hp = owner.stats.hp;
        int maxHp = owner.stats.maxHp;
        uiShipHpLabel.text = InGamePanelGUI.GetValueOfMax(hp, maxHp);
        uiShipHpGauge.value = InGamePanelGUI.GetHpRate(owner);

        WorldBossShipInfo shipInfo = WorldBossRaidManager.instance.worldBossShipInfo;
        uiShipHpGaugeSprite.color = shipInfo.GetColorByGradeOfShipHp(shipInfo.GetCradeOfShipHp(hp, maxHp));
    }
}
