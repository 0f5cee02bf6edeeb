using System.Collections.Generic;

/// <summary>
/// The equipment sets the game recommends (the server's GET_RECOMMEND_EQUIPMENTS list); the
/// equipment dictionary lists their pieces first.
/// </summary>
public class RecommendEquipmentManager
{
    public static RecommendEquipmentManager instance = new RecommendEquipmentManager();

    /// <summary>
    /// Set group ids (EquipTable.setgroupid) of the recommended sets.
    /// </summary>
    public List<int> recommendedSetGroupIds = new List<int>();

    /// <summary>
    /// Whether the set is recommended; equipment of no set (-1) never is.
    /// </summary>
    public bool IsRecommendedEquipmentSet(int setgroupid)
    {
        return Global.IsValidValue(setgroupid) && recommendedSetGroupIds.Contains(setgroupid);
    }
}
