// Stand-in for NGUI (not the real plug-in): UILabel, the text widget.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";

    /// <summary>Never null: setting null gives the empty string, as in NGUI.</summary>
    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
