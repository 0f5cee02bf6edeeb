using UnityEngine;

/// <summary>
/// The overlay the tutorials (and the PvP start) draw over the screen: a full-screen fade sprite
/// and a darkened screen with a hole around the control to touch. Both are hidden until a tutorial
/// shows them. A component of the GUI root (GUIManager.tutorialGUIManager).
/// </summary>
public class TutorialGUIManager : MonoBehaviour
{
    public UISprite fadeScreenSprite;
    public GameObject fadeHoleDarkObj;

    private void Awake()
    {
        if (fadeScreenSprite != null)
            fadeScreenSprite.gameObject.SetActive(false);
        if (fadeHoleDarkObj != null)
            fadeHoleDarkObj.SetActive(false);
    }

    /// <summary>
    /// Takes a tutorial overlay off the screen; cover_screen is the fade screen, left opaque for
    /// its next use.
    /// </summary>
    public void RemoveGUIObject(TutorialGUIRes res)
    {
        switch (res)
        {
            case TutorialGUIRes.cover_screen:
                if (fadeScreenSprite != null)
                {
                    fadeScreenSprite.gameObject.SetActive(false);
                    fadeScreenSprite.alpha = 1f;
                }
                break;
        }
    }
}
