public class GeneInfo
{
    /// <summary>
    /// Hex table code of the gene.
    /// </summary>
    public string gene_code;
    /// <summary>
    /// How many of the gene the player holds now (after a skill level-up spent one, a reward
    /// gave some); -1 when not sent, for an entry that is one gene gained.
    /// </summary>
    public int gene_count = -1;
}
