/*
 * Fills a row of slots from a list of book items and opens the info window for the touched one.
 * UpdateData copies the list and creates icons lazily, one per slot, reusing them on later calls.
 * Both the slot's click and the icon's own select event end in OnIconPressed; the icon is mapped
 * to its slot through its transform parent. The icons are destroyed together with the row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the equipment book (EquipmentDictionaryUI): three kinds of equipment, each with its
/// icon and name, marked when the book does not have it yet. Touching one shows what it is
/// (EquipmentInfoPopupGUI).
/// </summary>
public class EquipmentDictionaryElement : MonoBehaviour
{
    [SerializeField] private GameObject[] uiIconParents;
    [SerializeField] private UILabel[] uiNameLabels;
    [SerializeField] private GameObject[] uiNotOwnedMarks;

    private List<EquipmentDictionaryUI.DictionaryItem> items = new List<EquipmentDictionaryUI.DictionaryItem>();
    private PortraitIconAsEquip[] icons;

    private void Awake()
    {
        for (int i = 0; i < uiIconParents.Length; i++)
        {
            UIEventListener.Get(uiIconParents[i]).onClick += OnIconPressed;
        }
    }

    private void OnDestroy()
    {
        if (icons == null)
        {
            return;
        }
        for (int i = 0; i < icons.Length; i++)
        {
            if (icons[i] != null)
            {
                UtilFunc.Destroy(icons[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Shows the row's kinds of equipment; slots past them are hidden.
    /// </summary>
    public void UpdateData(List<EquipmentDictionaryUI.DictionaryItem> dictionaryItems)
    {
        // The list is copied, so later changes to the caller's list do not change what the slots
        // open.
        items = dictionaryItems != null ? new List<EquipmentDictionaryUI.DictionaryItem>(dictionaryItems) : new List<EquipmentDictionaryUI.DictionaryItem>();
        // The array is sized to the slot count; each entry stays null until its slot first shows
        // an item.
        if (icons == null || icons.Length != uiIconParents.Length)
        {
            icons = new PortraitIconAsEquip[uiIconParents.Length];
        }

        for (int i = 0; i < uiIconParents.Length; i++)
        {
            // A slot shows only when it has an item with a table row; for example, two items in
            // three slots hide slot 2 along with its name and mark.
            bool show = i < items.Count && items[i] != null && items[i].equipTable != null;
            uiIconParents[i].SetActive(show);
            uiNameLabels[i].gameObject.SetActive(show);
            uiNotOwnedMarks[i].SetActive(show && !items[i].owned);
            if (!show)
            {
                continue;
            }

            EquipTable equipTable = items[i].equipTable;
            uiNameLabels[i].text = EquipmentDisplayText.GetEquipmentName(equipTable);
            if (icons[i] == null)
            {
                icons[i] = EquipmentIconFactory.CreateEquipIcon(uiIconParents[i].transform);
                icons[i].OnSelectPortraitEvent += OnIconSelected;
            }
            EquipmentIconFactory.ShowEquipment(icons[i], equipTable, 0);
        }
    }

    private void OnIconSelected(PortraitIconBase portrait)
    {
        OnIconPressed(portrait.transform.parent != null ? portrait.transform.parent.gameObject : null);
    }

    private void OnIconPressed(GameObject go)
    {
        int index = System.Array.IndexOf(uiIconParents, go);
        // Hidden or empty slots, and objects that are not slots (index -1), open nothing.
        if (index < 0 || index >= items.Count || items[index] == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.Popup);
        EquipmentInfoPopupGUI window = GUIManager.instance.OpenAndReturnWindow(WindowType.EquipmenInfoPopup) as EquipmentInfoPopupGUI;
        window.UpdateDisplay(items[index].equipTable, true);
    }
}
