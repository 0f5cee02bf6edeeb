using UnityEngine;

/// <summary>
/// The outline drawn around a character on the stage (GameRule.CharacterOutlineOnOff). It stays on
/// the character when switched off, so it can be switched on again during play.
/// </summary>
public class CharacterOutline : MonoBehaviour
{
    public bool isOutlineOn;

    public void SetOutline(bool isOn)
    {
        isOutlineOn = isOn;
    }
}
