public class GeneInfo
{
    /// <summary>
    /// Hex table code of the gene.
    /// </summary>
    public string gene_code;
}
