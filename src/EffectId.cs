/// <summary>
/// Names the UI effects; PlayUIEffect loads each one's prefab by its member name, so renaming one
/// changes what loads.
/// </summary>
public enum EffectId
{
    RewardIconEffectSmall,
    PVPNewSeasonOpen,
}
