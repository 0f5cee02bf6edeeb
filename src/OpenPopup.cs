/// <summary>
/// A row of the open popup table (Tables/OpenPopupManager.json): a popup offered at a step of the
/// game (groupStep, an OpenPopupGroupStep) for one id, in hex form (dungeonIndex: a shop id at the
/// Shop step, a dungeon otherwise). place is where the popup leads; at the Shop step a
/// ShopRecommendMoveMenu.
/// </summary>
public class OpenPopup
{
    public int openPopupId;
    public int groupStep;
    public int dungeonIndex;
    public int place;
}
