using UnityEngine;

/// <summary>
/// Per-model adjustments set on a creature's model. lordMenuOffsetScale multiplies the model's
/// scale when it is shown in the lord menu.
/// </summary>
public class CreatureCustomTemplate : MonoBehaviour
{
    public Vector3 lordMenuOffsetScale = Vector3.one;
}
