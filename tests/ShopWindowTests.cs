/*
 * Drives the shop windows through the taps a player makes, starting from a GameWorld already in
 * the lobby. After each step the tests check which windows are open, the label texts, the requests
 * sent and the state of the manager singletons. Each test builds its world in a using block so it
 * is disposed at the end. A test sets any custom reply with world.server.SetReply before the tap
 * that sends that request, then calls RunUntilAnswered so the reply is applied before its
 * assertions. LastRequest returns a request body by name, or null when none was sent, and
 * ClearRequests lets a later attempt be judged on its own. Every test ends by asserting that
 * EngineLoop recorded no exceptions.
 */
using System;
using UnityEngine;
using Xunit;
using static GameWorld;

/// <summary>
/// The shop windows as the player reaches them (taps from the lobby, or the window GUIManager
/// makes), against the server stand-in's reply files.
/// </summary>
public class ShopWindowTests
{
    /// <summary>Whether the object at a path under the GUI root is on (found also when it is off).</summary>
    static bool Shown(string path)
    {
        // Cuts off the first four characters, expected to be "GUI/", so "GUI/GachaShopGUI" becomes
        // "GachaShopGUI", looked up relative to the GUIManager object. Unity's Transform.Find also
        // reaches inactive children, unlike the GameObject.Find calls used elsewhere in these
        // tests, which find only active objects.
        Transform found = GUIManager.instance.transform.Find(path.Substring("GUI/".Length));
        // activeSelf is the object's own flag, so a child under a hidden parent still counts as
        // shown here. A path that matches nothing gives false instead of a null reference.
        return found != null && found.gameObject.activeSelf;
    }

    /// <summary>
    /// Every test starts from here, either directly or through InShop, so the lobby state is the
    /// common baseline the assertions measure against.
    /// </summary>
    static GameWorld InLobby()
    {
        // The caller owns the returned world and disposes it through its using block.
        GameWorld world = new GameWorld(true);
        world.EnterLobby();
        return world;
    }

    static GameWorld InShop()
    {
        GameWorld world = InLobby();
        // Opening the integrated shop this way runs the same tap handler a player triggers, not a
        // direct OpenWindow call.
        Tap("GUI/MainLobbyGUI/uiShopButton");
        return world;
    }

    #region Integrated shop

    /// <summary>
    /// Tapping the first normal list entry sends GET_SHOP_LIST and swaps the integrated shop for
    /// the normal shop, loaded with list table 1100.
    /// </summary>
    [Fact]
    public void TheShopShowsItsListsAndANormalItemOpensItsShop()
    {
        using (GameWorld world = InShop())
        {
            Assert.True(GUIManager.instance.IsOpen(WindowType.IntegratedShop));
            Assert.False(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Equal("Jewels", Label("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0/uiOnLabel"));
            // The path segment "element_  0" is used exactly as the banner list names its
            // elements.
            Assert.Equal("Monthly Package", Label("GUI/IntegratedShopGUI/integratedShopBannerList/wrapContent/element_  0/mainLabel"));
            Assert.Equal("Shop", Label("GUI/LordInfoGUI/uiMenuTitle"));

            Tap("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0");
            // Without this wait the shop-list reply would not yet be applied, and the NormalShop
            // window and table id below would not be set.
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.Equal(1100, ShopManager.instance.ShopListTableID);
            Assert.Equal("Jewels", Label("GUI/NormalShopGUI/titleLabel"));
            Assert.Equal("300 Jewels", Label("GUI/NormalShopGUI/shopListGUI/scrollView/shopListItem_1/titleLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A cash product goes through the platform payment call instead of a direct purchase, and
    /// nothing is credited until that payment reports back.
    /// </summary>
    [Fact]
    public void ACashProductIsOrderedAndAnUnpaidPaymentChangesNothing()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0");
            world.RunUntilAnswered();
            const string Row = "GUI/NormalShopGUI/shopListGUI/scrollView/shopListItem_1";
            // GameObject.Find returns only active objects, so this line also requires the row to
            // be active, and an inactive purchase-blocked label means the row can be bought.
            Assert.False(GameObject.Find(Row).GetComponent<ShopListItem>().disablePurchaseLabel.gameObject.activeInHierarchy);
            // The order number O-1 from this reply has to reach the payment call checked below,
            // which shows that the reply is read before payment starts.
            world.server.SetReply("REQ_SHOP_INIT", "{\"ERROR\":0,\"order_number\":\"O-1\",\"poid\":\"P-1\"}");
            // Stored so the test can show that starting a payment leaves cash unchanged.
            var cash = LordUserManager.instance.lordUser.cash;

            Tap(Row + "/selectButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            // The purchase check and the order init both carry the product's shop code, so both
            // requests were sent in that order before payment.
            Assert.Contains("\"shop_code\":\"310002\"", world.LastRequest("SHOP_ENABLE_BUY"));
            Assert.Contains("\"shop_code\":\"310002\"", world.LastRequest("REQ_SHOP_INIT"));
            // The recorded SDK call must include the reply's order number and the product name, so
            // the payment uses data from both the init reply and the list row.
            Assert.Contains(TeldeviaSdk.calls, call => call.StartsWith("onPay ") && call.Contains("|O-1|3000|") && call.Contains("|300 Jewels|"));
            // With no payment result arriving, neither the purchase nor the cash refresh request
            // is sent, no alarm shows and cash stays as stored.
            Assert.Null(world.LastRequest("SHOP_BUY"));
            Assert.Null(world.LastRequest("GET_BUY_CASH_AND_CN"));
            Assert.Null(AlarmManager.instance.current);
            Assert.Equal(cash, LordUserManager.instance.lordUser.cash);

            // An order the server refuses is told and goes no further.
            world.server.ClearRequests();
            // ERROR 1 on the purchase check must stop the flow, and the REQ_SHOP_INIT reply is
            // still set, so its absence shows the client never asked.
            world.server.SetReply("SHOP_ENABLE_BUY", "{\"ERROR\":1}");
            Tap(Row + "/selectButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            Assert.NotNull(AlarmManager.instance.current);
            Assert.Null(world.LastRequest("REQ_SHOP_INIT"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A banner opens the package shop already pointed at its package, table 5001, so the first
    /// table row is that banner's package.
    /// </summary>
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

    /// <summary>
    /// The coin count on the event button and in the header are both 120, so the shop shows the
    /// same stored coin balance in both places.
    /// </summary>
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
            Assert.False(Shown("GUI/EventCoinShopGUI/shopListGUI[0]/scrollView/normalShopListItem_0/soldOutObject"));
            // 100 is the cost of buying every remaining product on the first tab, which the
            // buy-all test below breaks down as 3A0001 five times and 3A0002 once.
            Assert.Equal("100", Label("GUI/EventCoinShopGUI/uiBuyAllCoinLabel/uiOnLabel"));
            // The tab buttons here are hidden; tabs are switched through baseTabGroup, as the next
            // test does.
            Assert.False(Shown("GUI/EventCoinShopGUI/tabButton[0]"));
            Assert.Equal("120", Label("GUI/LordInfoGUI/uiCostElements[0]/uiValue"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The third tab, index 2, holds the products without an event code, and selecting it hides
    /// list 0 and changes the character's script text.
    /// </summary>
    [Fact]
    public void TheCoinShopsSpecialTabListsTheProductsWithNoEventCode()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();
            // No request follows this tap, so the tab is filled from data already loaded when the
            // coin shop opened.
            Tap("GUI/EventCoinShopGUI/baseTabGroup/tab_2");

            Assert.Equal("Festival Rune Box", Label("GUI/EventCoinShopGUI/shopListGUI[2]/scrollView/normalShopListItem_0/titleLabel"));
            Assert.False(Shown("GUI/EventCoinShopGUI/shopListGUI[0]"));
            Assert.Equal("Special goods for Winter Festival, only during the event!", Label("GUI/EventCoinShopGUI/coocooScript"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Opened from the button instead of a banner, the package shop has table id -1, unlike the
    /// 5001 a banner sets, so no package is preselected.
    /// </summary>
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
            Assert.Equal("380", Label("GUI/LordInfoGUI/uiCostElements[1]/uiValue"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The package is bought with SHOP_BUY, and the daily limit entry in the reply marks it bought,
    /// which changes the package panel to sold out.
    /// </summary>
    [Fact]
    public void APackagesDetailShowsAndItIsBoughtForRubies()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopPackageButton");
            world.RunUntilAnswered();
            Assert.Equal("Special package", Label("GUI/NewPackageShopGUI/uiPackageTable/uiPackageTable/element 001/titleLabel"));
            Assert.Equal("200", Label("GUI/NewPackageShopGUI/packageShopBaseGUI/priceLabel"));

            // Tapping a product in the package opens the mileage reward detail popup for it, and
            // its OK button closes the popup without buying.
            Tap("GUI/NewPackageShopGUI/packageShopBaseGUI/productTable/product 000");
            Assert.Equal("Grade 1 Equipment Select", Label("GUI/MileageRewardDetailPopup/itemNameLabel"));
            Tap("GUI/MileageRewardDetailPopup/OkButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.MileageRewardDetailPopup));

            // The reply's daily_limit_count records one purchase of 3C0001, and that record is
            // what makes the package show as sold out after the buy.
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":120},\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"3C0001\"}}");
            Tap("GUI/NewPackageShopGUI/packageShopBaseGUI/buyButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"3C0001\"", world.LastRequest("SHOP_BUY"));
            // 180 is the 380 shown in the header in the package-button test less the 200 price
            // shown above, not the 120 jewelry value in the reply.
            Assert.Equal(180, LordUserManager.instance.lordUser.cash);
            Assert.Equal("Sold Out", Label("GUI/NewPackageShopGUI/packageShopBaseGUI/soldOutObject"));
            // Once sold out, the buy button and price are hidden as well as the sold-out label
            // being shown, so the package cannot be tapped again.
            Assert.False(Shown("GUI/NewPackageShopGUI/packageShopBaseGUI/buyButton"));
            Assert.False(Shown("GUI/NewPackageShopGUI/packageShopBaseGUI/priceLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Buy-all first shows a check popup listing each product with its count and the total, and
    /// only its OK sends SHOP_BUY_EVENT_ALL.
    /// </summary>
    [Fact]
    public void TheEventCoinShopBuysAllAfterItsCheck()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();
            // The reply sets the coin count to 20, which also equals 120 less the 100 total, so
            // the balance check below passes either way.
            world.server.SetReply("SHOP_BUY_EVENT_ALL", "{\"ERROR\":0,\"event_coins\":[{\"ecoin_code\":1,\"ecoin_count\":20}]}");

            Tap("GUI/EventCoinShopGUI/uiBuyAllBtn");
            Assert.Equal("100", Label("GUI/EventCoinShopBuyAllCheckPopup/totalCoinLabel"));
            Assert.Equal("Festival Potion Box x5", Label("GUI/EventCoinShopBuyAllCheckPopup/itemTable/item 000"));
            Tap("GUI/EventCoinShopBuyAllCheckPopup/okButton");
            world.RunUntilAnswered();

            // The request lists each product with its remaining count, five of 3A0001 and one of
            // 3A0002, matching the popup's "x5" row and the 100 total.
            Assert.Contains("\"shop_list\":[{\"shop_code\":\"3A0001\",\"buy_count\":5},{\"shop_code\":\"3A0002\",\"buy_count\":1}]", world.LastRequest("SHOP_BUY_EVENT_ALL"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.EventCoinShopBuyAllCheckPopup));
            Assert.Equal(20, LordUserManager.instance.lordUser.eventCoin);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// With 5 coins against a 100 total, buy-all is refused with a message box and no popup, while
    /// a single product can still be bought after coins are restored.
    /// </summary>
    [Fact]
    public void WithTooFewCoinsBuyingAllIsRefusedAndAProductIsBoughtAlone()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();
            // The first argument is the coin code, the same ecoin_code 1 the buy-all reply uses; 5
            // is below the 100 that buy-all needs.
            LordUserManager.instance.lordUser.SetEventCoin(1, 5);

            Tap("GUI/EventCoinShopGUI/uiBuyAllBtn");
            Assert.Equal("Not enough Winter Festival.", MessageBoxManager.instance.current.messageText);
            Assert.False(GUIManager.instance.IsOpen(WindowType.EventCoinShopBuyAllCheckPopup));
            // The refusal box has to be answered before the next tap, otherwise it would still be
            // open over the list.
            MessageBoxManager.instance.Answer(ResultType.OK);

            // 120 restores the balance the shop opened with, enough for a single product.
            LordUserManager.instance.lordUser.SetEventCoin(1, 120);
            Tap("GUI/EventCoinShopGUI/shopListGUI[0]/scrollView/normalShopListItem_0/buyButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            // A single event product is bought through SHOP_BUY_CONTENTS, and the buy-all request
            // is never sent.
            Assert.Contains("\"shop_code\":\"3A0001\"", world.LastRequest("SHOP_BUY_CONTENTS"));
            Assert.Null(world.LastRequest("SHOP_BUY_EVENT_ALL"));
            // The row's counter rises from 0 to 1 out of a limit of 5, and the header drops from
            // 120 to 110, so 10 coins were spent locally.
            Assert.Equal("Bought 1/5", Label("GUI/EventCoinShopGUI/shopListGUI[0]/scrollView/normalShopListItem_0/limitCountLabel"));
            Assert.Equal("110", Label("GUI/LordInfoGUI/uiCostElements[0]/uiValue"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// UpdateDisplay picks the reward text by tier number, so 2 shows tier II's name and
    /// description, while an unknown tier such as 9 leaves the labels unchanged.
    /// </summary>
    [Fact]
    public void TheMileageRewardDetailShowsATiersReward()
    {
        using (GameWorld world = InLobby())
        {
            // Opened directly through GUIManager, so the popup's text can be tested without a shop
            // behind it.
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

    /// <summary>
    /// The capsule shop's free capsule asks for confirmation with today's count, then buys, updates
    /// mileage from the reply and hides the shop while the draw direction plays.
    /// </summary>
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
            // The mileage value 10 in this reply is what MileageRewardManager should hold after
            // the buy.
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"mileage\":10}");

            Tap("GUI/GachaShopGUI/gachaShopButtonList[0]");
            // "0/1" means none of the one daily free draw has been used, so the free path is
            // offered.
            Assert.Equal("Buy Free Ruby Capsule? Bought today: 0/1", Label("GUI/MessageBoxGUIIcon/uiMessageLabel"));
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320006\"", world.LastRequest("SHOP_BUY"));
            Assert.True(GachaManager.instance.isPlaying);
            Assert.Equal("Free Ruby Capsule", GachaManager.instance.shopData.name);
            Assert.Equal(10, MileageRewardManager.instance.currentMileage);
            // The shop window stays hidden until EndDirection, which brings it back; a maintainer
            // changing the direction flow must keep that pairing.
            Assert.False(Shown("GUI/GachaShopGUI"));
            GachaManager.instance.EndDirection();
            Assert.True(Shown("GUI/GachaShopGUI"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A free capsule already used today must count down to the daily reset, shown as hours and
    /// minutes, even when the weekly reset is days away.
    /// </summary>
    [Fact]
    public void AUsedDailyFreeCapsuleCountsDownToTheNextDayNotToTheWeeklyReset()
    {
        using (GameWorld world = InLobby())
        {
            // The try/finally puts the static clock offset back even if an assertion fails, so
            // later tests do not see a shifted time.
            try
            {
                // On a Wednesday the weekly (Honor) reset is days away, the daily one within a day.
                DateTime now = UtilFunc.GetUtcNow();
                // Counts days forward from today to Wednesday, in seconds: on a Friday (5), (3 − 5
                // + 7) % 7 = 5, giving 5 × 86400 = 432000; on a Wednesday it gives 0.
                UtilFunc.serverTimeOffset = ((int)DayOfWeek.Wednesday - (int)now.DayOfWeek + 7) % 7 * 86400;
                // One recorded purchase of 320007 marks the daily free capsule as used today,
                // which is what makes a countdown appear.
                LimitCountManager.instance.AddLimitCount(new DailyCountInfo { daily_type = LimitCountType.ShopPurchaseCount, daily_code = "320007" });

                Tap("GUI/MainLobbyGUI/uiGachaShopButton");
                // The countdown text is filled in after the window opens, not at open, so the test
                // waits until the label is non-empty, with 60 as the wait limit.
                EngineLoop.RunUntil(() => Label("GUI/GachaShopGUI/gachaShopButtonList[1]/repurchaseLeftTimeLabel") != "", 60);

                Assert.True(Shown("GUI/GachaShopGUI/gachaShopButtonList[1]/leftFreeParentObject"));
                // Only an hours-and-minutes value passes, so a countdown that runs to a reset days
                // away would fail this pattern.
                Assert.Matches(@"^\d+h \d+m$", Label("GUI/GachaShopGUI/gachaShopButtonList[1]/repurchaseLeftTimeLabel"));
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                // serverTimeOffset is static and shared by every test, so it must always go back
                // to 0 here.
                UtilFunc.serverTimeOffset = 0;
            }
        }
    }

    /// <summary>
    /// The rainbow capsule opens its grade chooser instead of buying, while the gold capsule asks
    /// with its price and buys only on OK.
    /// </summary>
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
            // Cancelling must send nothing, which the null SHOP_BUY check confirms after waiting
            // for any request.
            Tap("GUI/MessageBoxGUIIcon/uiCancelButton");
            world.RunUntilAnswered();
            Assert.Null(world.LastRequest("SHOP_BUY"));
            Tap("GUI/GachaShopGUI/gachaShopButtonList[2]");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320009\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("Gold Capsule", GachaManager.instance.shopData.name);
            // The draw records the gacha shop as the window to return to once its direction ends.
            Assert.Equal(WindowType.GachaShop, GachaManager.instance.returnWindowType);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// After the free capsule is used, the new capsule shop swaps the free button for the
    /// one-capsule button priced at one key.
    /// </summary>
    [Fact]
    public void TheNewCapsuleShopGivesTheFreeCapsuleThenSellsOneForAKey()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.NewGachaShop);
            Assert.Equal("Meet new heroes!", Label("GUI/NewGachaShopGUI/npcLabel"));
            Assert.True(Shown("GUI/NewGachaShopGUI/freeCapsuleButton"));
            Assert.False(Shown("GUI/NewGachaShopGUI/oneCapsuleButton"));
            // The daily limit entry for 320004 in this reply marks the free capsule used; without
            // it the free button would stay.
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"320004\"}}");

            Tap("GUI/NewGachaShopGUI/freeCapsuleButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320004\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("Free Hero Capsule", GachaManager.instance.shopData.name);
            // The buttons are checked only after EndDirection, which is where the shop's buttons
            // are refreshed after a draw.
            GachaManager.instance.EndDirection();
            Assert.False(Shown("GUI/NewGachaShopGUI/freeCapsuleButton"));
            Assert.True(Shown("GUI/NewGachaShopGUI/oneCapsuleButton"));
            Assert.Equal("1", Label("GUI/NewGachaShopGUI/oneCapsulePriceLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// With no capsule keys, the ten-capsule buy is stopped on the client after confirmation with
    /// an alarm, and the odds panel opens and closes on its own buttons.
    /// </summary>
    [Fact]
    public void TenCapsulesWithoutTheKeysAreRefusedAndTheOddsOpenAndClose()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.NewGachaShop);
            Assert.Equal("10", Label("GUI/NewGachaShopGUI/setSaleCapsulePriceLabel"));
            // The sale price label is shown while the normal set price label is hidden, so only
            // one price is visible at a time.
            Assert.False(Shown("GUI/NewGachaShopGUI/setCapsulePriceLabel"));

            Tap("GUI/NewGachaShopGUI/setCapsuleButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            // The refusal happens before any request, since SHOP_BUY is never sent.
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

    #region Contents shops

    /// <summary>
    /// Switching the gold shop's tab also switches the header's menu type, and a bought item
    /// updates inventory from the reply's use_items and shows sold out from its daily limit entry.
    /// </summary>
    [Fact]
    public void TheGoldShopSwitchesTabsAndBuysAnItem()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.GoldShop);
            Assert.Equal("Gold Shop", Label("GUI/LordInfoGUI/uiMenuTitle"));
            Assert.Equal("Materials", Label("GUI/GoldShopGUI/tabButton[1]/uiOffLabel"));
            Assert.Equal("Gold Pouch", Label("GUI/GoldShopGUI/shopListGUI[0]/scrollView/shopListItem_0/titleLabel"));

            Tap("GUI/GoldShopGUI/tabButton[1]");
            Assert.False(Shown("GUI/GoldShopGUI/shopListGUI[0]"));
            // The LordInfo header tracks the current tab through currentMenuType, so a tab change
            // must update both windows.
            Assert.Equal(MenuType.GoldShopTab2, ((LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo)).currentMenuType);
            Assert.Equal("Gold Chest", Label("GUI/GoldShopGUI/shopListGUI[1]/scrollView/shopListItem_0/titleLabel"));
            Assert.Equal("5", Label("GUI/GoldShopGUI/shopListGUI[1]/scrollView/shopListItem_0/coinPriceParentGameObject"));
            Assert.False(GameObject.Find("GUI/GoldShopGUI/shopListGUI[1]/scrollView/shopListItem_0").GetComponent<ShopListItem>().disablePurchaseLabel.gameObject.activeInHierarchy);
            // use_items sets the stored count of item 200002 to 25 and the daily limit entry marks
            // 3A0007 bought, so both the count and the sold-out label below come from this reply.
            world.server.SetReply("SHOP_BUY_CONTENTS", "{\"ERROR\":0,\"use_items\":[{\"item_idx\":42,\"item_code\":\"200002\",\"item_count\":25}],\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"3A0007\"}}");

            Tap("GUI/GoldShopGUI/shopListGUI[1]/scrollView/shopListItem_0/selectButton");
            Assert.Equal("Buy Gold Chest?", Label("GUI/MessageBoxGUIIcon/uiMessageLabel"));
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"3A0007\"", world.LastRequest("SHOP_BUY_CONTENTS"));
            // The count is read by a numeric id instead of the reply's string code; the test
            // expects both to name the same item.
            Assert.Equal(25, InventoryItemManager.instance.GetItemCount(2097154));
            Assert.Equal("Sold Out", Label("GUI/GoldShopGUI/shopListGUI[1]/scrollView/shopListItem_0/disablePurchase"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The client checks the purchase limit and the currency before any request, and a failed
    /// SHOP_BUY_CONTENTS leaves the item count and the bought counter unchanged.
    /// </summary>
    [Fact]
    public void AGoldShopProductBoughtOutOrTooDearIsRefusedAndAnErrorChangesNothing()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.GoldShop);
            Tap("GUI/GoldShopGUI/tabButton[1]");
            // One recorded purchase of 3A0007 is enough to reach its limit, so selecting it gives
            // the limit alarm and no confirmation box.
            LimitCountManager.instance.AddLimitCount(new DailyCountInfo { daily_type = LimitCountType.ShopPurchaseCount, daily_code = "3A0007" });
            Tap("GUI/GoldShopGUI/shopListGUI[1]/scrollView/shopListItem_0/selectButton");
            Assert.Equal("You have reached today's purchase limit.", AlarmManager.instance.current.messageText);
            // Each alarm is confirmed before the next tap so the next check reads a new alarm.
            AlarmManager.instance.Confirm();

            Tap("GUI/GoldShopGUI/tabButton[0]");
            // With 19 of the coin item the purchase is refused and with 20 it goes through to the
            // server, so the test relies on the product costing 20.
            InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 41, item_code = "200001", item_count = 19 });
            Tap("GUI/GoldShopGUI/shopListGUI[0]/scrollView/shopListItem_0/selectButton");
            Assert.Equal("Not enough Honor Coins.", AlarmManager.instance.current.messageText);
            AlarmManager.instance.Confirm();

            InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 41, item_code = "200001", item_count = 20 });
            // ERROR 1 must show an alarm and leave the stored count at 20 and the counter at 0 of
            // 3, so nothing is deducted before the server agrees.
            world.server.SetReply("SHOP_BUY_CONTENTS", "{\"ERROR\":1}");
            Tap("GUI/GoldShopGUI/shopListGUI[0]/scrollView/shopListItem_0/selectButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            Assert.NotNull(AlarmManager.instance.current);
            Assert.Equal(20, InventoryItemManager.instance.GetItemCount(2097153));
            Assert.Equal("Bought 0/3", Label("GUI/GoldShopGUI/shopListGUI[0]/scrollView/shopListItem_0/limitCountLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Closing the LordInfo header of the honor shop closes both the shop and the header, leaving
    /// neither open.
    /// </summary>
    [Fact]
    public void TheHonorShopShowsItsTabAndItsLordInfoCloseClosesIt()
    {
        using (GameWorld world = InLobby())
        {
            GUIManager.instance.OpenWindow(WindowType.ContentsShop);
            Assert.Equal("Honor Shop", Label("GUI/LordInfoGUI/uiMenuTitle"));
            Assert.Equal("Honor Shop", Label("GUI/ContentsShopGUI/tabButton[0]/uiOnLabel"));
            Assert.Equal("Honor Refining Stone", Label("GUI/ContentsShopGUI/shopListGUI[0]/scrollView/shopListItem_0/titleLabel"));
            Assert.Equal("80", Label("GUI/ContentsShopGUI/shopListGUI[0]/scrollView/shopListItem_1/coinPriceParentGameObject"));

            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.ContentsShop));
            Assert.False(GUIManager.instance.IsOpen(WindowType.LordInfo));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The coin shop's second tab hides the buy-all group, and once every first-tab product reaches
    /// its limit the buy-all total drops to 0 and its button turns off.
    /// </summary>
    [Fact]
    public void TheCoinShopsOtherTabHasNoBuyAllAndBuyAllIsOffOnceAllIsBought()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopEventButton");
            world.RunUntilAnswered();
            Tap("GUI/EventCoinShopGUI/baseTabGroup/tab_1");
            Assert.Equal("Festival Hero", Label("GUI/EventCoinShopGUI/shopListGUI[1]/scrollView/normalShopListItem_0/titleLabel"));
            // Tab 1's products are priced in event coin, shown by this sprite name on the price
            // sprite.
            Assert.Equal("event_coin_01", GameObject.Find("GUI/EventCoinShopGUI/shopListGUI[1]/scrollView/normalShopListItem_0/priceSprite").GetComponent<UISprite>().spriteName);
            Assert.False(Shown("GUI/EventCoinShopGUI/uiBuyAllBtnGroup"));

            // Each AddLimitCount call records one purchase, so five for 3A0001 and one for 3A0002
            // match the quantities in the buy-all request, buying out the first tab.
            for (int i = 0; i < 5; i++)
                LimitCountManager.instance.AddLimitCount(new DailyCountInfo { daily_type = LimitCountType.ShopPurchaseCount, daily_code = "3A0001" });
            LimitCountManager.instance.AddLimitCount(new DailyCountInfo { daily_type = LimitCountType.ShopPurchaseCount, daily_code = "3A0002" });
            // Returning to tab 0 refreshes its list and buy-all state from the new limit counts.
            Tap("GUI/EventCoinShopGUI/baseTabGroup/tab_0");
            Assert.Equal("0", Label("GUI/EventCoinShopGUI/uiBuyAllCoinLabel/uiOffLabel"));
            Assert.Equal("Sold Out", Label("GUI/EventCoinShopGUI/shopListGUI[0]/scrollView/normalShopListItem_0/soldOutObject"));
            Assert.Equal(ButtonState.Off, GameObject.Find("GUI/EventCoinShopGUI/uiBuyAllBtn").GetComponent<SpriteOnOff>().state);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// SetOpenUITab asks for the guild shop to open on list 1; after opening, that list is shown,
    /// list 0 is hidden and startTabIndex reads 0.
    /// </summary>
    [Fact]
    public void TheGuildShopOpensAtItsStartTabAndSwitchesTabs()
    {
        using (GameWorld world = InLobby())
        {
            ContentsShopManager.instance.SetOpenUITab(ShopContentMenuType.None, 1);
            GUIManager.instance.OpenWindow(WindowType.GuildShop);
            Assert.Equal("Guild Shop", Label("GUI/LordInfoGUI/uiMenuTitle"));
            Assert.Equal(0, ContentsShopManager.instance.startTabIndex);
            Assert.Equal("Soul Gear Piece Box", Label("GUI/GuildShopGUI/shopListGUI[1]/scrollView/shopListItem_0/titleLabel"));
            // Each list's price sprite names its currency, so switching tabs also changes which
            // coin is shown.
            Assert.Equal("Icon_Money_SoulGearChangePiece", GameObject.Find("GUI/GuildShopGUI/shopListGUI[1]/scrollView/shopListItem_0/coinPriceParentGameObject").GetComponent<UISprite>().spriteName);
            Assert.False(Shown("GUI/GuildShopGUI/shopListGUI[0]"));

            Tap("GUI/GuildShopGUI/tabButton[0]");
            Assert.Equal("Guild Soul Stone Box", Label("GUI/GuildShopGUI/shopListGUI[0]/scrollView/shopListItem_0/titleLabel"));
            Assert.Equal("40", Label("GUI/GuildShopGUI/shopListGUI[0]/scrollView/shopListItem_0/coinPriceParentGameObject"));
            Assert.Equal("Icon_Money_SoulStone", GameObject.Find("GUI/GuildShopGUI/shopListGUI[0]/scrollView/shopListItem_0/coinPriceParentGameObject").GetComponent<UISprite>().spriteName);
            Assert.False(Shown("GUI/GuildShopGUI/shopListGUI[1]"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// With isNeedBackHeroDetail set, closing the guild shop's header reopens the hero info window
    /// and clears the flag so later closes behave normally.
    /// </summary>
    [Fact]
    public void TheGuildShopsCloseGoesBackToTheHeroOnceAskedTo()
    {
        using (GameWorld world = InLobby())
        {
            Tap("GUI/MainLobbyGUI/uiHeroButton");
            // Opening a hero from the inventory and then closing its info window leaves the state
            // the flag is meant to return to.
            Tap("GUI/InventoryCreatureGUI/_uiItemSlotParent/playerIconPrefab_0");
            GUIManager.instance.CloseWindow(WindowType.HeroInfo);
            GUIManager.instance.isNeedBackHeroDetail = true;
            GUIManager.instance.OpenWindow(WindowType.GuildShop);

            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfo));
            Assert.False(GUIManager.instance.isNeedBackHeroDetail);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Recommendations, promotion and the shop header

    /// <summary>
    /// The integrated shop fills its recommendation list up to three entries, hiding the rest, and
    /// a recommendation's select button shows a notice box titled with the product instead of
    /// buying it.
    /// </summary>
    [Fact]
    public void TheShopRecommendsProductsAndARecommendationShowsItsNotice()
    {
        using (GameWorld world = InShop())
        {
            Assert.Equal("60 Jewels", Label("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_0/titleLabel"));
            Assert.Equal("Hero Capsule", Label("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_1/titleLabel"));
            Assert.Equal("Coocoo Gift (30 days)", Label("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_2/titleLabel"));
            Assert.False(Shown("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_3"));
            Assert.Equal("Recommended", Label("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_0/uiRecommendButton/uiOnLabel"));

            Tap("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_1/selectButton");
            Assert.Equal("Hero Capsule", Label("GUI/MessageBoxGUIResultAlram/uiTitleLabel"));
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            // The notice box closes on OK with nothing bought, since no request is awaited.
            Assert.False(GUIManager.instance.IsOpen(WindowType.MessageBoxGUIResultAlram));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Setting maxFriendCount to 100 removes one recommendation: the list is one entry shorter and
    /// "Coocoo Gift (30 days)" moves from the third row to the second.
    /// </summary>
    [Fact]
    public void ARecommendationOfFriendSlotsIsNotShownAtTheFriendCap()
    {
        using (GameWorld world = InLobby())
        {
            // Set before the shop opens, because the recommendations are built when the shop
            // window opens.
            LordUserManager.instance.lordUser.maxFriendCount = 100;
            Tap("GUI/MainLobbyGUI/uiShopButton");

            Assert.Equal("Coocoo Gift (30 days)", Label("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_1/titleLabel"));
            Assert.False(Shown("GUI/IntegratedShopGUI/shopRecommendGUI/scrollView/shopListItem_2"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The promotion popup raises OnBuyItemEvent once per OK, only after its completed panel is
    /// shown and its buy panel hidden, and not at all once its event item is deleted.
    /// </summary>
    [Fact]
    public void ThePromotionPopupSwapsItsBuyPanelForTheCompletedOne()
    {
        using (GameWorld world = InLobby())
        {
            // WindowType.None with no parent builds the popup outside the normal window flow, and
            // RunFrame lets it finish setting itself up before its panels are read.
            ShopPromotionPopupGUI popup = GUIManager.instance.CreateGUI<ShopPromotionPopupGUI>(WindowType.None, null);
            EngineLoop.RunFrame();
            Assert.False(Shown("GUI/ShopPromotionPopupGUI/jewelBuyPopupGUI"));
            Assert.True(Shown("GUI/ShopPromotionPopupGUI/jewleCompletePopupGUI"));
            popup.EventCompletedBuy();

            int heard = 0;
            bool completedShownWhenHeard = false;
            // The handler records how many times it ran and whether the completed panel was
            // already visible when it ran, which checks the order of the two steps.
            popup.OnBuyItemEvent += () => { heard++; completedShownWhenHeard = Shown("GUI/ShopPromotionPopupGUI/jewleCompletePopupGUI"); };
            popup.SetGUIText(OpenMessageBoxType.NormalPopupGUI, "Buy 60 Jewels?");
            // Text set for the count popup type does not change the label, which still shows the
            // normal popup's text after TurnOnGUI.
            popup.SetGUIText(OpenMessageBoxType.CountPopupGUI, "ignored");
            popup.TurnOnGUI(OpenMessageBoxType.NormalPopupGUI);
            Assert.Equal("Buy 60 Jewels?", Label("GUI/ShopPromotionPopupGUI/purchasedLabel"));
            popup.EventBuySomeItemOK();
            Assert.Equal(1, heard);
            Assert.True(completedShownWhenHeard);
            Assert.False(Shown("GUI/ShopPromotionPopupGUI/jewelBuyPopupGUI"));

            // After DeletedEventItem, OK no longer raises the event, so heard stays at 1.
            popup.DeletedEventItem();
            popup.EventBuySomeItemOK();
            Assert.Equal(1, heard);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A shop opened from the integrated shop replaces it with the ShopTopMenu header; the header's
    /// close returns to the integrated shop while home goes straight to the lobby.
    /// </summary>
    [Fact]
    public void TheShopHeadersCloseGoesBackToTheShopAndHomeToTheLobby()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0");
            world.RunUntilAnswered();
            Assert.True(GUIManager.instance.IsOpen(WindowType.ShopTopMenu));
            Assert.False(GUIManager.instance.IsOpen(WindowType.IntegratedShop));

            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.False(GUIManager.instance.IsOpen(WindowType.ShopTopMenu));
            Assert.True(GUIManager.instance.IsOpen(WindowType.IntegratedShop));

            // The normal shop is opened a second time because the close above returned to the
            // integrated shop.
            Tap("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0");
            world.RunUntilAnswered();
            Tap("GUI/LordInfoGUI/uiHomeButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.True(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// With a saved list id, the header's close reopens that list in the normal shop instead of
    /// returning to the integrated shop, then resets the saved id to -1 so the next close goes back
    /// normally.
    /// </summary>
    [Fact]
    public void TheShopHeadersCloseReopensASavedShopListFirst()
    {
        using (GameWorld world = InShop())
        {
            Tap("GUI/IntegratedShopGUI/integratedShopNormalList/scrollView/integratedShopNormalItem_0");
            world.RunUntilAnswered();
            // 1400 is set by hand after the shop opens to stand for a list to return to; the close
            // below loads it, which the "Hero Capsule" title then shows.
            ShopManager.instance.preShopListTableID = 1400;

            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.Equal(-1, ShopManager.instance.preShopListTableID);
            Assert.Equal("Hero Capsule", Label("GUI/NormalShopGUI/titleLabel"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.ShopTopMenu));
            Assert.False(GUIManager.instance.IsOpen(WindowType.IntegratedShop));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Capsule set draw

    /// <summary>
    /// The ten-capsule draw spends keys from the reply's use_items, and Repurchase from the draw
    /// sends the same shop code again without going back through the shop.
    /// </summary>
    [Fact]
    public void TenCapsulesAreDrawnForTheirKeysAndDrawnAgainFromTheDirection()
    {
        using (GameWorld world = InLobby())
        {
            // 20 keys cover two ten-capsule draws; the reply then sets the count to 10, which
            // GetItemCount must report for CapsuleKeyItemId.
            InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 33, item_code = "250001", item_count = 20 });
            GUIManager.instance.OpenWindow(WindowType.NewGachaShop);
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"use_items\":[{\"item_idx\":33,\"item_code\":\"250001\",\"item_count\":10}]}");

            Tap("GUI/NewGachaShopGUI/setCapsuleButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            Assert.Contains("\"shop_code\":\"320005\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("Ten Hero Capsules", GachaManager.instance.shopData.name);
            Assert.Equal(10, InventoryItemManager.instance.GetItemCount(ShopManager.CapsuleKeyItemId));

            // Clearing the log makes the second SHOP_BUY check prove that Repurchase sent a new
            // request, not that the first one is still recorded.
            world.server.ClearRequests();
            // Repurchase returns true when it starts another draw; the request it sends is checked
            // after waiting for its answer.
            Assert.True(GachaManager.instance.Repurchase());
            world.RunUntilAnswered();
            Assert.Contains("\"shop_code\":\"320005\"", world.LastRequest("SHOP_BUY"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion
}
