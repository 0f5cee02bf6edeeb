/// <summary>
/// The awakening popup of the season 2 hero menu: the rebirth that takes a hero into the last
/// grade (its awakened form, another data id of the same hero). It is sent as a rebirth
/// (REBIRTH_CREATURE) and plays the awakening direction; the rest is the rebirth popup's.
/// </summary>
public class HeroInfoAwakeningPopupGUI : HeroInfoRebirthPopupGUI
{
    protected override UIText titleText
    {
        get { return UIText.HeroAwakening; }
    }

    protected override string GetAfterText()
    {
        return string.Format(StringTableManager.GetString(UIText.HeroAwakenedGrade), GameRule.MaxCreatureGrade);
    }

    /// <summary>
    /// Only the rebirth into the last grade is an awakening.
    /// </summary>
    protected override bool CanRequest(out string message)
    {
        if (base.CanRequest(out message) == false)
            return false;

        if (HeroInfoDetailInfoGUISeason2.IsAwakening(invenCreatureData) == false)
        {
            message = StringTableManager.GetString(ClientMessage.AwakeningNeedGrade);
            return false;
        }
        return true;
    }

    protected override void PlayDirection(long instanceId, int preDataId, int nextDataId)
    {
        GUIManager.instance.composeDirectManager.PlayComposeDirectAwakening(instanceId, preDataId, nextDataId);
    }
}
