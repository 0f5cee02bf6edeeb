using UnityEngine;

/// <summary>
/// A drop-down: a title, a button showing the entry chosen, and a popup of up to
/// uiPopupButtons.Length entries (only the named ones show). A touch on the button opens or closes
/// the popup; a touch on an entry closes it, chooses the entry and raises OnSelectPopupButtonEvent
/// with its index. SetSelectIndex only shows an entry as chosen (nobody is told), so an owner may
/// call it from its own handler.
/// </summary>
public class ComboBox : MonoBehaviour
{
    public delegate void OnSelectPopupButtonHandler(int index);
    public event OnSelectPopupButtonHandler OnSelectPopupButtonEvent;

    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UIButton uiSelectButton;
    [SerializeField] private UILabel uiSelectLabel;
    [SerializeField] private GameObject uiPopupObject;
    [SerializeField] private UIButton[] uiPopupButtons;

    private string[] buttonNames = new string[0];
    private int selectIndex = Global.INVALID_VALUE;
    private bool isPopupOpened;
    private bool isListening;

    private void Awake()
    {
        Listen();
        ShowPopup(false);
    }

    private void Listen()
    {
        if (isListening)
            return;
        isListening = true;

        if (uiSelectButton != null)
            UIEventListener.Get(uiSelectButton.gameObject).onClick += OnSelectButtonPressed;

        if (uiPopupButtons == null)
            return;
        for (int i = 0; i < uiPopupButtons.Length; i++)
        {
            if (uiPopupButtons[i] != null)
                UIEventListener.Get(uiPopupButtons[i].gameObject).onClick += OnPopupButtonPressed;
        }
    }

    public void SetTitleLabel(string title)
    {
        if (uiTitleLabel != null)
            uiTitleLabel.text = title;
    }

    /// <summary>
    /// Names the entry at index (an entry shows in the popup once it has a name).
    /// </summary>
    public void SetPopupButtonName(int index, string name)
    {
        if (index < 0)
            return;

        if (index >= buttonNames.Length)
            System.Array.Resize(ref buttonNames, index + 1);
        buttonNames[index] = name;

        if (uiPopupButtons != null && index < uiPopupButtons.Length && uiPopupButtons[index] != null)
        {
            uiPopupButtons[index].titleText = name;
            uiPopupButtons[index].gameObject.SetActive(isPopupOpened);
        }

        if (index == selectIndex)
            ShowSelected();
    }

    /// <summary>
    /// Shows the entry at index as the one chosen.
    /// </summary>
    public void SetSelectIndex(int index)
    {
        selectIndex = index;
        ShowSelected();
    }

    private void ShowSelected()
    {
        if (uiSelectLabel == null)
            return;

        bool isNamed = selectIndex >= 0 && selectIndex < buttonNames.Length && buttonNames[selectIndex] != null;
        uiSelectLabel.text = isNamed ? buttonNames[selectIndex] : string.Empty;
    }

    private void ShowPopup(bool isShow)
    {
        isPopupOpened = isShow;
        if (uiPopupObject != null)
            uiPopupObject.SetActive(isShow);

        if (uiPopupButtons == null)
            return;
        for (int i = 0; i < uiPopupButtons.Length; i++)
        {
            if (uiPopupButtons[i] == null)
                continue;

            bool isNamed = i < buttonNames.Length && buttonNames[i] != null;
            uiPopupButtons[i].gameObject.SetActive(isShow && isNamed);
        }
    }

    private void OnSelectButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.Popup);
        ShowPopup(isPopupOpened == false);
    }

    private void OnPopupButtonPressed(GameObject go)
    {
        int index = Global.INVALID_VALUE;
        for (int i = 0; i < uiPopupButtons.Length; i++)
        {
            if (uiPopupButtons[i] != null && uiPopupButtons[i].gameObject == go)
            {
                index = i;
                break;
            }
        }
        if (Global.IsInvalidValue(index))
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShowPopup(false);
        SetSelectIndex(index);

        if (OnSelectPopupButtonEvent != null)
            OnSelectPopupButtonEvent(index);
    }
}
