using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's display options of each creature, kept per lord in PlayerPrefs; a creature whose
/// options were never set shows all its soul gear.
/// </summary>
public class CreatureOptionManager
{
    public static CreatureOptionManager instance = new CreatureOptionManager();

    private Dictionary<int, CreatureOption> options = new Dictionary<int, CreatureOption>();

    /// <summary>
    /// The options of a creature (by creature data id); never null.
    /// </summary>
    public CreatureOption GetCreatureOption(int dataId)
    {
        CreatureOption option;
        if (options.TryGetValue(dataId, out option))
        {
            return option;
        }

        option = new CreatureOption();
        option.dataId = dataId;
        for (int i = 0; i < CreatureOption.SoulGearPartCount; i++)
        {
            option.isShowSoulGear[i] = PlayerPrefs.GetInt(GetSoulGearKey(dataId, i), 1) != 0;
        }
        options.Add(dataId, option);
        return option;
    }

    private static string GetSoulGearKey(int dataId, int partIndex)
    {
        return "CreatureOption_" + LordUserManager.instance.lordData.lordID + "_" + dataId + "_SoulGear" + partIndex;
    }
}
