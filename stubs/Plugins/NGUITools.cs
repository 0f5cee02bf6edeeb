// Stand-in for NGUI (not the real plug-in): NGUITools, the helper that instantiates a prefab under a parent.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of prefab as a child of parent, at local zero, unrotated, scale one, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent == null ? null : parent.transform);
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        if (parent != null)
            go.layer = parent.layer;
        return go;
    }
}
