using UnityEngine;

/// <summary>
/// The icon of a costume: the picture of the hero wearing it ("&lt;hero icon&gt;_&lt;costumeId&gt;", as
/// the lord's model is named after its costume) and the hero's name.
/// </summary>
public class PortraitIconAsConstume : PortraitIconBase
{
    /// <summary>
    /// Shows a costume of the table.
    /// </summary>
    public void UpdateDisplay(CostumeData data)
    {
        ClearContent();
        if (data == null)
            return;

        dataID = data.costumeId;
        CreatureData creatureData = CreatureDataManager.GetData(data.creatureId);
        if (creatureData == null)
            return;

        string spriteName = creatureData.creatureIcon + "_" + data.costumeId;
        SetSprite(uiIconSprite, AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, spriteName), spriteName);
        SetLabel(uiNameLabel, creatureData.name, string.IsNullOrEmpty(creatureData.name) == false);
    }
}
