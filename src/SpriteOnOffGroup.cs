using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of On/Off marks of which one is On: the page marks under a banner list. SetGroup makes
/// one mark per page from the mark template (reusing the marks made before) and centres the row;
/// SetOn moves the On mark. The template itself stays hidden.
/// </summary>
public class SpriteOnOffGroup : MonoBehaviour
{
    [SerializeField] private SpriteOnOff uiMarkPrefab;

    /// <summary>
    /// Distance between the centres of two marks.
    /// </summary>
    public float markGap = 30f;

    private List<SpriteOnOff> marks = new List<SpriteOnOff>();
    private int markCount;
    private int _selectedIndex;

    public int selectedIndex
    {
        get { return _selectedIndex; }
    }

    private void Awake()
    {
        if (uiMarkPrefab != null)
            uiMarkPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows count marks with the one at selectIndex On.
    /// </summary>
    public void SetGroup(int count, int selectIndex)
    {
        markCount = Mathf.Max(0, count);

        while (marks.Count < markCount && uiMarkPrefab != null)
        {
            GameObject go = Object.Instantiate(uiMarkPrefab.gameObject, transform);
            go.name = "mark_" + marks.Count;
            marks.Add(go.GetComponent<SpriteOnOff>());
        }

        float left = -markGap * (markCount - 1) * 0.5f;
        for (int i = 0; i < marks.Count; i++)
        {
            if (marks[i] == null)
                continue;

            bool isUsed = i < markCount;
            marks[i].gameObject.SetActive(isUsed);
            if (isUsed)
                marks[i].transform.localPosition = new Vector3(left + markGap * i, 0f, 0f);
        }

        SetOn(selectIndex);
    }

    /// <summary>
    /// Turns the mark at index On and the others Off; an index past the marks is kept in range.
    /// </summary>
    public void SetOn(int index)
    {
        _selectedIndex = markCount > 0 ? Mathf.Clamp(index, 0, markCount - 1) : 0;

        for (int i = 0; i < markCount && i < marks.Count; i++)
        {
            if (marks[i] != null)
                marks[i].state = i == _selectedIndex ? ButtonState.On : ButtonState.Off;
        }
    }
}
