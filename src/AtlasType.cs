/// <summary>
/// Atlas kinds; AtlasManager.GetAtlasSelf names each atlas with its value's ToString text.
/// </summary>
public enum AtlasType
{
    CommonIcon2,
    LordInfoTopReward,
    MonsterIcon,
    PlayerIcon,
}
