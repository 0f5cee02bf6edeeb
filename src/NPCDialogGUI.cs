using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC speaking to the player: the NPC's illustration and name, and the script one line (page)
/// at a time. A tap on the dialog shows the next line; after the last one (or the skip button, or
/// the back key) the window closes and OnScriptOver tells that the script is over. A window that
/// closes the dialog from outside ends it without that.
/// </summary>
public class NPCDialogGUI : WindowGUI
{
    public delegate void OnScriptOverHandler();
    public event OnScriptOverHandler OnScriptOver;

    public UISprite uiNPCIllust;
    public UILabel uiNPCNameLabel;
    public UILabel uiScriptLabel;
    /// <summary>
    /// Shows "n/total" while the script has more than one line.
    /// </summary>
    public UILabel uiPageLabel;
    /// <summary>
    /// The dialog box; a tap anywhere on it goes on.
    /// </summary>
    public GameObject uiTouchBox;
    public UIButton uiSkipButton;

    [System.NonSerialized]
    public List<string> script = new List<string>();

    /// <summary>
    /// The line shown, -1 before a script is set.
    /// </summary>
    [System.NonSerialized]
    public int pageIndex = -1;

    protected override void Awake()
    {
        UIEventListener.Get(uiTouchBox).onClick += OnTouchDialog;
        UIEventListener.Get(uiSkipButton.gameObject).onClick += OnSkipButtonPressed;
        uiSkipButton.titleText = StringTableManager.GetString(UIText.NPCDialogSkip);
    }

    protected override void OnDestroy()
    {
        if (uiTouchBox != null)
            UIEventListener.Get(uiTouchBox).onClick -= OnTouchDialog;
        if (uiSkipButton != null)
            UIEventListener.Get(uiSkipButton.gameObject).onClick -= OnSkipButtonPressed;
    }

    // The back key skips the rest of the script, as the skip button does.
    protected override void OnEnable()
    {
        if (InputController.instance != null)
            InputController.instance.PushPopup(OnSkipButtonPressed);
    }

    protected override void OnDisable()
    {
        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnSkipButtonPressed);
    }

    /// <summary>
    /// The lines to say, from the first; empty lines are left out.
    /// </summary>
    public void SetScript(List<string> lines)
    {
        script = new List<string>();
        if (lines != null)
        {
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line) == false)
                    script.Add(line);
            }
        }

        ShowPage(0);
    }

    public void SetNPCIllust(UIAtlas atlas, string spriteName)
    {
        uiNPCIllust.atlas = atlas;
        uiNPCIllust.spriteName = spriteName ?? string.Empty;
        uiNPCIllust.gameObject.SetActive(string.IsNullOrEmpty(spriteName) == false);
    }

    public void SetNPCName(string npcName)
    {
        uiNPCNameLabel.text = npcName ?? string.Empty;
    }

    /// <summary>
    /// The next line; past the last one the script is over.
    /// </summary>
    public void NextPage()
    {
        if (pageIndex + 1 < script.Count)
            ShowPage(pageIndex + 1);
        else
            EndScript();
    }

    /// <summary>
    /// The dialog closes and OnScriptOver is told.
    /// </summary>
    public void EndScript()
    {
        if (isOpened == false)
            return;

        pageIndex = -1;
        CloseWindow();

        if (OnScriptOver != null)
            OnScriptOver();
    }

    private void ShowPage(int index)
    {
        pageIndex = index;
        uiScriptLabel.text = index < script.Count ? script[index] : string.Empty;

        uiPageLabel.gameObject.SetActive(script.Count > 1);
        uiPageLabel.text = string.Format(StringTableManager.GetString(UIText.NPCDialogPage), index + 1, script.Count);
    }

    private void OnTouchDialog(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NextPage();
    }

    private void OnSkipButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        EndScript();
    }
}
