using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the NGUI atlas a sprite is drawn from. There is no art here: an atlas is a blank UIAtlas
/// in a GameObject named after the atlas, made the first time it is asked for and kept per name, so
/// two sprites of one atlas get the same UIAtlas.
/// A table sprite lies in the atlas named after it without its last '_' part: the ticket dungeon's
/// "GUI_TicketDungeon_Npc_02" is in the atlas "GUI_TicketDungeon_Npc" (TicketDungeonListMenuGUI asks
/// for the one by the other); a name with no '_' is an atlas of its own.
/// </summary>
public class AtlasManager
{
    /// <summary>
    /// Every atlas made so far, by name.
    /// </summary>
    public static readonly Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();

    private static GameObject atlasRoot;

    /// <summary>
    /// The atlas of that name, made on first use (and again if it was destroyed, e.g. by a reset of
    /// the engine); null for no name.
    /// </summary>
    private static UIAtlas GetAtlasAsName(string atlasName)
    {
        if (SpriteManager.IsValidSpriteName(atlasName) == false)
            return null;
        atlasName = atlasName.Trim();

        UIAtlas atlas;
        if (atlases.TryGetValue(atlasName, out atlas) && atlas != null)
            return atlas;

        if (atlasRoot == null)
        {
            atlasRoot = new GameObject("Atlases");
            Object.DontDestroyOnLoad(atlasRoot);
        }

        GameObject go = new GameObject(atlasName);
        go.transform.SetParent(atlasRoot.transform, false);
        atlas = go.AddComponent<UIAtlas>();
        atlases[atlasName] = atlas;
        return atlas;
    }

    /// <summary>
    /// The atlas of a table sprite (see the class summary). When the value names no sprite,
    /// defaultSpriteName's atlas is given; null when neither names one, as
    /// TicketDungeonListMenuGUI checks.
    /// </summary>
    public static UIAtlas GetAtlasAsAtalsTableSprite(string tableSpriteName, string defaultSpriteName = "")
    {
        string spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(tableSpriteName, defaultSpriteName);
        if (spriteName.Length == 0)
            return null;

        int last = spriteName.LastIndexOf('_');
        string atlasName = last > 0 ? spriteName.Substring(0, last) : spriteName;
        return GetAtlasAsName(atlasName);
    }

    /// <summary>
    /// The atlas of a creature illustration (hero, lord or monster icon sprites, made by GameRule from
    /// the creature table's creatureIcon): the atlas of that kind of icon. Null when the sprite name
    /// names nothing, so a caller can try the next kind.
    /// </summary>
    public static UIAtlas GetAtlasAsCreatureIcon(AtlasType atlasType, string spriteName)
    {
        if (SpriteManager.IsValidSpriteName(spriteName) == false)
            return null;
        return GetAtlasSelf(atlasType);
    }

    /// <summary>
    /// The atlas of the expedition ship sprites (SpriteManager.GetSpriteAsExpeditionLevel).
    /// </summary>
    public static UIAtlas GetAtlasAsExpeditionLevel(int expeditionLevel)
    {
        return GetAtlasAsAtalsTableSprite(SpriteManager.GetSpriteAsExpeditionLevel(expeditionLevel));
    }

    /// <summary>
    /// The atlas of a shop product's picture (SpriteManager.GetSpriteAsShopData); null for no
    /// product.
    /// </summary>
    public static UIAtlas GetAtlasAsShopData(ShopData shopData)
    {
        return GetAtlasAsAtalsTableSprite(SpriteManager.GetSpriteAsShopData(shopData));
    }

    /// <summary>
    /// The atlas of a reward icon (SpriteManager.GetRewardType and GetShopMoneyIconName), by the
    /// groups LordInfoElement draws them from: the event coin is in its table sprite's atlas, the
    /// diamond, divert, soul stone and soul gear icons in CommonIcon2, every other reward in
    /// LordInfoTopReward. None has no atlas.
    /// </summary>
    public static UIAtlas GetAtlasRewardType(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.None:
                return null;

            case RewardType.CoinEvent:
                return GetAtlasAsAtalsTableSprite(EventManager.instance.coinEventSprite, string.Empty);

            case RewardType.Diamond:
            case RewardType.PerpectDivert:
            case RewardType.Divert1Grade:
            case RewardType.Divert2Grade:
            case RewardType.Divert3Grade:
            case RewardType.Divert4Grade:
            case RewardType.Divert5Grade:
            case RewardType.SoulStone:
            case RewardType.SoulGearChangePiece:
            case RewardType.SoulGearChange:
            case RewardType.SoulGearChangeForMark:
                return GetAtlasSelf(AtlasType.CommonIcon2);

            default:
                return GetAtlasSelf(AtlasType.LordInfoTopReward);
        }
    }

    /// <summary>
    /// The atlas an AtlasType names (the atlas is named after the type).
    /// </summary>
    public static UIAtlas GetAtlasSelf(AtlasType atlasType)
    {
        return GetAtlasAsName(atlasType.ToString());
    }

    /// <summary>
    /// An illustration atlas of the icon folder, by its own name (e.g. "GUI_TicketDungeon_Npc",
    /// whose sprites are "GUI_TicketDungeon_Npc_01", "_02", ...); null for no name.
    /// </summary>
    public static UIAtlas GetAtlasSelfInIcon(string atlasName)
    {
        return GetAtlasAsName(atlasName);
    }
}
