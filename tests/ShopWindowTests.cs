using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop windows as the player reaches them (taps from the lobby, or the window GUIManager
/// makes), against the server stand-in's reply files.
/// </summary>
public class ShopWindowTests
{
    static void Tap(string path)
    {
        Assert.True(EngineLoop.Tap(GameObject.Find(path)), "nothing to tap at " + path);
        EngineLoop.RunFrame();
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>Whether the object at a path under the GUI root is on (found also when it is off).</summary>
    static bool Shown(string path)
    {
        Transform found = GUIManager.instance.transform.Find(path.Substring("GUI/".Length));
        return found != null && found.gameObject.activeSelf;
    }

    static GameWorld InLobby()
    {
        GameWorld world = new GameWorld(true);
        world.EnterLobby();
        return world;
    }

    static GameWorld InShop()
    {
        GameWorld world = InLobby();
        Tap("GUI/MainLobbyGUI/uiShopButton");
        return world;
    }

    #region Integrated shop

    [Fact]
    public void TheShopShowsItsListsAndANormalItemOpensItsShop()
    {
        using (GameWorld world = InShop())
        {
            Assert.True(GUIManager.instance.IsOpen(WindowType.IntegratedShop));
            Assert.False(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Equal("Jewels", Label("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0/uiOnLabel"));
            Assert.Equal("Monthly Package", Label("GUI/IntegratedShopGUI/integratedShopBannerList/wrapContent/element_  0/mainLabel"));
            Assert.Equal("Shop", Label("GUI/LordInfoGUI/uiMenuTitle"));

            Tap("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0");
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.Equal(1100, ShopManager.instance.ShopListTableID);
            Assert.Equal("Jewels", Label("GUI/NormalShopGUI/titleLabel"));
            Assert.Equal("300 Jewels", Label("GUI/NormalShopGUI/shopListGUI/scrollView/shopListItem_1/titleLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ABannerOpensThePackageShopAtItsPackage()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopBannerList/wrapContent/element_  0");
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
            Assert.Equal(5001, PackagePopUpTableManager.instance.PackagePopUpTableID);
            Assert.True(GUIManager.instance.IsOpen(WindowType.PackageShop));
            Assert.Equal("Until the end of the month", Label("GUI/NewPackageShopGUI/uiPackageTable/uiPackageTable/element 000/titleLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheEventButtonOpensTheCoinShopWithTheCoinEventsProducts()
    {
        using (GameWorld world = InShop())
        {
            Assert.Equal("120 pcs", Label("GUI/IntegratedShopGUI/integratedShopEventButton/eventCoinCountLabel"));

            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.EventCoinShop));
            Assert.Equal("Festival Potion Box", Label("GUI/EventCoinShopGUI/shopListGUI[0]/scrollView/normalShopListItem_0/titleLabel"));
            Assert.Equal("100", Label("GUI/EventCoinShopGUI/uiBuyAllCoinLabel/uiOnLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ThePackageButtonOpensThePackageShop()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopPackageButton");
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.PackageShop));
            Assert.Equal(-1, PackagePopUpTableManager.instance.PackagePopUpTableID);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void APackagesDetailShowsAndItIsBoughtForRubies()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopPackageButton");
            world.RunUntilAnswered();
            Assert.Equal("Special package", Label("GUI/NewPackageShopGUI/uiPackageTable/uiPackageTable/element 001/titleLabel"));
            Assert.Equal("200", Label("GUI/NewPackageShopGUI/packageShopBaseGUI/priceLabel"));

            Tap("GUI/NewPackageShopGUI/packageShopBaseGUI/productTable/product 000");
            Assert.Equal("Grade 1 Equipment Select", Label("GUI/MileageRewardDetailPopup/itemNameLabel"));
            Tap("GUI/MileageRewardDetailPopup/OkButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.MileageRewardDetailPopup));

            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":120},\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"3C0001\"}}");
            Tap("GUI/NewPackageShopGUI/packageShopBaseGUI/buyButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"3C0001\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal(180, LordUserManager.instance.lordUser.cash);
            Assert.True(Shown("GUI/NewPackageShopGUI/packageShopBaseGUI/soldOutObject"));
            Assert.False(Shown("GUI/NewPackageShopGUI/packageShopBaseGUI/buyButton"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheEventCoinShopBuysAllAfterItsCheck()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();
            world.server.SetReply("SHOP_BUY_EVENT_ALL", "{\"ERROR\":0,\"event_coins\":[{\"ecoin_code\":1,\"ecoin_count\":20}]}");

            Tap("GUI/EventCoinShopGUI/uiBuyAllBtn");
            Assert.Equal("100", Label("GUI/EventCoinShopBuyAllCheckPopup/totalCoinLabel"));
            Assert.Equal("Festival Potion Box x5", Label("GUI/EventCoinShopBuyAllCheckPopup/itemTable/item 000"));
            Tap("GUI/EventCoinShopBuyAllCheckPopup/okButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_list\":[{\"shop_code\":\"3A0001\",\"buy_count\":5},{\"shop_code\":\"3A0002\",\"buy_count\":1}]", world.LastRequest("SHOP_BUY_EVENT_ALL"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.EventCoinShopBuyAllCheckPopup));
            Assert.Equal(20, LordUserManager.instance.lordUser.eventCoin);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void WithTooFewCoinsBuyingAllIsRefusedAndAProductIsBoughtAlone()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();
            LordUserManager.instance.lordUser.SetEventCoin(1, 5);

            Tap("GUI/EventCoinShopGUI/uiBuyAllBtn");
            Assert.Equal("Not enough Winter Festival.", MessageBoxManager.instance.current.messageText);
            Assert.False(GUIManager.instance.IsOpen(WindowType.EventCoinShopBuyAllCheckPopup));
            MessageBoxManager.instance.Answer(ResultType.OK);

            LordUserManager.instance.lordUser.SetEventCoin(1, 120);
            Tap("GUI/EventCoinShopGUI/shopListGUI[0]/scrollView/normalShopListItem_0/buyButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            Assert.Contains("\"shop_code\":\"3A0001\"", world.LastRequest("SHOP_BUY_CONTENTS"));
            Assert.Null(world.LastRequest("SHOP_BUY_EVENT_ALL"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheMileageRewardDetailShowsATiersReward()
    {
        using (GameWorld world = InLobby())
        {
            MileageRewardDetailPopup popup = GUIManager.instance.OpenAndReturnWindow(WindowType.MileageRewardDetailPopup) as MileageRewardDetailPopup;

            popup.UpdateDisplay(2);
            Assert.Equal("Mileage Reward II", Label("GUI/MileageRewardDetailPopup/itemNameLabel"));
            Assert.Equal("Choose one piece of grade 2 set equipment.", Label("GUI/MileageRewardDetailPopup/descriptionLabel"));
            // An unknown grade keeps what was shown.
            popup.UpdateDisplay(9);
            Assert.Equal("Mileage Reward II", Label("GUI/MileageRewardDetailPopup/itemNameLabel"));

            Tap("GUI/MileageRewardDetailPopup/closeButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.MileageRewardDetailPopup));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Capsule shops

    [Fact]
    public void TheCapsuleShopShowsItsCapsulesAndAFreeDrawPlaysItsDirection()
    {
        using (GameWorld world = InLobby())
        {
            Tap("GUI/MainLobbyGUI/uiGachaShopButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.GachaShop));
            Assert.Equal("Hero Capsule", Label("GUI/GachaShopGUI/gachaShopButtonList[0]/titleLabel"));
            Assert.Equal("Rainbow Capsule", Label("GUI/GachaShopGUI/gachaShopButtonList[1]/titleLabel"));
            Assert.Equal("5000", Label("GUI/GachaShopGUI/gachaShopButtonList[2]/priceLabel"));
            Assert.True(Shown("GUI/GachaShopGUI/gachaShopButtonList[0]/freeButtonObject"));
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"mileage\":10}");

            Tap("GUI/GachaShopGUI/gachaShopButtonList[0]");
            Assert.Equal("Buy Free Ruby Capsule? Bought today: 0/1", Label("GUI/MessageBoxGUIIcon/uiMessageLabel"));
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320006\"", world.LastRequest("SHOP_BUY"));
            Assert.True(GachaManager.instance.isPlaying);
            Assert.Equal("Free Ruby Capsule", GachaManager.instance.shopData.name);
            Assert.Equal(10, MileageRewardManager.instance.currentMileage);
            Assert.False(Shown("GUI/GachaShopGUI"));
            GachaManager.instance.EndDirection();
            Assert.True(Shown("GUI/GachaShopGUI"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheGoldCapsuleIsAskedForAndTheRainbowOneOpensItsGrades()
    {
        using (GameWorld world = InLobby())
        {
            Tap("GUI/MainLobbyGUI/uiGachaShopButton");

            Tap("GUI/GachaShopGUI/gachaShopButtonList[1]");
            Assert.True(Shown("GUI/GachaShopGUI/gachaShopButtonList[1]/gachaRankChoiseGUI"));
            Tap("GUI/GachaShopGUI/gachaShopButtonList[2]");
            Assert.Equal("5000", Label("GUI/MessageBoxGUIIcon/uiPriceLabel"));
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320009\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("Gold Capsule", GachaManager.instance.shopData.name);
            Assert.Equal(WindowType.GachaShop, GachaManager.instance.returnWindowType);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheNewCapsuleShopGivesTheFreeCapsuleThenSellsOneForAKey()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.NewGachaShop);
            Assert.Equal("Meet new heroes!", Label("GUI/NewGachaShopGUI/npcLabel"));
            Assert.True(Shown("GUI/NewGachaShopGUI/freeCapsuleButton"));
            Assert.False(Shown("GUI/NewGachaShopGUI/oneCapsuleButton"));
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"320004\"}}");

            Tap("GUI/NewGachaShopGUI/freeCapsuleButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320004\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("Free Hero Capsule", GachaManager.instance.shopData.name);
            GachaManager.instance.EndDirection();
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.False(Shown("GUI/NewGachaShopGUI/freeCapsuleButton"));
            Assert.True(Shown("GUI/NewGachaShopGUI/oneCapsuleButton"));
            Assert.Equal("1", Label("GUI/NewGachaShopGUI/oneCapsulePriceLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TenCapsulesWithoutTheKeysAreRefusedAndTheOddsOpenAndClose()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.NewGachaShop);
            Assert.Equal("10", Label("GUI/NewGachaShopGUI/setSaleCapsulePriceLabel"));
            Assert.False(Shown("GUI/NewGachaShopGUI/setCapsulePriceLabel"));

            Tap("GUI/NewGachaShopGUI/setCapsuleButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            Assert.Null(world.LastRequest("SHOP_BUY"));
            Assert.NotNull(AlarmManager.instance.current);

            Tap("GUI/NewGachaShopGUI/probabilityInfoButton");
            Assert.True(Shown("GUI/NewGachaShopGUI/probabilityInfoPanel"));
            Assert.Equal("5-star 1%", Label("GUI/NewGachaShopGUI/probabilityLabs[0]"));
            Tap("GUI/NewGachaShopGUI/setProbabilityOkButton");
            Assert.False(Shown("GUI/NewGachaShopGUI/probabilityInfoPanel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion
}
