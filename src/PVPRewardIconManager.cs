using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the reward icons of PVP reward rows and takes them back: icons handed out stay in
/// use until FlushIconsToCache returns them, hidden under this object, for the next rows.
/// iconOriginTransform is the placement (position, rotation, scale) an icon takes in its slot.
/// </summary>
public class PVPRewardIconManager : MonoBehaviour
{
    public static PVPRewardIconManager instance;

    public Transform iconOriginTransform;

    private List<RewardIcon> cachedIcons = new List<RewardIcon>();
    private List<RewardIcon> usedIcons = new List<RewardIcon>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// One icon for each contents reward of the row, in the row's order, showing the reward; a
    /// reward of a kind an icon cannot show (or missing from the contents reward table) gets
    /// none. The icons stay in use until FlushIconsToCache.
    /// </summary>
    public List<RewardIcon> GetRewardIcons(PvpReward reward)
    {
        List<RewardIcon> icons = new List<RewardIcon>();
        if (reward == null)
            return icons;

        foreach (int rewardCode in new int[] { reward.rewardCode01, reward.rewardCode02, reward.rewardCode03, reward.rewardCode04 })
        {
            if (Global.IsInvalidValue(rewardCode))
                continue;

            ContentsRewardTable rewardData = ContentsRewardTableManager.GetRewardByRewardID(rewardCode);
            if (rewardData == null)
                continue;

            ServerResourceType resourceType = (ServerResourceType)rewardData.rewardResType;
            RewardType rewardType = EnumFunctions.instance.GetRewardType(resourceType);
            if (rewardType == RewardType.None)
                continue;

            RewardIcon icon = TakeIcon();
            if (icon == null)
                break;

            // Kinds that name a piece keep its hex code in rewardValue01 and the count in
            // rewardValue02; for the currencies rewardValue01 is the amount.
            int code = DataFunc.ConvertHexU32(rewardData.rewardValue01);
            int count = DataFunc.ConvertU32(rewardData.rewardValue02);
            switch (rewardType)
            {
                case RewardType.Item:
                    icon.ShowIconAsItem(ItemManager.GetItem(code), count);
                    break;
                case RewardType.Gacha:
                    icon.ShowIconAsGacha(rewardType, code, count);
                    break;
                case RewardType.Equipment:
                    icon.ShowIconAsEquipment(code, true, Global.INVALID_VALUE);
                    break;
                case RewardType.Rune:
                    icon.ShowIconAsRune(code, true, Global.INVALID_VALUE);
                    break;
                case RewardType.Monster:
                    icon.ShowIconAsMonster(code, true, Global.INVALID_VALUE, count);
                    break;
                case RewardType.Gene:
                    icon.ShowIconAsGene(GeneDataManager.instance.GetGeneData(code), count);
                    break;
                default:
                    icon.ShowIconAsCost(rewardType, DataFunc.ConvertU32(rewardData.rewardValue01));
                    break;
            }

            usedIcons.Add(icon);
            icons.Add(icon);
        }
        return icons;
    }

    /// <summary>
    /// Returns every icon in use to the cache: hidden and put back under this object.
    /// </summary>
    public void FlushIconsToCache()
    {
        foreach (RewardIcon icon in usedIcons)
        {
            if (icon == null)
                continue;

            icon.gameObject.SetActive(false);
            UtilFunc.SetTransform(icon.gameObject, transform, iconOriginTransform);
            cachedIcons.Add(icon);
        }
        usedIcons.Clear();
    }

    /// <summary>
    /// An icon from the cache, or a new one made from the widget prefab.
    /// </summary>
    private RewardIcon TakeIcon()
    {
        while (cachedIcons.Count > 0)
        {
            RewardIcon cached = cachedIcons[cachedIcons.Count - 1];
            cachedIcons.RemoveAt(cachedIcons.Count - 1);
            if (cached != null)
                return cached;
        }

        WidgetGUIPrefabs prefab = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        if (prefab == null || prefab.rewardIconPrefab == null)
            return null;

        RewardIcon icon = Instantiate(prefab.rewardIconPrefab) as RewardIcon;
        UtilFunc.SetTransform(icon.gameObject, transform, iconOriginTransform);
        icon.gameObject.SetActive(false);
        return icon;
    }
}
