// Stand-in for NGUI (not the real plug-in): TweenAlpha, tweens the alpha of the widget or panel on its GameObject.
using UnityEngine;

public class TweenAlpha : UITweener
{
    [Range(0f, 1f)] public float from = 1f;
    [Range(0f, 1f)] public float to = 1f;

    private UIWidget mWidget;
    private UIPanel mPanel;

    void Cache()
    {
        if (mWidget != null || mPanel != null)
            return;
        mWidget = GetComponent<UIWidget>();
        if (mWidget == null)
            mPanel = GetComponent<UIPanel>();
        if (mWidget == null && mPanel == null)
            mWidget = GetComponentInChildren<UIWidget>(true);
    }

    public float value
    {
        get
        {
            Cache();
            if (mWidget != null)
                return mWidget.alpha;
            return mPanel != null ? mPanel.alpha : 1f;
        }
        set
        {
            Cache();
            if (mWidget != null)
                mWidget.alpha = value;
            else if (mPanel != null)
                mPanel.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
