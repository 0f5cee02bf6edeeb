using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tab of the achievement window: the player's achievements of one AchievementType as a list
/// (a row each, laid out by the table under the scroll view), drawn again when the achievement
/// replies come. OpenWindow shows the tab, CloseWindow hides it; InitViewData starts the list
/// afresh and ClearViewData drops its rows.
/// </summary>
public class AchievementTabPage : MonoBehaviour
{
    public UIScrollView uiAchievementScroll;
    public UITable uiAchievementTable;
    /// <summary>
    /// The row the list's rows are copied from; it stays hidden.
    /// </summary>
    public AchievementListItem uiItemPrefab;
    /// <summary>
    /// Shown when the tab has no achievement.
    /// </summary>
    public UILabel uiEmptyLabel;

    [System.NonSerialized]
    public AchievementType viewType = AchievementType.daily;

    [System.NonSerialized]
    public List<AchievementListItem> items = new List<AchievementListItem>();

    void Awake()
    {
        uiItemPrefab.gameObject.SetActive(false);
        uiEmptyLabel.text = StringTableManager.GetString(UIText.AchievementEmpty);
    }

    void OnEnable()
    {
        EventGenerator.instance.OnAchievementNetworkEvent += OnAchievementNetworkEvent;
    }

    void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnAchievementNetworkEvent -= OnAchievementNetworkEvent;
    }

    public void SetViewType(AchievementType type)
    {
        viewType = type;
    }

    public void OpenWindow()
    {
        gameObject.SetActive(true);
        UpdateList();
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The list starts again from its top, empty until the achievements are drawn.
    /// </summary>
    public void InitViewData()
    {
        foreach (AchievementListItem item in items)
            item.gameObject.SetActive(false);
        uiEmptyLabel.gameObject.SetActive(false);
        uiAchievementScroll.ResetPosition();
    }

    /// <summary>
    /// Drops the rows (the window was left).
    /// </summary>
    public void ClearViewData()
    {
        foreach (AchievementListItem item in items)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        items.Clear();
    }

    /// <summary>
    /// A row for each achievement of the tab, in the manager's order.
    /// </summary>
    public void UpdateList()
    {
        int count = AchievementManager.instance.GetCount(viewType);
        while (items.Count < count)
        {
            GameObject row = NGUITools.AddChild(uiAchievementTable.gameObject, uiItemPrefab.gameObject);
            items.Add(row.GetComponent<AchievementListItem>());
        }

        for (int i = 0; i < items.Count; i++)
        {
            bool isShown = i < count;
            items[i].gameObject.SetActive(isShown);
            if (isShown)
                items[i].SetData(AchievementManager.instance.GetAchievementAt(viewType, i));
        }

        uiEmptyLabel.gameObject.SetActive(count == 0);
        uiAchievementTable.Reposition();
    }

    private void OnAchievementNetworkEvent(AchievementNetworkEventType eventType, ErrorCodes errorCode)
    {
        if (gameObject.activeInHierarchy)
            UpdateList();
    }
}
