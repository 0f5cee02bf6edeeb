using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's genes: one GeneData per row of the gene table (Tables/GeneDataManager.json,
/// geneID being the gene's hex code as a number), with how many the player has collected. The
/// server reports each gene held or obtained as one GeneInfo.
/// </summary>
public class GeneDataManager
{
    public static GeneDataManager instance = new GeneDataManager();

    private static GeneData[] tableRows;

    public List<GeneData> genes = new List<GeneData>();

    public GeneDataManager()
    {
        Create();
    }

    /// <summary>
    /// Starts the counts afresh, before the login's gene list is applied: every gene of the table,
    /// none collected.
    /// </summary>
    public void Create()
    {
        genes.Clear();
        foreach (GeneData row in GetTableRows())
            genes.Add(MakeGene(row.geneID, row.creatureId, row.needCount));
    }

    /// <summary>
    /// The genes of id, which is a gene id or the id of the hero the genes make (any grade of it);
    /// null when there are none.
    /// </summary>
    public GeneData GetGeneData(int id)
    {
        GeneData gene = genes.Find(g => g.geneID == id);
        if (gene == null)
            gene = genes.Find(g => g.creatureId == id);
        if (gene == null)
            gene = genes.Find(g => GameRule.IsSameCreature(g.creatureId, id));
        return gene;
    }

    /// <summary>
    /// Sets the count the server reports (one more for an entry without it); a gene the table
    /// lacks is kept from then on.
    /// </summary>
    public void UpdateGene(GeneInfo info)
    {
        if (info == null || string.IsNullOrEmpty(info.gene_code))
            return;

        int geneID = DataFunc.ConvertHexU32(info.gene_code);
        GeneData gene = genes.Find(g => g.geneID == geneID);
        if (gene == null)
        {
            gene = MakeGene(geneID, -1, 0);
            genes.Add(gene);
        }

        gene.haveCount = info.gene_count >= 0 ? info.gene_count : gene.haveCount + 1;
    }

    private static GeneData MakeGene(int geneID, int creatureId, int needCount)
    {
        GeneData gene = new GeneData();
        gene.geneID = geneID;
        gene.creatureId = creatureId;
        gene.needCount = needCount;
        gene.haveCount = 0;
        return gene;
    }

    private static GeneData[] GetTableRows()
    {
        if (tableRows == null)
        {
            TextAsset asset = Resources.Load<TextAsset>("Tables/GeneDataManager");
            List<GeneData> rows = asset != null ? JsonMapper.ToObject<List<GeneData>>(asset.text) : null;
            if (rows == null)
                Debug.LogError("Game table not found: Tables/GeneDataManager");
            tableRows = rows != null ? rows.ToArray() : new GeneData[0];
        }
        return tableRows;
    }
}
