//==================================================================//
/// Result Packet :: REQ_TRANSFORM_GENE
//==================================================================//

/// <summary>
/// Genes cultured (or the culture machine charged): the lord after it, and the genes, heroes and
/// items it changed (the Result_SHOP_BUY goods).
/// </summary>
public class Result_REQ_TRANSFORM_GENE : Result_SHOP_BUY
{
}
