using UnityEngine;

/// <summary>
/// Base of every window. GUIManager creates each window once; OpenWindow shows its GameObject and
/// CloseWindow hides it again and tells those who wait for the close. Both tell GUIManager, which
/// keeps the windows open in the order they were opened.
/// Every window has its NGUI panel (its depth orders the window's icons and popups).
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class WindowGUI : MonoBehaviour
{
    public delegate void OnCloseHandler();
    public event OnCloseHandler OnCloseEvent;

    /// <summary>
    /// True from OpenWindow to CloseWindow, also while the window is hidden for a while (by
    /// itself, or by GUIManager.SetActiveForDirect).
    /// </summary>
    [System.NonSerialized]
    public bool isOpened;

    /// <summary>
    /// True while PrepareWindow opens and closes the window once to build it ahead of time; the
    /// windows skip what only a real opening does (notices, tutorials, shop popups).
    /// </summary>
    [System.NonSerialized]
    public bool isPreparingWindow;

    /// <summary>
    /// The type GUIManager made this window for; None for a window made as part of another.
    /// </summary>
    [System.NonSerialized]
    internal WindowType registeredWindowType = WindowType.None;

    /// <summary>
    /// The type this window is opened as; windows that name theirs override it.
    /// </summary>
    protected virtual WindowType windowType
    {
        get { return registeredWindowType; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// A plain window is closed by the device's back key while it shows. Windows with a back
    /// action of their own (or none, as the input breaker) override this and OnDisable.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (InputController.instance != null)
            InputController.instance.PushPopup(OnBackKeyPressed);
    }

    protected virtual void OnDisable()
    {
        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnBackKeyPressed);
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual bool OpenWindow()
    {
        isOpened = true;
        gameObject.SetActive(true);

        if (GUIManager.instance != null)
            GUIManager.instance.OnOpenWindow(this);
        return true;
    }

    /// <summary>
    /// Hides the window. Only closing an open window counts: it returns true and raises
    /// OnCloseEvent; closing it again returns false.
    /// </summary>
    public virtual bool CloseWindow()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);

        if (isOpened == false)
        {
            return false;
        }

        isOpened = false;
        if (GUIManager.instance != null)
            GUIManager.instance.OnCloseWindow(this);

        if (OnCloseEvent != null)
        {
            OnCloseEvent();
        }
        return true;
    }

    /// <summary>
    /// Builds the window ahead of its first use: opens it and closes it at once, with
    /// isPreparingWindow set meanwhile.
    /// </summary>
    public virtual void PrepareWindow()
    {
        isPreparingWindow = true;
        try
        {
            OpenWindow();
        }
        finally
        {
            CloseWindow();
            isPreparingWindow = false;
        }
    }

    private void OnBackKeyPressed(GameObject go)
    {
        CloseWindow();
    }
}
