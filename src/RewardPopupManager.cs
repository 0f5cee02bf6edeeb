using System.Collections.Generic;

/// <summary>
/// Keeps the heroes a reward brought (e.g. from mail) to be shown one by one in the hero reward
/// popup. AddRewardHero queues a hero; PlayReward, called once after all of a reward's heroes were
/// queued, starts showing them in that order. A hero queued but not played (the player declined)
/// waits for the next PlayReward.
/// </summary>
public class RewardPopupManager
{
    public static RewardPopupManager instance = new RewardPopupManager();

    /// <summary>
    /// A hero to be shown and how it was recruited.
    /// </summary>
    public class RewardHero
    {
        public InventoryCreatureData creature;
        public RecruitType recruitType;

        public RewardHero(InventoryCreatureData creature, RecruitType recruitType)
        {
            this.creature = creature;
            this.recruitType = recruitType;
        }
    }

    /// <summary>
    /// Queued by AddRewardHero and not yet played.
    /// </summary>
    public List<RewardHero> waitingRewards = new List<RewardHero>();

    /// <summary>
    /// Played and not yet seen, in order; the first is the one shown.
    /// </summary>
    public List<RewardHero> playingRewards = new List<RewardHero>();

    public void AddRewardHero(InventoryCreatureData creature, RecruitType recruitType)
    {
        if (creature == null)
        {
            return;
        }
        waitingRewards.Add(new RewardHero(creature, recruitType));
    }

    /// <summary>
    /// Starts showing every queued hero, behind those already showing.
    /// </summary>
    public void PlayReward()
    {
        if (waitingRewards.Count == 0)
        {
            return;
        }
        playingRewards.AddRange(waitingRewards);
        waitingRewards.Clear();
    }

}
