using UnityEngine;

/// <summary>
/// The big hero card of the hero inventory and the team screens: a hero icon with the hero's
/// illustration and the marks of the inventory (in the attack team, blocked from the team, on an
/// expedition, newly obtained, able to break its level limit or to be reborn).
/// The illustration is drawn with the hero and released by ClearIllust when the screen closes;
/// the next UpdateDisplay draws it again.
/// </summary>
public class PortraitIconAsPlayerInven : PortraitIconAsPlayer
{
    [SerializeField] protected UISprite uiIllustSprite;
    [SerializeField] protected GameObject uiAttackTeamObject;
    [SerializeField] protected GameObject uiAttackTeamBlockObject;
    [SerializeField] protected GameObject uiExpeditionObject;
    [SerializeField] protected GameObject uiNewObject;
    [SerializeField] protected GameObject uiLimitBreakObject;
    [SerializeField] protected GameObject uiRebirthObject;
    [SerializeField] protected GameObject uiRebirthPossibleObject;

    protected override void InitMarks()
    {
        base.InitMarks();
        SetActive(uiAttackTeamObject, false);
        SetActive(uiAttackTeamBlockObject, false);
        SetActive(uiExpeditionObject, false);
        SetActive(uiNewObject, false);
        SetActive(uiLimitBreakObject, false);
        SetActive(uiRebirthObject, false);
        SetActive(uiRebirthPossibleObject, false);
    }

    protected override void ClearContent()
    {
        base.ClearContent();
        ClearIllust();
    }

    public override void UpdateDisplay(InventoryDataBase data)
    {
        base.UpdateDisplay(data);
        DrawIllust();
    }

    public override void UpdateDisplay(CreatureData creatureData, int level)
    {
        base.UpdateDisplay(creatureData, level);
        DrawIllust();
    }

    /// <summary>
    /// Releases the illustration (its atlas is let go of while the screen is closed).
    /// </summary>
    public void ClearIllust()
    {
        EnsureMarkInitialized();
        SetSprite(uiIllustSprite, null, string.Empty);
    }

    private void DrawIllust()
    {
        if (creatureData == null)
            return;

        string illust = GameRule.GetCreatureIllustSpriteName(creatureData.creatureIcon, 1);
        SetSprite(uiIllustSprite, AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, illust), illust);
    }

    /// <summary>
    /// Marks the hero as a member of the attack team.
    /// </summary>
    public void UpdateDisplayAtAttackTeam(bool isAttackTeam)
    {
        EnsureMarkInitialized();
        SetActive(uiAttackTeamObject, isAttackTeam);
    }

    /// <summary>
    /// Marks the hero blocked from the team being set up (true), or open to it (false): the team
    /// screens block the heroes outside a full team and open its members.
    /// </summary>
    public void UpdateDisplayAtAttackTeamState(bool isBlocked)
    {
        EnsureMarkInitialized();
        SetActive(uiAttackTeamBlockObject, isBlocked);
    }

    /// <summary>
    /// Marks the hero away on an expedition; a hero away that may not be picked is also covered
    /// as not usable.
    /// </summary>
    public void UpdateDisplayAtExpeditionTeam(bool isExpedition, bool isSelectable)
    {
        EnsureMarkInitialized();
        SetActive(uiExpeditionObject, isExpedition);
        if (isExpedition && isSelectable == false)
            UpdateDisplayAtImpossible(true);
    }

    public void UpdateDisplayAtNew(bool isNew)
    {
        EnsureMarkInitialized();
        SetActive(uiNewObject, isNew);
    }

    public void UpdateDisplayAtPossibleLimitBreakLevelUp(bool isPossible)
    {
        EnsureMarkInitialized();
        SetActive(uiLimitBreakObject, isPossible);
    }

    /// <summary>
    /// The rebirth mark: shown at all with isShow (owned heroes), lit when the hero can be reborn.
    /// </summary>
    public void UpdateDisplayAtPossibleRebirth(bool isPossible, bool isShow)
    {
        EnsureMarkInitialized();
        SetActive(uiRebirthObject, isShow);
        SetActive(uiRebirthPossibleObject, isShow && isPossible);
    }
}
