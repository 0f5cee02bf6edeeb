using System;
using System.Collections.Generic;

/// <summary>
/// The "new" marks of the lobby menus (new hero, new achievement, new mail, …): which are shown,
/// as EventGenerator.UpdateMenuNotify sets them. Create starts them all off, at login
/// (GUIManager.menuNotifyManager).
/// </summary>
public class MenuNotifyManager
{
    private readonly Dictionary<MenuNotifyType, bool> notifies = new Dictionary<MenuNotifyType, bool>();

    /// <summary>
    /// Every mark off; from now on UpdateMenuNotify turns them on and off.
    /// </summary>
    public void Create()
    {
        notifies.Clear();
        foreach (MenuNotifyType type in Enum.GetValues(typeof(MenuNotifyType)))
            notifies[type] = false;

        // Subscribed once, to the generator of this login.
        EventGenerator.instance.OnUpdateMenuNotify -= OnUpdateMenuNotify;
        EventGenerator.instance.OnUpdateMenuNotify += OnUpdateMenuNotify;
    }

    /// <summary>
    /// Whether the mark shows.
    /// </summary>
    public bool IsShow(MenuNotifyType type)
    {
        bool isShow;
        return notifies.TryGetValue(type, out isShow) && isShow;
    }

    private void OnUpdateMenuNotify(MenuNotifyType notifyType, bool isShow)
    {
        notifies[notifyType] = isShow;
    }
}
