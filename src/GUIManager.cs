using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the windows under the "GUI" root: each is created from its class the first time it is
/// asked for, in a GameObject named after that class, and kept for the next time.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    private static readonly Dictionary<WindowType, Type> windowClasses = new Dictionary<WindowType, Type>
    {
        { WindowType.Title, typeof(TitleGUI_CN) },
    };

    private readonly Dictionary<WindowType, WindowGUI> windows = new Dictionary<WindowType, WindowGUI>();

    private void Awake()
    {
        instance = this;
    }

    public WindowGUI GetWindow(WindowType windowType)
    {
        WindowGUI window;
        if (windows.TryGetValue(windowType, out window) && window != null)
        {
            return window;
        }

        Type windowClass;
        if (windowClasses.TryGetValue(windowType, out windowClass) == false)
        {
            Debug.LogError("GUIManager has no window for " + windowType);
            return null;
        }

        // The window is made as its prefab would be instantiated: awake, then hidden until opened.
        GameObject go = new GameObject(windowClass.Name);
        go.transform.SetParent(transform, false);
        window = (WindowGUI)go.AddComponent(windowClass);
        go.SetActive(false);
        windows[windowType] = window;
        return window;
    }

    public T GetWindow<T>(WindowType windowType) where T : WindowGUI
    {
        return GetWindow(windowType) as T;
    }

    public void OpenWindow(WindowType windowType)
    {
        OpenAndReturnWindow(windowType);
    }

    public WindowGUI OpenAndReturnWindow(WindowType windowType)
    {
        WindowGUI window = GetWindow(windowType);
        if (window != null)
        {
            window.OpenWindow();
        }
        return window;
    }

    public void CloseWindow(WindowType windowType)
    {
        WindowGUI window;
        if (windows.TryGetValue(windowType, out window) && window != null)
        {
            window.CloseWindow();
        }
    }

    public bool IsOpen(WindowType windowType)
    {
        WindowGUI window;
        return windows.TryGetValue(windowType, out window) && window != null && window.isOpened;
    }
}
