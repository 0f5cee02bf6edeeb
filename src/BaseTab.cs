using System;
using UnityEngine;

/// <summary>
/// One tab of a BaseTabGroup: its name in the On (selected) and Off looks, and the tag marks of
/// its BaseTabData (e.g. a reward to take on that tab). A touch tells the group, which selects
/// the tab and tells its owner through the OnClickDelegate it was given.
/// </summary>
public class BaseTab : SpriteOnOff
{
    public delegate void OnClickDelegate(int index);

    [SerializeField] private GameObject[] uiTagObjects;

    [NonSerialized]
    public int index = Global.INVALID_VALUE;

    [NonSerialized]
    public BaseTabData data;

    private OnClickDelegate onClickTab;

    /// <summary>
    /// Shows the data of the tab at index; a touch is passed to onClick with that index.
    /// </summary>
    public void SetData(int index, BaseTabData data, OnClickDelegate onClick)
    {
        this.index = index;
        this.data = data;
        onClickTab = onClick;
        UpdateTab();
    }

    /// <summary>
    /// Shows the name and the tag marks as the data says now.
    /// </summary>
    public void UpdateTab()
    {
        if (data == null)
            return;

        SetLabel(data.name);
        if (uiTagObjects == null)
            return;

        for (int i = 0; i < uiTagObjects.Length; i++)
        {
            bool isTagOn = data.tags != null && i < data.tags.Length && data.tags[i];
            if (uiTagObjects[i] != null)
                uiTagObjects[i].SetActive(isTagOn);
        }
    }

    private void OnClick()
    {
        if (onClickTab != null)
            onClickTab(index);
    }
}
