using UnityEngine;

/// <summary>
/// The tutorial's mark on the button it waits for: the windows tell it which of their objects the
/// current tutorial step points at (SetEventGameObject, from their OnRegisterEventButton), and it
/// places itself over that object. The step is done when the object is touched, directly or
/// through this mark (isSendClick passes a touch on the mark on to the object); OnEventClickEvent
/// then tells the tutorial, and with isHideAfterClick the mark goes away.
/// </summary>
public class TutorialEventButton : MonoBehaviour
{
    public delegate void OnEventClickHandler(GameObject eventGameObject);
    public event OnEventClickHandler OnEventClickEvent;

    [SerializeField] private UISprite uiHighlightSprite;

    /// <summary>
    /// The object the step waits for; null while no step waits.
    /// </summary>
    [System.NonSerialized]
    public GameObject eventGameObject;

    /// <summary>
    /// The parent the object belongs to in its window.
    /// </summary>
    [System.NonSerialized]
    public Transform eventParent;

    private bool isSendClick;
    private bool isHideAfterClick;

    /// <summary>
    /// Points the mark at target, an object under parent in its window: the mark takes the
    /// object's place on screen and shows. A depth of 0 or more draws the mark at that depth.
    /// </summary>
    public void SetEventGameObject(GameObject target, Transform parent, int depth = -1, bool isSendClick = false, bool isHideAfterClick = false)
    {
        ClearEventGameObject();
        if (target == null)
            return;

        eventGameObject = target;
        eventParent = parent;
        this.isSendClick = isSendClick;
        this.isHideAfterClick = isHideAfterClick;

        transform.position = target.transform.position;

        if (depth >= 0 && uiHighlightSprite != null)
            uiHighlightSprite.depth = depth;

        UIEventListener.Get(target).onClick += OnEventObjectClick;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Stops waiting for the object (the step ended or changed).
    /// </summary>
    public void ClearEventGameObject()
    {
        if (eventGameObject != null)
            UIEventListener.Get(eventGameObject).onClick -= OnEventObjectClick;
        eventGameObject = null;
        eventParent = null;
    }

    /// <summary>
    /// A touch on the mark itself: passed on to the object when the step asks for it (the
    /// object's own handlers run and the step is done), else ignored.
    /// </summary>
    private void OnClick()
    {
        if (eventGameObject == null || isSendClick == false)
            return;

        if (eventGameObject.activeInHierarchy)
            eventGameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    private void OnEventObjectClick(GameObject go)
    {
        GameObject target = eventGameObject;
        bool isHide = isHideAfterClick;
        ClearEventGameObject();

        if (OnEventClickEvent != null)
            OnEventClickEvent(target);

        if (isHide)
            gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ClearEventGameObject();
    }
}
