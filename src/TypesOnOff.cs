using UnityEngine;

/// <summary>
/// A set of looks of which one shows at a time (the backgrounds of the dungeon levels, the kinds
/// of dungeon list, …): child i is the look for type i, so the children follow the order of the
/// enum the owner indexes them by.
/// </summary>
public class TypesOnOff : MonoBehaviour
{
    [SerializeField] private GameObject[] uiTypes;

    /// <summary>
    /// Shows the look at index and hides all others; an index without a look hides them all.
    /// </summary>
    public void OnOnlyAtIndex(int index)
    {
        if (uiTypes == null)
            return;

        for (int i = 0; i < uiTypes.Length; i++)
        {
            if (uiTypes[i] != null)
                uiTypes[i].SetActive(i == index);
        }
    }
}
