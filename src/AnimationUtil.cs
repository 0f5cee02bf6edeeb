using UnityEngine;

/// <summary>
/// Plays the NGUI tweens a prefab carries, by their tween group: a window keeps several tweens on
/// one object and plays the one of the group a result asks for.
/// </summary>
public static class AnimationUtil
{
    /// <summary>
    /// The first tween of the group on the object itself (its children are not looked at); null
    /// when it has none.
    /// </summary>
    public static UITweener GetTweenAtGroupIDInThisObject(GameObject go, int tweenGroup)
    {
        if (go == null)
            return null;

        foreach (UITweener tween in go.GetComponents<UITweener>())
        {
            if (tween != null && tween.tweenGroup == tweenGroup)
                return tween;
        }
        return null;
    }

    /// <summary>
    /// Plays a tween forward or in reverse; with isReset from the start of that direction (its
    /// delay counts again), else on from where it is.
    /// </summary>
    public static void PlayTween(UITweener tween, bool isForward, bool isReset)
    {
        if (tween == null)
            return;

        tween.Play(isForward);
        if (isReset)
            tween.ResetToBeginning();
    }

    /// <summary>
    /// Plays every tween of the group on the object and on its children (active or not), as
    /// PlayTween does with one.
    /// </summary>
    public static void PlayTween(GameObject go, bool isForward, int tweenGroup, bool isReset)
    {
        if (go == null)
            return;

        foreach (UITweener tween in go.GetComponentsInChildren<UITweener>(true))
        {
            if (tween != null && tween.tweenGroup == tweenGroup)
                PlayTween(tween, isForward, isReset);
        }
    }
}
