/// <summary>
/// Whether smelt materials are mixed into a higher one or taken apart.
/// </summary>
public enum SmeltMaterialComposeType
{
    SmeltMaterialMix,
    SmeltMaterialDismantle,
}
