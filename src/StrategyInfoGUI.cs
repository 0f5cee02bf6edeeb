using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attack about to be made: the caster and its target side by side with their HP, and the
/// members of the caster's camp that will join in (one ball flies out for each, as their
/// cooperation icons light up). DestroyEmitBall takes the balls away.
/// </summary>
public class StrategyInfoGUI : InGamePanelGUI
{
    public UILabel uiCasterNameLabel;
    public UILabel uiCasterHpLabel;
    public UISlider uiCasterHpGauge;
    public GameObject uiTargetRoot;
    public UILabel uiTargetNameLabel;
    public UILabel uiTargetHpLabel;
    public UISlider uiTargetHpGauge;
    public UILabel uiCoopCountLabel;
    public Transform uiEmitBallRoot;

    private readonly List<GameObject> emitBalls = new List<GameObject>();

    /// <summary>
    /// Seconds an emitted ball flies.
    /// </summary>
    public const float EmitBallFlyTime = 0.3f;

    public override bool CloseWindow()
    {
        DestroyEmitBall();
        return base.CloseWindow();
    }

    protected override void OnDestroy()
    {
        DestroyEmitBall();
    }

    public void UpdateBattleInfo(Character caster, Character target)
    {
        if (caster == null)
            return;

        ShowPanel();
        DestroyEmitBall();

        uiCasterNameLabel.text = GetCharacterName(caster);
        uiCasterHpLabel.text = GetValueOfMax(caster.stats.hp, caster.stats.maxHp);
        uiCasterHpGauge.value = GetHpRate(caster);

        bool hasTarget = target != null && target.DropOut == false;
        uiTargetRoot.SetActive(hasTarget);
        if (hasTarget)
        {
            uiTargetNameLabel.text = GetCharacterName(target);
            uiTargetHpLabel.text = GetValueOfMax(target.stats.hp, target.stats.maxHp);
            uiTargetHpGauge.value = GetHpRate(target);
        }

        // The same members Camp.ShowCoopIconInCamp marks: the caster's camp mates still standing.
        int coopCount = 0;
        if (hasTarget && caster.camp != null)
        {
            foreach (Character member in caster.camp)
            {
                if (member == null || member == caster || member.DropOut || member.stats.IsDead())
                    continue;

                EmitBall(coopCount);
                coopCount++;
            }
        }

        uiCoopCountLabel.gameObject.SetActive(coopCount > 0);
        uiCoopCountLabel.text = string.Format(StringTableManager.GetString(UIText.InGameCoopCount), coopCount);
    }

    public void DestroyEmitBall()
    {
        foreach (GameObject ball in emitBalls)
        {
            if (ball != null)
                UtilFunc.Destroy(ball);
        }
        emitBalls.Clear();
    }

    private void EmitBall(int index)
    {
        GameObject ball = new GameObject("EmitBall" + index);
        ball.transform.SetParent(uiEmitBallRoot, false);
        UISprite sprite = ball.AddComponent<UISprite>();
        sprite.spriteName = "CoopBall";

        TweenPosition fly = UITweener.Begin<TweenPosition>(ball, EmitBallFlyTime);
        fly.from = Vector3.zero;
        fly.to = new Vector3(0f, 60f * (index + 1), 0f);
        fly.value = fly.from;

        emitBalls.Add(ball);
    }
}
