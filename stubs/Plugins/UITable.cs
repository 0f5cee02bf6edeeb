// Stand-in for NGUI (not the real plug-in): UITable, lays its active children out one under another.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    /// <summary>Stand-in's own: rows are this far apart (there are no widget bounds to measure).</summary>
    public float rowHeight = 100f;

    private bool mReposition;

    /// <summary>Set to lay the table out again on the next LateUpdate.</summary>
    public bool repositionNow
    {
        get { return mReposition; }
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (mReposition)
            Reposition();
    }

    /// <summary>Puts the children (active ones only, if hideInactive) in rows from y = 0 down,
    /// ordered by sorting (Alphabetic: by name; None and Custom: sibling order).</summary>
    public void Reposition()
    {
        mReposition = false;
        List<Transform> rows = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child != null && (!hideInactive || child.gameObject.activeSelf))
                rows.Add(child);
        }
        if (sorting == Sorting.Alphabetic)
            rows.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal)
            rows.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical)
            rows.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < rows.Count; i++)
        {
            Vector3 pos = rows[i].localPosition;
            rows[i].localPosition = new Vector3(0f, -i * rowHeight, pos.z);
        }
    }
}
