using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Which packages are offered, and the package popups: a package is offered while its control row
/// (PackageEventControlManager) allows it, and some pop up by themselves when a screen opens, a
/// limited number of times a game day. How often each popped up is kept on the device (ES2), per
/// lord.
/// </summary>
public class PackageShopManager
{
    public static PackageShopManager instance = new PackageShopManager();

    /// <summary>
    /// Version of the saved popup file; a file of another version is dropped at login.
    /// </summary>
    public const int FileVersion = 1;

    private const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    private const string DayFormat = "yyyy-MM-dd";

    /// <summary>
    /// How often one package popup popped up by itself: showCount times on the game day showDay
    /// ("yyyy-MM-dd").
    /// </summary>
    public class PopupShowData
    {
        public int popupId;
        public string showDay = string.Empty;
        public int showCount;
    }

    /// <summary>
    /// The saved file: its version and every popup's show data.
    /// </summary>
    public class PopupShowFile
    {
        public int version;
        public List<PopupShowData> datas = new List<PopupShowData>();
    }

    /// <summary>
    /// What the package shop shows of the package being sold: its popup row, its show data, and
    /// when the offer ends (UTC; DateTime.MaxValue for an offer without an end).
    /// </summary>
    public class PackageSaleData
    {
        public PackagePopUpTable popupTable;
        public PopupShowData showData;
        public DateTime endTime = DateTime.MaxValue;
    }

    /// <summary>
    /// The show data of the popups, as loaded from the file; null until first needed.
    /// </summary>
    private List<PopupShowData> showDatas;

    /// <summary>
    /// Drops the saved popup file when it is not of the current version (or cannot be read), so
    /// that nothing reads an old format; called at login before any server data is applied.
    /// </summary>
    public static void EnsureNewFileFormat()
    {
        string path = GetSaveFilePath();
        instance.showDatas = null;
        if (ES2.Exists(path) == false)
        {
            return;
        }

        if (ReadFile(path) == null)
        {
            ES2.Delete(path);
        }
    }

    /// <summary>
    /// The show data of a package popup, started afresh when its day is over (or when the popup
    /// has none yet). Null for a null control.
    /// </summary>
    public PopupShowData GetPopupShowDataWithReset(PackageEventControl control)
    {
        if (control == null)
        {
            return null;
        }

        List<PopupShowData> datas = GetShowDatas();
        string today = GetGameDay();
        PopupShowData data = datas.Find(element => element.popupId == control.popupId);
        if (data == null)
        {
            data = new PopupShowData();
            data.popupId = control.popupId;
            data.showDay = today;
            datas.Add(data);
            Save();
        }
        else if (data.showDay != today)
        {
            data.showDay = today;
            data.showCount = 0;
            Save();
        }
        return data;
    }

    /// <summary>
    /// Whether the package is offered now: within its dates, to the lord's level, and not ended by
    /// the purchase of its end product. How often it popped up does not matter here.
    /// </summary>
    public bool IsPassedPackageShopCondition(PopupShowData showData, PackageEventControl control)
    {
        if (showData == null || control == null || showData.popupId != control.popupId)
        {
            return false;
        }

        DateTime now = UtilFunc.GetUtcNow();
        DateTime startDate;
        if (TryParseDate(control.startDate, out startDate) && now < startDate)
        {
            return false;
        }
        DateTime endDate;
        if (TryParseDate(control.endDate, out endDate) && now >= endDate)
        {
            return false;
        }

        int lordLevel = LordUserManager.instance.lordData.lordLevel;
        if (control.minLordLevel > 0 && lordLevel < control.minLordLevel)
        {
            return false;
        }
        if (control.maxLordLevel > 0 && lordLevel > control.maxLordLevel)
        {
            return false;
        }

        if (Global.IsValidValue(control.endShopId) && ShopManager.instance.IsHaveFirstPurchase(control.endShopId))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The products of a package group: the shop products whose list (tabId) is the group, in
    /// displayNum order.
    /// </summary>
    public List<PackageProductData> GeneratePackageProductDatas(int packagegroupId)
    {
        List<PackageProductData> datas = new List<PackageProductData>();
        if (Global.IsInvalidValue(packagegroupId))
        {
            return datas;
        }

        ShopData[] rows = ShopDataManager.instance.data;
        List<ShopData> products = new List<ShopData>(Array.FindAll(rows, row => row.tabId == packagegroupId));
        // List.Sort is not stable; the table index breaks ties.
        products.Sort((a, b) =>
        {
            int order = a.displayNum.CompareTo(b.displayNum);
            return order != 0 ? order : Array.IndexOf(rows, a).CompareTo(Array.IndexOf(rows, b));
        });

        foreach (ShopData product in products)
        {
            datas.Add(new PackageProductData(product));
        }
        return datas;
    }

    /// <summary>
    /// The sale data of a package shown in the package shop; null without a popup row.
    /// </summary>
    public PackageSaleData GeneratePackageSaleData(PopupShowData showData, PackagePopUpTable popupTable)
    {
        if (popupTable == null)
        {
            return null;
        }

        PackageSaleData saleData = new PackageSaleData();
        saleData.popupTable = popupTable;
        saleData.showData = showData;
        PackageEventControl control = PackageEventControlManager.GetData(popupTable.popupId);
        DateTime endTime;
        if (control != null && TryParseDate(control.endDate, out endTime))
        {
            saleData.endTime = endTime;
        }
        return saleData;
    }

    /// <summary>
    /// Called as a screen opens: the first package (in packageOrder) that pops up on this screen,
    /// is offered now and has not popped up its count today, pops up: the package shop is asked
    /// for at that package (the shop list reply opens it), the server is told the popup was shown,
    /// and onShopOpened runs once the shop has opened. Returns whether a package popped up.
    /// </summary>
    public bool CheckAndShowPopup(PackageShopPopupSceneType sceneType, Action onShopOpened)
    {
        PackagePopUpTable[] popups = PackagePopUpTableManager.instance.GetDatasInPackageShop();
        List<PackagePopUpTable> ordered = new List<PackagePopUpTable>(popups);
        ordered.Sort((a, b) =>
        {
            int order = a.packageOrder.CompareTo(b.packageOrder);
            return order != 0 ? order : Array.IndexOf(popups, a).CompareTo(Array.IndexOf(popups, b));
        });

        foreach (PackagePopUpTable popup in ordered)
        {
            PackageEventControl control = PackageEventControlManager.GetData(popup.popupId);
            if (control == null || control.popupScene != (int)sceneType)
            {
                continue;
            }

            PopupShowData showData = GetPopupShowDataWithReset(control);
            if (IsPassedPackageShopCondition(showData, control) == false || showData.showCount >= control.popupCountPerDay)
            {
                continue;
            }

            showData.showCount++;
            Save();

            ShopSuggestionTableManager.instance.ShopType = popup.popupType == (int)PackagePopupType.PackageShopNone ? ShopType.SpecialPackageShop : ShopType.PackageShop;
            PackagePopUpTableManager.instance.PackagePopUpTableID = popup.popupId;
            if (onShopOpened != null)
            {
                EventGenerator.DelegateShopOpenComplete handler = null;
                handler = delegate()
                {
                    EventGenerator.instance.OnShopOpenComplete -= handler;
                    onShopOpened();
                };
                EventGenerator.instance.OnShopOpenComplete += handler;
            }

            NetworkManager.instance.SendSetMyPackageShopPopupInfo(popup.popupId);
            NetworkManager.instance.SendShopDataList();
            return true;
        }
        return false;
    }

    #region File
    private List<PopupShowData> GetShowDatas()
    {
        if (showDatas == null)
        {
            PopupShowFile file = ReadFile(GetSaveFilePath());
            showDatas = file != null ? file.datas : new List<PopupShowData>();
        }
        return showDatas;
    }

    private void Save()
    {
        PopupShowFile file = new PopupShowFile();
        file.version = FileVersion;
        file.datas = GetShowDatas();
        ES2.Save(UtilFunc.JsonSerialize(file), GetSaveFilePath());
    }

    /// <summary>
    /// The saved file when it is there and of the current version; null otherwise.
    /// </summary>
    private static PopupShowFile ReadFile(string path)
    {
        if (ES2.Exists(path) == false)
        {
            return null;
        }

        try
        {
            PopupShowFile file = UtilFunc.JsonDeserialize<PopupShowFile>(ES2.Load<string>(path));
            if (file == null || file.version != FileVersion)
            {
                return null;
            }
            if (file.datas == null)
            {
                file.datas = new List<PopupShowData>();
            }
            return file;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static string GetSaveFilePath()
    {
        return UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "packageshoppopup_" + LordUserManager.instance.lordData.lordID);
    }
    #endregion

    /// <summary>
    /// Today in the game's time, as "yyyy-MM-dd".
    /// </summary>
    private static string GetGameDay()
    {
        DateTime gameNow = UtilFunc.GetUtcNow().AddMinutes(-UtilFunc.GetGameTimeZoneOffset());
        return gameNow.ToString(DayFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A control row's date (game time) as UTC; false for an empty or unreadable one (no bound).
    /// </summary>
    private static bool TryParseDate(string text, out DateTime utcDate)
    {
        utcDate = DateTime.MinValue;
        DateTime gameDate;
        if (string.IsNullOrEmpty(text)
            || DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out gameDate) == false)
        {
            return false;
        }

        utcDate = UtilFunc.ToUniversalTime(DateTime.SpecifyKind(gameDate, DateTimeKind.Unspecified));
        return true;
    }
}
