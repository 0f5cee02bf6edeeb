// Stand-in for NGUI (not the real plug-in): UIInput, a text field with change and submit callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange or onSubmit is running.</summary>
    public static UIInput current;

    /// <summary>Longest value kept; 0 for no limit.</summary>
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField] private string mValue = "";

    /// <summary>Never null; cut to characterLimit. A change shows in the UILabel beside the input
    /// and runs onChange.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string text = value ?? "";
            if (characterLimit > 0 && text.Length > characterLimit)
                text = text.Substring(0, characterLimit);
            if (text == mValue)
                return;
            mValue = text;
            // As NGUI's input shows its value in its label.
            UILabel label = GetComponent<UILabel>();
            if (label != null)
                label.text = text;
            Run(onChange);
        }
    }

    /// <summary>Same as value.</summary>
    public string text
    {
        get { return value; }
        set { this.value = value; }
    }

    /// <summary>As when the player presses return: runs onSubmit.</summary>
    public void Submit()
    {
        Run(onSubmit);
    }

    void Run(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = before;
        }
    }
}
