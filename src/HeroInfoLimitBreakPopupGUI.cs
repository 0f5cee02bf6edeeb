/// <summary>
/// The limit break popup of the season 2 hero menu: a hero of the last grade at its level limit
/// breaks it (CREATURE_TRANSCEND), which raises the limit. The reply is reported as a rebirth of
/// the hero; there is no direction to play, so the popup tells the hero menu at once that the
/// limit break ended (EventGenerator.UpdateEndComposeDirect), and the menu shows the result.
/// </summary>
public class HeroInfoLimitBreakPopupGUI : HeroInfoRebirthPopupGUI
{
    protected override UIText titleText
    {
        get { return UIText.HeroLimitBreak; }
    }

    protected override string GetBeforeText()
    {
        return string.Format(StringTableManager.GetString(UIText.HeroLevelMax), invenCreatureData.level, invenCreatureData.maxLevel);
    }

    protected override string GetAfterText()
    {
        return StringTableManager.GetString(UIText.HeroLimitBreakDesc);
    }

    protected override bool CanRequest(out string message)
    {
        if (GameRule.CanLimitBreakLevelUp(invenCreatureData.instanceId))
        {
            message = string.Empty;
            return true;
        }

        message = StringTableManager.GetString(invenCreatureData.grade < GameRule.MaxCreatureGrade ? ClientMessage.LimitBreakNeedGrade : ClientMessage.RebirthNeedMaxLevel);
        return false;
    }

    protected override bool SendRequest()
    {
        return NetworkManager.instance.SendLimitBreakCreature(invenCreatureData.instanceId);
    }

    protected override void PlayDirection(long instanceId, int preDataId, int nextDataId)
    {
        EventGenerator.instance.UpdateEndComposeDirect(ComposeTypes.CreatureLimitBreak);
    }
}
