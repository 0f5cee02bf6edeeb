/// <summary>
/// Kind of smelt material an item id is (GameRule.GetSmeltType), e.g. one given by
/// disassembly; None for an item that is no smelt material. The uses name no kind.
/// </summary>
public enum SmeltMaterialType
{
    None = 0,
}
