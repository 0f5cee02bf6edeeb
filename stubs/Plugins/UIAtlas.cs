// Stand-in for NGUI (not the real plug-in): UIAtlas, a sprite atlas; here only a named component.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
