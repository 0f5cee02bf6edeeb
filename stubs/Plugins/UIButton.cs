// Stand-in for NGUI (not the real plug-in): UIButton, with this game's titleText / ShowOnOffTitleText additions.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // NGUI's isEnabled switches the collider; this flag plays that part.
    [SerializeField] private bool mTakesInput = true;
    private UILabel titleLabel;

    /// <summary>False while the component is disabled or after isEnabled = false.</summary>
    public bool isEnabled
    {
        get { return enabled && mTakesInput; }
        set { mTakesInput = value; }
    }

    internal bool TakesInput
    {
        get { return mTakesInput; }
    }

    /// <summary>Text of the UILabel under the button; a "Label" child is made if there is none.</summary>
    public string titleText
    {
        get { return TitleLabel().text; }
        set { TitleLabel().text = value; }
    }

    /// <summary>Shows or hides the title label's GameObject.</summary>
    public void ShowOnOffTitleText(bool show)
    {
        TitleLabel().gameObject.SetActive(show);
    }

    UILabel TitleLabel()
    {
        if (titleLabel == null)
        {
            titleLabel = GetComponentInChildren<UILabel>(true);
            if (titleLabel == null)
            {
                GameObject go = new GameObject("Label");
                go.layer = gameObject.layer;
                go.transform.SetParent(transform, false);
                titleLabel = go.AddComponent<UILabel>();
            }
        }
        return titleLabel;
    }

    void OnClick()
    {
        if (current != null || !isEnabled)
            return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
