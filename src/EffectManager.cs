using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the UI effects and fades objects in and out. There are no effect files here: an effect is
/// a copy of its placeholder prefab (ResourceManager), named after the effect and placed where it
/// was asked for, and the effects played are kept, so a reader can see them.
/// </summary>
public class EffectManager
{
    public const string UIEffectPath = "/Resources/Effect/UI";

    /// <summary>
    /// How long an effect played with isAutoDestroy lasts, in seconds of game time (there is no
    /// effect art to give a length).
    /// </summary>
    public static float uiEffectLifeTime = 2.0f;

    /// <summary>
    /// The effect played last (null before the first) and its object.
    /// </summary>
    public static EffectId? lastEffectId;
    public static GameObject lastEffect;

    private static readonly List<GameObject> _playingEffects = new List<GameObject>();

    /// <summary>
    /// The effect objects playing now: those not yet destroyed.
    /// </summary>
    public static List<GameObject> playingEffects
    {
        get
        {
            _playingEffects.RemoveAll(effect => effect == null);
            return _playingEffects;
        }
    }

    /// <summary>
    /// The fade SetAlpha was last asked for: the object, the alpha it goes to and over how long.
    /// </summary>
    public static GameObject lastAlphaTarget;
    public static float lastAlpha = 1f;
    public static float lastAlphaDuration;

    /// <summary>
    /// Plays a UI effect on an object: as its child when isAttachToParent is set (it then moves
    /// with it), else at its position at the root of the scene. With isAutoDestroy the effect is
    /// destroyed after uiEffectLifeTime; else it stays until its parent or the caller destroys it.
    /// </summary>
    public static GameObject PlayUIEffect(EffectId effectId, GameObject target, bool isAttachToParent, bool isAutoDestroy)
    {
        string name = effectId.ToString();
        GameObject prefab = ResourceManager.LoadPrefabFromAssetBundle(ResourceManager.GetAssetBundlePath(UIEffectPath, name, false), name, true, false);
        if (prefab == null)
            return null;

        GameObject effect;
        if (target != null && isAttachToParent)
        {
            effect = Object.Instantiate(prefab, target.transform) as GameObject;
        }
        else
        {
            effect = Object.Instantiate(prefab) as GameObject;
            if (target != null)
                effect.transform.position = target.transform.position;
        }
        effect.name = name;

        if (isAutoDestroy)
            Object.Destroy(effect, uiEffectLifeTime);

        lastEffectId = effectId;
        lastEffect = effect;
        playingEffects.Add(effect);
        return effect;
    }

    /// <summary>
    /// Fades an object to an alpha over duration seconds (at once when duration is 0 or less): the
    /// UIPanel on it when it has one (a stage character gets one to order its drawing), else every
    /// widget under it.
    /// </summary>
    public static void SetAlpha(GameObject target, float alpha, float duration)
    {
        if (target == null)
            return;

        lastAlphaTarget = target;
        lastAlpha = alpha;
        lastAlphaDuration = duration;

        UIPanel panel = target.GetComponent<UIPanel>();
        if (panel != null && target.GetComponent<UIWidget>() == null)
        {
            FadeTo(target, panel.alpha, alpha, duration);
            return;
        }

        foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>(true))
        {
            FadeTo(widget.gameObject, widget.alpha, alpha, duration);
        }
    }

    /// <summary>
    /// TweenAlpha on go (which fades the widget on go, or else its panel) from one alpha to another.
    /// </summary>
    private static void FadeTo(GameObject go, float from, float to, float duration)
    {
        if (duration <= 0f)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = to;
                return;
            }
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null)
                panel.alpha = to;
            return;
        }

        TweenAlpha tween = UITweener.Begin<TweenAlpha>(go, duration);
        tween.from = from;
        tween.to = to;
    }
}
