using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects shown where the screen is touched (GUIManager.touchEffectManager): whoever shows one
/// adds it to effects; RemoveAllEffect takes them all off, as a game ends.
/// </summary>
public class TouchEffectManager
{
    public List<GameObject> effects = new List<GameObject>();

    public void RemoveAllEffect()
    {
        foreach (GameObject effect in effects)
        {
            if (effect != null)
                Object.Destroy(effect);
        }
        effects.Clear();
    }
}
