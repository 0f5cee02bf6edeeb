using UnityEngine;

/// <summary>
/// Base of every window. GUIManager creates each window once; OpenWindow shows its GameObject and
/// CloseWindow hides it again and tells those who wait for the close.
/// </summary>
public class WindowGUI : MonoBehaviour
{
    public delegate void OnCloseHandler();
    public event OnCloseHandler OnCloseEvent;

    public bool isOpened;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual bool OpenWindow()
    {
        gameObject.SetActive(true);
        isOpened = true;
        return true;
    }

    public virtual bool CloseWindow()
    {
        if (isOpened == false)
        {
            return false;
        }

        isOpened = false;
        gameObject.SetActive(false);

        if (OnCloseEvent != null)
        {
            OnCloseEvent();
        }
        return true;
    }
}
