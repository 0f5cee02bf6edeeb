using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs made from data (BaseTabData, or names): one tab per entry, from the tab template,
/// side by side by their widths. One tab is On at a time: SetOn only moves the On look (the owners
/// call it from their own tab handlers), while a touch on a tab turns it On and tells the owner
/// through the delegate given to SetBaseTabs.
/// </summary>
public class BaseTabGroup : MonoBehaviour
{
    [SerializeField] private BaseTab uiTabPrefab;

    private readonly List<BaseTab> tabs = new List<BaseTab>();
    private BaseTabData[] tabDatas = new BaseTabData[0];
    private BaseTab.OnClickDelegate onSelectTab;
    private int selectedIndex = Global.INVALID_VALUE;

    private void Awake()
    {
        HideTemplate();
    }

    /// <summary>
    /// Makes the tabs of the data (reusing those made before), with the tab at selectIndex On.
    /// onClick is told the index of a touched tab.
    /// </summary>
    public void SetBaseTabs(BaseTabData[] datas, int selectIndex, BaseTab.OnClickDelegate onClick)
    {
        tabDatas = datas != null ? datas : new BaseTabData[0];
        onSelectTab = onClick;

        while (tabs.Count < tabDatas.Length && uiTabPrefab != null)
        {
            GameObject go = Object.Instantiate(uiTabPrefab.gameObject, transform);
            go.name = "tab_" + tabs.Count;
            tabs.Add(go.GetComponent<BaseTab>());
        }
        HideTemplate();

        float left = 0f;
        for (int i = 0; i < tabs.Count; i++)
        {
            BaseTab tab = tabs[i];
            if (tab == null)
                continue;

            bool isUsed = i < tabDatas.Length && tabDatas[i] != null;
            tab.gameObject.SetActive(isUsed);
            if (isUsed == false)
                continue;

            tabDatas[i].index = i;
            tab.SetData(i, tabDatas[i], OnClickTab);
            tab.transform.localPosition = new Vector3(left + tabDatas[i].width * 0.5f, 0f, 0f);
            left += tabDatas[i].width;
        }

        SetOn(selectIndex);
    }

    /// <summary>
    /// Tabs named by names, in that order.
    /// </summary>
    public void SetBaseTabs(string[] names, int selectIndex, BaseTab.OnClickDelegate onClick)
    {
        BaseTabData[] datas = new BaseTabData[names != null ? names.Length : 0];
        for (int i = 0; i < datas.Length; i++)
        {
            datas[i] = new BaseTabData();
            datas[i].index = i;
            datas[i].name = names[i];
        }
        SetBaseTabs(datas, selectIndex, onClick);
    }

    /// <summary>
    /// Turns the tab at index On and the others Off (the owner is not told).
    /// </summary>
    public void SetOn(int index)
    {
        selectedIndex = index;
        for (int i = 0; i < tabs.Count && i < tabDatas.Length; i++)
        {
            if (tabs[i] != null)
                tabs[i].state = i == index ? ButtonState.On : ButtonState.Off;
        }
    }

    /// <summary>
    /// The tab at index; null past the tabs.
    /// </summary>
    public BaseTab GetTabWithIndex(int index)
    {
        if (index < 0 || index >= tabs.Count || index >= tabDatas.Length)
            return null;
        return tabs[index];
    }

    /// <summary>
    /// Shows every tab's data again (the owner changed names or tags in it).
    /// </summary>
    public void UpdaetTab()
    {
        for (int i = 0; i < tabs.Count && i < tabDatas.Length; i++)
        {
            if (tabs[i] != null)
                tabs[i].UpdateTab();
        }
    }

    private void OnClickTab(int index)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SetOn(index);
        if (onSelectTab != null)
            onSelectTab(index);
    }

    private void HideTemplate()
    {
        if (uiTabPrefab != null && uiTabPrefab.gameObject.activeSelf)
            uiTabPrefab.gameObject.SetActive(false);
    }
}
