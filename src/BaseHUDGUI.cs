using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD over a stage object (Character.assets.hud): whether it is shown, its icons (attack
/// target, boss, detail info, cooperation), the turn crystal, the buff icons of its status effects
/// and the floating texts (damage, effect names) added to it. ToggleAllHud shows or hides every
/// HUD at once over what each one was told.
/// </summary>
public class BaseHUDGUI : MonoBehaviour
{
    /// <summary>
    /// Seconds a floating text stays once shown.
    /// </summary>
    public const float HudTextLifeTime = 1.5f;

    /// <summary>
    /// A floating text: the text prefab it is shown with, the text and how long until it shows and
    /// while it stays.
    /// </summary>
    public class HudText
    {
        public object prefab;
        public string text;
        public bool isDirectly;
        public float delayTime;
        public float remainTime = HudTextLifeTime;
        public bool isShown;
    }

    private static readonly List<BaseHUDGUI> allHuds = new List<BaseHUDGUI>();

    /// <summary>
    /// False while every HUD is hidden by ToggleAllHud.
    /// </summary>
    public static bool isAllHudVisible = true;

    private Character _owner;

    public bool isShowHud = true;
    public bool isShowAttackIcon;
    public bool isShowBossIcon;
    public bool isShowDetailInfoIcon;
    public bool isShowCoopIcon;
    public bool isCrystalAnimating;

    /// <summary>
    /// The skills whose status effects are on the owner, one icon each, in the order the effects
    /// were put on.
    /// </summary>
    public List<int> buffIconSkillIds = new List<int>();
    public List<HudText> hudTexts = new List<HudText>();

    /// <summary>
    /// Whether the HUD can be seen: it is shown and HUDs are not all hidden.
    /// </summary>
    public bool isVisible
    {
        get { return isShowHud && isAllHudVisible; }
    }

    public static void ToggleAllHud(bool isShow)
    {
        isAllHudVisible = isShow;
        CleanUp();
        foreach (BaseHUDGUI hud in allHuds)
            hud.ApplyVisible();
    }

    /// <summary>
    /// Every HUD takes its owner's status effects again.
    /// </summary>
    public static void UpdateBuffIcon()
    {
        CleanUp();
        foreach (BaseHUDGUI hud in allHuds)
            hud.UpdateBuffIcons();
    }

    private static void CleanUp()
    {
        allHuds.RemoveAll(hud => hud == null);
    }

    public void SetOwner(Character owner)
    {
        _owner = owner;
        if (!allHuds.Contains(this))
            allHuds.Add(this);

        isShowBossIcon = IsOwnerBoss();
        UpdateBuffIcons();
        ApplyVisible();
    }

    public void ShowHud()
    {
        isShowHud = true;
        ApplyVisible();
    }

    public void HideHud()
    {
        isShowHud = false;
        ApplyVisible();
    }

    public void ShowAttackIcon(bool isShow)
    {
        isShowAttackIcon = isShow;
    }

    /// <summary>
    /// Only a boss (a tag containing "Boss") shows the boss icon; showing it on another does nothing.
    /// </summary>
    public void ShowBossIcon(bool isShow)
    {
        isShowBossIcon = isShow && IsOwnerBoss();
    }

    public void ShowDetailInfoIcon(bool isShow)
    {
        isShowDetailInfoIcon = isShow;
    }

    public void ShowCoopIcon(bool isShow)
    {
        isShowCoopIcon = isShow;
    }

    /// <summary>
    /// The turn crystal over the owner starts playing.
    /// </summary>
    public void AniCrystal()
    {
        isCrystalAnimating = true;
    }

    public void AniEndCrystal()
    {
        isCrystalAnimating = false;
    }

    public void UpdateBuffIcons()
    {
        buffIconSkillIds.Clear();
        if (_owner == null)
            return;

        foreach (StatusEffect effect in _owner.effects.statusEffects)
        {
            if (!buffIconSkillIds.Contains(effect.skillId))
                buffIconSkillIds.Add(effect.skillId);
        }
    }

    /// <summary>
    /// Adds a floating text over the owner. A direct text shows at once; another shows after
    /// delayTime seconds. Each stays HudTextLifeTime seconds once shown.
    /// </summary>
    public void HudTextAdd(object hudTextPrefab, string text, bool isDirectly, float delayTime)
    {
        HudText hudText = new HudText();
        hudText.prefab = hudTextPrefab;
        hudText.text = text;
        hudText.isDirectly = isDirectly;
        hudText.delayTime = isDirectly ? 0.0f : (delayTime < 0.0f ? 0.0f : delayTime);
        hudText.isShown = hudText.delayTime <= 0.0f;
        hudTexts.Add(hudText);
    }

    public void ClearHudTexts()
    {
        hudTexts.Clear();
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        for (int i = hudTexts.Count - 1; i >= 0; i--)
        {
            HudText hudText = hudTexts[i];
            if (!hudText.isShown)
            {
                hudText.delayTime -= deltaTime;
                if (hudText.delayTime <= 0.0f)
                    hudText.isShown = true;
                continue;
            }

            hudText.remainTime -= deltaTime;
            if (hudText.remainTime <= 0.0f)
                hudTexts.RemoveAt(i);
        }
    }

    void OnDestroy()
    {
        allHuds.Remove(this);
    }

    private bool IsOwnerBoss()
    {
        return _owner != null && _owner.gametag.IsContainName("Boss");
    }

    private void ApplyVisible()
    {
        if (gameObject.activeSelf != isVisible)
            gameObject.SetActive(isVisible);
    }
}
