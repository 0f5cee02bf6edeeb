using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the names of the buffs and debuffs that take effect in battle, one at a time and in the
/// order they were added, each for showSeconds. Popups are shown only between StartGame and
/// EndGame, and not while hidden (the game window closed).
/// </summary>
public class EffectStringPopupManager : MonoBehaviour
{
    /// <summary>
    /// One effect to be shown: its text, whether it is a buff (else a debuff), its effect id and
    /// the character it took effect on.
    /// </summary>
    public class EffectStringPopup
    {
        public string effectString;
        public bool isBuff;
        public int effectID;
        public object castee;
    }

    /// <summary>
    /// How long each popup stays, in seconds of game time.
    /// </summary>
    public float showSeconds = 1.2f;

    /// <summary>
    /// Shows the current popup's text; active only while a popup is shown.
    /// </summary>
    [SerializeField]
    public UILabel uiEffectStringLabel;

    /// <summary>
    /// Popups added and not yet shown, oldest first.
    /// </summary>
    public List<EffectStringPopup> waitingPopups = new List<EffectStringPopup>();

    public EffectStringPopup currentPopup;

    /// <summary>
    /// True between StartGame and EndGame.
    /// </summary>
    public bool isStarted;

    /// <summary>
    /// True after HideEffectString until ForceNextEffectString.
    /// </summary>
    public bool isHidden;

    private float currentShownTime;

    /// <summary>
    /// True while a popup is shown.
    /// </summary>
    public bool isPlay
    {
        get { return currentPopup != null; }
    }

    void Awake()
    {
        ShowLabel(null);
    }

    void Update()
    {
        if (!isStarted || isHidden)
        {
            return;
        }

        if (currentPopup != null && Time.time - currentShownTime >= showSeconds)
        {
            CloseCurrentEffectPopup();
        }

        if (currentPopup == null)
        {
            ShowNext();
        }
    }

    public void StartGame()
    {
        isStarted = true;
        isHidden = false;
    }

    /// <summary>
    /// Ends the battle's popups: the one shown and all that wait are dropped.
    /// </summary>
    public void EndGame()
    {
        isStarted = false;
        isHidden = false;
        waitingPopups.Clear();
        CloseCurrentEffectPopup();
    }

    /// <summary>
    /// Queues an effect; the same effect on the same character already waiting is not queued
    /// twice.
    /// </summary>
    public void AddPopup(string effectString, bool isBuff, int effectID, object castee)
    {
        if (string.IsNullOrEmpty(effectString))
        {
            return;
        }

        if (waitingPopups.Exists(p => p.effectID == effectID && Equals(p.castee, castee)))
        {
            return;
        }

        EffectStringPopup popup = new EffectStringPopup();
        popup.effectString = effectString;
        popup.isBuff = isBuff;
        popup.effectID = effectID;
        popup.castee = castee;
        waitingPopups.Add(popup);
    }

    /// <summary>
    /// Closes the popup shown; the next waiting one follows on the next frame.
    /// </summary>
    public void CloseCurrentEffectPopup()
    {
        currentPopup = null;
        ShowLabel(null);
    }

    /// <summary>
    /// Hides the popups while the game window is closed: the one shown is dropped and the waiting
    /// ones are kept until ForceNextEffectString.
    /// </summary>
    public void HideEffectString()
    {
        isHidden = true;
        CloseCurrentEffectPopup();
    }

    /// <summary>
    /// Shows the next waiting popup at once, cutting short the one shown, and ends a hide.
    /// </summary>
    public void ForceNextEffectString()
    {
        isHidden = false;
        CloseCurrentEffectPopup();
        if (isStarted)
        {
            ShowNext();
        }
    }

    private void ShowNext()
    {
        if (waitingPopups.Count == 0)
        {
            return;
        }

        currentPopup = waitingPopups[0];
        waitingPopups.RemoveAt(0);
        currentShownTime = Time.time;
        ShowLabel(currentPopup.effectString);
    }

    private void ShowLabel(string text)
    {
        if (uiEffectStringLabel == null)
        {
            return;
        }

        uiEffectStringLabel.text = text;
        uiEffectStringLabel.gameObject.SetActive(text != null);
    }
}
