using System.Collections.Generic;

/// <summary>
/// What the client itself keeps of a dungeon run's rewards (LordUserManager): whether the run was
/// won, the hero experience of the dungeon, the event coins and the genes picked up in battle.
/// DungeonStart begins a run; the result handling reads it.
/// </summary>
public class DungeonClientReward
{
    /// <summary>
    /// Genes of one hero picked up in the run.
    /// </summary>
    public class OptainGene
    {
        public int geneID;
        public int count;
    }

    public GameRewardInfo gameReward;
    public bool isWinBox;
    public bool winner;

    public int dungeonRewardHeroEXP;
    /// <summary>
    /// Event coin picked up in the run; a code of 0 or less means none.
    /// </summary>
    public int eventCoinCode;
    public int eventCoinCount;
    public List<OptainGene> optainGenes = new List<OptainGene>();

    /// <summary>
    /// Begins tracking a new run: earlier values are dropped and the run's dungeon reward (null
    /// when the reply has none) and win box flag are kept.
    /// </summary>
    public void DungeonStart(GameRewardInfo gameReward, bool isWinBox = false)
    {
        ClearReward();
        this.gameReward = gameReward;
        this.isWinBox = isWinBox;
    }

    public void ClearReward()
    {
        gameReward = null;
        isWinBox = false;
        winner = false;
        ClearGains();
    }

    /// <summary>
    /// The result reply failed, so the run gives nothing: the gains are dropped while the outcome
    /// stays for the result screen.
    /// </summary>
    public void ReadyInfoOnRewardFail()
    {
        ClearGains();
    }

    private void ClearGains()
    {
        dungeonRewardHeroEXP = 0;
        eventCoinCode = 0;
        eventCoinCount = 0;
        optainGenes.Clear();
    }
}
