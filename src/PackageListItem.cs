using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One package group of the package shop's list (a PackagePopUpTable): its title and colour, and
/// under it, for a group of several packages, a sub list with one button per package (the group's
/// products in display order). Tapping the row selects it and opens its sub list (tapping it again
/// opens or closes the sub list); the package chosen (the first one until a sub button is tapped)
/// is handed to subPackageClickDelegate for the shop to show and sell. subPackageOnOffDelegate
/// hears each time the sub list opens or closes, so the shop can lay its list out again.
/// </summary>
public class PackageListItem : MonoBehaviour
{
    public delegate void OnSubPackageClickHandler(List<PackageProductData> productDataList);
    public delegate void OnSubPackageOnOffHandler();

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UISprite bgSprite;

    [SerializeField]
    private GameObject selectedObject;

    [SerializeField]
    private GameObject newObject;

    [SerializeField]
    private UITable subListTable;

    [SerializeField]
    private SpriteOnOff subListItemTemplate;

    public OnSubPackageClickHandler subPackageClickDelegate;

    public OnSubPackageOnOffHandler subPackageOnOffDelegate;

    private PackagePopUpTable currentData;
    private List<PackageProductData> productDatas = new List<PackageProductData>();
    private readonly List<SpriteOnOff> subListItems = new List<SpriteOnOff>();
    private int selectedSubIndex;
    private bool isSelected;
    private bool isSubListOpen;

    private void Awake()
    {
        subListItemTemplate.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        UIEventListener.Get(gameObject).onClick += OnClickItem;
    }

    private void OnDisable()
    {
        UIEventListener.Get(gameObject).onClick -= OnClickItem;
    }

    /// <summary>
    /// Shows a package group, unselected and closed; isSelected selects it at once (its first
    /// package is handed on as a tap would).
    /// </summary>
    public void SetData(PackagePopUpTable packagePopUpTable, bool isSelected)
    {
        currentData = packagePopUpTable;
        titleLabel.text = packagePopUpTable.popupTite;
        bgSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(packagePopUpTable.packagegroupColor, string.Empty);
        bgSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(packagePopUpTable.packagegroupColor, string.Empty);

        productDatas = PackageShopManager.instance.GeneratePackageProductDatas(packagePopUpTable.packagegroupId);
        newObject.SetActive(productDatas.Count > 0 && (ShopIconTag)(byte)productDatas[0].packageShopData.iconTag == ShopIconTag.New);

        BuildSubListItems();
        selectedSubIndex = 0;
        isSubListOpen = false;
        subListTable.gameObject.SetActive(false);
        SetOffSelected();

        if (isSelected)
        {
            Select();
        }
    }

    public void SetOffSelected()
    {
        isSelected = false;
        selectedObject.SetActive(false);
    }

    /// <summary>
    /// Turns every package button off and closes the sub list.
    /// </summary>
    public void SetOffAllSubListItems()
    {
        for (int i = 0; i < subListItems.Count; i++)
        {
            subListItems[i].state = ButtonState.Off;
        }
        SetSubListOpen(false);
    }

    private void BuildSubListItems()
    {
        foreach (SpriteOnOff subListItem in subListItems)
        {
            if (subListItem != null)
            {
                subListItem.gameObject.SetActive(false);
                Object.Destroy(subListItem.gameObject);
            }
        }
        subListItems.Clear();

        // A single package needs no choice, so only groups of several get buttons.
        if (productDatas.Count < 2)
            return;

        for (int i = 0; i < productDatas.Count; i++)
        {
            GameObject child = NGUITools.AddChild(subListTable.gameObject, subListItemTemplate.gameObject);
            // Zero-padded so the table's name order is the display order.
            child.name = "sub " + i.ToString("D3");
            child.SetActive(true);

            SpriteOnOff subListItem = child.GetComponent<SpriteOnOff>();
            subListItem.SetLabel(productDatas[i].packageShopData.name);
            subListItem.state = ButtonState.Off;
            UIEventListener.Get(child).onClick += OnClickSubListItem;
            subListItems.Add(subListItem);
        }
        subListTable.sorting = UITable.Sorting.Alphabetic;
        subListTable.Reposition();
    }

    private void Select()
    {
        isSelected = true;
        selectedObject.SetActive(true);
        SetSubListOpen(true);
        ChooseSubPackage(selectedSubIndex);
    }

    private void SetSubListOpen(bool open)
    {
        // Only a group with package buttons opens.
        if (subListItems.Count == 0)
            open = false;
        if (isSubListOpen == open)
            return;

        isSubListOpen = open;
        subListTable.gameObject.SetActive(open);
        if (open)
            subListTable.Reposition();

        if (subPackageOnOffDelegate != null)
            subPackageOnOffDelegate();
    }

    private void ChooseSubPackage(int index)
    {
        selectedSubIndex = Mathf.Clamp(index, 0, Mathf.Max(0, productDatas.Count - 1));
        for (int i = 0; i < subListItems.Count; i++)
        {
            subListItems[i].state = (i == selectedSubIndex) ? ButtonState.On : ButtonState.Off;
        }

        List<PackageProductData> chosen = new List<PackageProductData>();
        if (selectedSubIndex < productDatas.Count)
            chosen.Add(productDatas[selectedSubIndex]);

        if (subPackageClickDelegate != null)
            subPackageClickDelegate(chosen);
    }

    private void OnClickItem(GameObject go)
    {
        if (go != gameObject || currentData == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (isSelected == false)
        {
            Select();
        }
        else
        {
            SetSubListOpen(!isSubListOpen);
        }
    }

    private void OnClickSubListItem(GameObject go)
    {
        int index = subListItems.FindIndex(subListItem => subListItem.gameObject == go);
        if (index < 0)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (isSelected == false)
        {
            isSelected = true;
            selectedObject.SetActive(true);
        }
        ChooseSubPackage(index);
    }
}
