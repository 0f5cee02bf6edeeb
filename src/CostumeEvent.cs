/// <summary>
/// Costume change that EventGenerator.OnCostume reports; CostumeGUI redraws for either kind.
/// </summary>
public enum CostumeEvent
{
    PutCostumeOnServer,
    PutCostumeOffServer,
}
