using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's back action: each window or popup that can be closed by "back" pushes its close
/// handler when it opens and removes it when it closes, so the handler on top belongs to the
/// window in front. OnBackKey runs that handler, as the phone's back key does; the handler closes
/// its window, which removes it again.
/// </summary>
public class InputController
{
    public static InputController instance = new InputController();

    private readonly List<UIEventListener.VoidDelegate> popupActions = new List<UIEventListener.VoidDelegate>();

    /// <summary>
    /// Puts a back action on top. With removeDuplicate (the default) an action that is there
    /// already moves to the top instead of being there twice; without it, each push is kept and
    /// each RemoveAtPopupAction takes one away.
    /// </summary>
    public void PushPopup(UIEventListener.VoidDelegate action, bool removeDuplicate = true)
    {
        if (action == null)
            return;

        if (removeDuplicate)
        {
            int index = popupActions.LastIndexOf(action);
            if (index >= 0)
                popupActions.RemoveAt(index);
        }
        popupActions.Add(action);
    }

    /// <summary>
    /// Takes a back action away (the topmost one equal to it), wherever it is in the stack.
    /// </summary>
    public void RemoveAtPopupAction(UIEventListener.VoidDelegate action)
    {
        if (action == null)
            return;

        int index = popupActions.LastIndexOf(action);
        if (index >= 0)
            popupActions.RemoveAt(index);
    }

    /// <summary>
    /// The back key: runs the action on top, if there is one, and says whether one ran. The
    /// action stays until its window removes it.
    /// </summary>
    public bool OnBackKey()
    {
        if (popupActions.Count == 0)
            return false;

        UIEventListener.VoidDelegate action = popupActions[popupActions.Count - 1];
        action(null);
        return true;
    }

    /// <summary>
    /// A battle starts (or resumes): the back actions of the windows left behind are dropped.
    /// </summary>
    public void InitInpuControllerBattle()
    {
        popupActions.Clear();
    }
}
