using UnityEngine;

/// <summary>
/// The tutorial's fade screen ("eyes closing and opening"): while its object is active, the
/// windows keep their own popups away.
/// </summary>
public class TutorialFadeView : MonoBehaviour
{
}
