/*
 * Base class for a small creature list. The scroll view hands each recycled slot to
 * UpdateItemsAsDraggable, which tracks the slot in scrollItems and delegates drawing to the
 * overridable UpdateItemAtIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryCreatureSmallComponent : MonoBehaviour
{
    [HideInInspector]
    public List<InventoryCreatureSmallItem> scrollItems = new List<InventoryCreatureSmallItem>();

    public virtual void Sort()
    {
    }

    /// <summary>
    /// Redraws each tracked slot at the index it already shows, e.g. after sorting.
    /// </summary>
    public void UpdateAllItemAtCurrentIndex()
    {
        for (int i = 0; i < this.scrollItems.Count; i++)
        {
            this.UpdateItemAtIndex(this.scrollItems[i], this.scrollItems[i].portraitIndex);
        }
    }

    public virtual bool IsSelectedMercenary(long instanceID)
    {
        return false;
    }

    public void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        InventoryCreatureSmallItem component = item.Target.GetComponent<InventoryCreatureSmallItem>();
        // Slots given an invalid index are hidden.
        if (Global.IsInvalidValue(index))
        {
            component.gameObject.SetActive(false);
            return;
        }
        component.SetBuffEventIcon(false, RegionType.None);
        this.UpdateItemAtIndex(component, index);
        if (!this.scrollItems.Contains(component))
        {
            // Removing before adding keeps one OnSelectItem subscription per slot, even though
            // slots are recycled.
            component.OnSelectItem -= new InventoryCreatureSmallItem.DelegateSelectItem(this.OnSelectItem);
            component.OnSelectItem += new InventoryCreatureSmallItem.DelegateSelectItem(this.OnSelectItem);
            this.scrollItems.Add(component);
        }
    }

    public virtual void UpdateItemAtIndex(InventoryCreatureSmallItem listItem, int index)
    {
    }

    protected virtual void OnSelectItem(long instanceID, bool isSelect)
    {
    }

    public virtual void InitList()
    {
    }
}
