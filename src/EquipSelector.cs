/// <summary>
/// Equipment selection box given as a reward (FirstClearReward_forResult.reward_equip_selector).
/// </summary>
public class EquipSelector
{
}
