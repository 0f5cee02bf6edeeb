using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a stage object shows on the map (Character.assets): the tile it stands on, the way it
/// faces, its HUD, the parts of its model and the effects (VFX) played on it. Each VFX is a child
/// object named after the effect.
/// </summary>
public class CharacterAssets
{
    public const string HudObjectName = "HUD";
    public const string VFXObjectPrefix = "VFX_";

    public Character owner;
    /// <summary>
    /// The tile the object stands on (set by ResetPositionOnTile from the tile it is placed under).
    /// </summary>
    public GameMapTile tile;
    public BaseHUDGUI hud;
    public DirectionType direction;
    /// <summary>
    /// Set when the object keeps its rotation whatever direction it is given.
    /// </summary>
    public bool diableRoatate;

    /// <summary>
    /// The model's parts, as CalculateBounds last found them.
    /// </summary>
    public List<GameObject> renderObjects = new List<GameObject>();

    /// <summary>
    /// The effects playing on the object, by name.
    /// </summary>
    public Dictionary<string, GameObject> vfxs = new Dictionary<string, GameObject>();

    public CharacterAssets(Character owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Makes the HUD over the object (once) and shows it.
    /// </summary>
    public void CreateHud()
    {
        if (hud != null)
            return;

        GameObject hudObject = new GameObject(HudObjectName);
        hudObject.transform.SetParent(owner.transform, false);
        hud = hudObject.AddComponent<BaseHUDGUI>();
        hud.SetOwner(owner);
    }

    /// <summary>
    /// Puts the object in the middle of the tile it has been placed under and makes that its tile:
    /// the tile holds it (an item as the tile's item, anything else as its character) and the tile
    /// it left lets it go.
    /// </summary>
    public void ResetPositionOnTile()
    {
        Transform parent = owner.transform.parent;
        GameMapTile newTile = parent != null ? parent.GetComponent<GameMapTile>() : null;

        if (tile != null && tile != newTile)
            tile.RemoveStageObject(owner);

        tile = newTile;
        owner.transform.localPosition = Vector3.zero;

        if (tile != null)
            tile.SetStageObject(owner);
    }

    /// <summary>
    /// Turns the object to face direction on its tile (Up is the map's forward, Right a quarter
    /// turn from it). The direction is kept even when diableRoatate keeps the rotation as it is.
    /// </summary>
    public void ResetRotationOnTile(DirectionType direction)
    {
        this.direction = direction;
        if (diableRoatate)
            return;

        owner.transform.localRotation = Quaternion.Euler(0.0f, GetDirectionAngle(direction), 0.0f);
    }

    public static float GetDirectionAngle(DirectionType direction)
    {
        switch (direction)
        {
            case DirectionType.Right:
                return 90.0f;
            case DirectionType.Down:
                return 180.0f;
            case DirectionType.Left:
                return 270.0f;
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// Finds the parts of the model: every object under the object except its HUD and its effects.
    /// </summary>
    public void CalculateBounds()
    {
        renderObjects.Clear();
        CollectRenderObjects(owner.transform);
    }

    private void CollectRenderObjects(Transform parent)
    {
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            if (hud != null && go == hud.gameObject)
                continue;
            if (vfxs.ContainsValue(go))
                continue;
            renderObjects.Add(go);
            CollectRenderObjects(child);
        }
    }

    /// <summary>
    /// Makes the effects playing on the object match its status effects: one effect per status
    /// effect's skill and effect index (VFX_skill_index), new ones started and ended ones removed.
    /// Effects that do not come from a status effect (the spawn effect) are left alone. The HUD's
    /// buff icons follow.
    /// </summary>
    public void UpdateAllVFXs()
    {
        HashSet<string> wanted = new HashSet<string>();
        foreach (StatusEffect effect in owner.effects.statusEffects)
            wanted.Add(GetStatusEffectVFXName(effect));

        foreach (string vfxName in new List<string>(vfxs.Keys))
        {
            if (vfxName.StartsWith(VFXObjectPrefix) && !wanted.Contains(vfxName))
                DetachVFX(vfxName);
        }

        foreach (string vfxName in wanted)
            AttachVFX(vfxName);

        if (hud != null)
            hud.UpdateBuffIcons();
    }

    public static string GetStatusEffectVFXName(StatusEffect effect)
    {
        return VFXObjectPrefix + effect.skillId + "_" + effect.effectIndex;
    }

    /// <summary>
    /// Starts an effect on the object (once per name).
    /// </summary>
    public GameObject AttachVFX(string vfxName)
    {
        GameObject vfx;
        if (vfxs.TryGetValue(vfxName, out vfx) && vfx != null)
            return vfx;

        vfx = new GameObject(vfxName);
        vfx.transform.SetParent(owner.transform, false);
        vfxs[vfxName] = vfx;
        return vfx;
    }

    public void DetachVFX(string vfxName)
    {
        GameObject vfx;
        if (!vfxs.TryGetValue(vfxName, out vfx))
            return;

        vfxs.Remove(vfxName);
        if (vfx != null)
            Object.Destroy(vfx);
    }

    /// <summary>
    /// Removes every effect on the object at once, not at the end of the frame.
    /// </summary>
    public void DestroyAllVFXs()
    {
        foreach (GameObject vfx in vfxs.Values)
        {
            if (vfx != null)
                Object.DestroyImmediate(vfx);
        }
        vfxs.Clear();
    }
}
