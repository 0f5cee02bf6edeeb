using UnityEngine;

/// <summary>
/// Shows a hero's 3D model under uiModelParent (the hero screens' model stand): the model
/// GUIManager keeps for the hero (CreateCreatureModel), at the menu scale. SetVisibleCreature
/// shows or hides it; the model goes back to GUIManager's keeping when this view is destroyed, so
/// other screens can still use it.
/// </summary>
public class HeroInfoCreature3D : MonoBehaviour
{
    [SerializeField]
    private Transform uiModelParent;
    [SerializeField]
    private UILabel uiNameLabel;

    private GameObject model;
    private bool isVisible = true;

    public InventoryCreatureData creature { get; private set; }

    /// <summary>
    /// Puts the hero's model on the stand (shown when the view is visible); null clears it.
    /// </summary>
    public void UpdateDisplay(InventoryCreatureData item)
    {
        if (model != null && (item == null || creature == null || item.instanceId != creature.instanceId))
            model.SetActive(false);

        creature = item;
        model = null;
        if (uiNameLabel != null)
            uiNameLabel.text = item != null ? item.name : string.Empty;

        if (item == null || GUIManager.instance == null)
            return;

        model = GUIManager.instance.CreateCreatureModel(item);
        if (model == null)
            return;

        GUIManager.instance.SetModelScale(model, uiModelParent, GameDefs.modelScaleMultiInLobby);
        model.SetActive(isVisible);
    }

    public void SetVisibleCreature(bool visible)
    {
        isVisible = visible;

        // Another screen may have taken the model since (it keeps one model per hero).
        if (model != null && model.transform.parent == uiModelParent)
            model.SetActive(visible);
    }

    private void OnDestroy()
    {
        if (model != null && model.transform.parent == uiModelParent && GUIManager.instance != null)
        {
            model.SetActive(false);
            GUIManager.instance.AllMoveParentMemberModel();
        }
        model = null;
    }
}
