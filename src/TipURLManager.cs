using System;
using UnityEngine;

/// <summary>
/// The tip pages of the menus (Tables/TipURLManager.json, read when first used), opened in the
/// browser from the menus' tip buttons.
/// </summary>
public class TipURLManager
{
    public static TipURLManager instance = new TipURLManager();

    private TipURL[] _data;

    public TipURL[] data
    {
        get
        {
            if (_data == null)
                _data = GameTable.Load<TipURL>("TipURLManager");
            return _data;
        }
    }

    /// <summary>
    /// The page of the tips; null when the table has none.
    /// </summary>
    public string GetTipURL(TipURLType tipType)
    {
        string name = tipType.ToString();
        TipURL row = Array.Find(data, element => element.tipType == name);
        return row != null && string.IsNullOrEmpty(row.url) == false ? row.url : null;
    }

    /// <summary>
    /// Opens the page of the tips in the browser; a tip without a page opens nothing.
    /// </summary>
    public void OpenWebByTipURL(TipURLType tipType)
    {
        string url = GetTipURL(tipType);
        if (url == null)
            return;

        Application.OpenURL(url);
    }
}
