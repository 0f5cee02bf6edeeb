using UnityEngine;

/// <summary>
/// Sends score balls flying to a target (a material slot of the disassembly screen): each ball
/// starts below the target, flies to it over flyTime and is gone when it arrives; the target then
/// swells once.
/// </summary>
public class ScoreBallEmitter : MonoBehaviour
{
    /// <summary>
    /// Where the balls fly to; without one they fly up to the emitter itself.
    /// </summary>
    [System.NonSerialized]
    public Transform target;
    public float flyTime = 0.4f;
    public Vector3 startOffset = new Vector3(0f, -200f, 0f);
    public string ballSpriteName = "ScoreBall";

    /// <summary>
    /// Sends one ball to the target, from the emitter's place (from startOffset below the emitter
    /// when it is its own target); returns the ball.
    /// </summary>
    public GameObject Emit()
    {
        Transform to = target != null ? target : transform;
        Transform parent = to.parent != null ? to.parent : transform;

        GameObject ball = new GameObject("ScoreBall");
        ball.transform.SetParent(parent, false);
        UISprite sprite = ball.AddComponent<UISprite>();
        sprite.spriteName = ballSpriteName;

        Vector3 from = target != null && target != transform
            ? parent.InverseTransformPoint(transform.position)
            : to.localPosition + startOffset;

        TweenPosition fly = UITweener.Begin<TweenPosition>(ball, flyTime);
        fly.from = from;
        fly.to = to.localPosition;
        fly.value = from;
        fly.AddOnFinished(() =>
        {
            UtilFunc.Destroy(ball);
            if (to != null)
            {
                TweenScale punch = UITweener.Begin<TweenScale>(to.gameObject, 0.2f);
                punch.from = new Vector3(1.3f, 1.3f, 1f);
                punch.to = Vector3.one;
            }
        });
        return ball;
    }
}
