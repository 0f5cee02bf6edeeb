using UnityEngine;

/// <summary>
/// Turns a 3D model about its vertical axis as it is dragged (NGUI's OnDrag), half a degree per
/// unit of horizontal drag, reversed, times speed. The spin given so far is kept, so that a screen
/// showing the model elsewhere can carry it over (GetRotation).
/// </summary>
public class SpinWithMouse : MonoBehaviour
{
    public float speed = 1f;

    private Quaternion spin = Quaternion.identity;

    /// <summary>
    /// The spin the model has been given by dragging.
    /// </summary>
    public Quaternion GetRotation()
    {
        return spin;
    }

    private void OnDrag(Vector2 delta)
    {
        Quaternion turn = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f);
        spin = turn * spin;
        transform.localRotation = turn * transform.localRotation;
    }
}
