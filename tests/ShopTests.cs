/*
 * Drives the shop, cash-purchase, capsule, package, event-coin, event and attendance requests end
 * to end against the local server that GameWorld starts. Each fact builds its own GameWorld, so
 * the singletons, the saved files and the engine loop start over. A fact sets a canned JSON reply
 * per CMD, calls one NetworkManager send method (or taps a window), then runs frames with
 * RunUntilAnswered until the reply has been handled. The checks read the sent JSON back through
 * LastRequest and inspect the manager singletons, the open windows and the events that were
 * raised. Most facts end by requiring that no exception reached the engine loop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Shared;
using Xunit;

/// <summary>
/// The class has no shared test state. Every fact opens its GameWorld in a using block, so Dispose
/// stops the server, resets the engine loop and deletes that test's saved-file folder even when an
/// assertion throws.
/// </summary>
public class ShopTests
{
    /// <summary>A reply the server refuses with.</summary>
    static readonly string Refused = "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}";

    /// <summary>
    /// Inventory key under which the capsule from the purchase reply is counted. The reply sends
    /// item_code "250001", and the test expects the same digits read as hex, the same way shop code
    /// "360001" is checked as 0x360001.
    /// </summary>
    const int CapsuleKey = 0x250001;

    /// <summary>An event coin table with one coin event running, spent in the coin shop.</summary>
    const string CoinEventTable = "{\"ERROR\":0,\"event_coin_time_idx\":3,\"coin_event_list\":[{\"idx\":1,\"name\":\"Moon Festival\"," +
        "\"info\":{\"eventCode\":1,\"coinSpriteName\":\"coin_moon\",\"coocooSprite\":\"coocoo_moon\"},\"useTypes\":[0]," +
        "\"startTime\":\"2000-01-01 00:00:00\",\"endTime\":\"2099-01-01 00:00:00\",\"funcEndTime\":\"2099-01-01 00:00:00\"}]}";

    #region Shop list

    /// <summary>
    /// The list reply carries a newer shop_time_idx and two products. shopId 3276801 is 0x320001
    /// and 3276803 is 0x320003, the ids the assertions look up by hex.
    /// </summary>
    [Fact]
    public void TheShopListReplacesTheProductsAndOpensTheNormalShop()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // With the scene set to the lobby, the reply is expected to open the normal shop. The
            // login-time fact below leaves the scene as the GameWorld constructor left it and
            // expects no window.
            GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
            // The held table index, 3, must go out in the request. The reply's 4 must then replace
            // it.
            ShopManager.instance.shopOpenTimeIdx = 3;
            // Row count before the reply. The two products raise it by only one, so the test
            // expects one id to already be a row that is updated in place and the other to be
            // appended.
            int rows = ShopDataManager.instance.data.Length;
            world.server.SetReply("GET_SHOP_LIST", "{\"ERROR\":0,\"shop_time_idx\":4,\"shop_list\":[" +
                "{\"shopId\":3276801,\"tabId\":1410,\"name\":\"Hero Capsule+\",\"count\":1,\"cashPrice\":-1,\"gamecashPrice\":-1,\"itemPrice\":90,\"purchasecountperlimit\":-1}," +
                "{\"shopId\":3276803,\"tabId\":1410,\"name\":\"Ten Capsules\",\"count\":10,\"cashPrice\":-1,\"gamecashPrice\":-1,\"itemPrice\":900,\"purchasecountperlimit\":-1}]}");

            NetworkManager.instance.SendShopDataList();
            // RunUntilAnswered runs one frame and then waits up to 300 frames for
            // PacketLockManager to report all lobby information held. It then runs one more frame
            // so the handlers finish. A reply that never clears the wait throws TimeoutException.
            world.RunUntilAnswered();

            // The request must carry the index held before the send (3), not the one in the reply.
            Assert.Contains("\"shop_time_idx\":3", world.LastRequest("GET_SHOP_LIST"));
            Assert.Equal(4, ShopManager.instance.shopOpenTimeIdx);
            Assert.Equal(rows + 1, ShopDataManager.instance.data.Length);
            Assert.Equal(90, ShopDataManager.GetData(0x320001).itemPrice);
            Assert.Equal("Ten Capsules", ShopDataManager.GetData(0x320003).name);
            Assert.True(GUIManager.instance.IsOpen(WindowType.NormalShop));
            // EngineLoop.Exceptions is cleared at the end of the GameWorld constructor and must
            // still be empty here. Otherwise a handler that threw after setting the state checked
            // above would still pass.
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheShopListDuringTheLoginOpensNoShop()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // No SetGameSceneType call here, so the scene is whatever InitializeGame set. The
            // index 9 is still taken from the reply, but no shop window may open. An empty
            // shop_list is enough for this.
            world.server.SetReply("GET_SHOP_LIST", "{\"ERROR\":0,\"shop_time_idx\":9,\"shop_list\":[]}");

            NetworkManager.instance.SendShopDataList();
            world.RunUntilAnswered();

            Assert.Equal(9, ShopManager.instance.shopOpenTimeIdx);
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedShopListIsToldAndKeepsTheTable()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
            ShopManager.instance.shopOpenTimeIdx = 3;
            // Refused is {"ERROR":ERROR_RESERVE_ERROR}. For this nonzero code the facts expect an
            // alarm (AlarmManager.current set) and none of the reply applied.
            world.server.SetReply("GET_SHOP_LIST", Refused);

            NetworkManager.instance.SendShopDataList();
            world.RunUntilAnswered();

            Assert.NotNull(AlarmManager.instance.current);
            // The held index stays 3 because the refused reply carries none.
            Assert.Equal(3, ShopManager.instance.shopOpenTimeIdx);
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheEventBannerOpensTheEventCoinShopWithTheShopList()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
            // The coin event table is loaded first so that a coin event is running when the banner
            // is clicked. CoinEventTable holds one event with useTypes [0] running to 2099.
            world.server.SetReply("GET_EVENT_COIN_EVENT_TABLE", CoinEventTable);
            // A bare {"ERROR":0} shop list is enough. The checks concern which window opens, not
            // its products.
            world.server.SetReply("GET_SHOP_LIST", "{\"ERROR\":0}");
            NetworkManager.instance.SendGetEventCoinEvent();
            world.RunUntilAnswered();

            // Banner 4 is expected to route through the shop list to the event coin shop, and the
            // normal shop must stay closed.
            ShopSuggestionTableManager.instance.ClickShopSuggestionTable(4);
            world.RunUntilAnswered();

            Assert.True(GUIManager.instance.IsOpen(WindowType.EventCoinShop));
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ThePackageBannerOpensThePackageShopWithTheShopList()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
            world.server.SetReply("GET_SHOP_LIST", "{\"ERROR\":0}");

            // Banner 1 is expected to select package popup table 5001 before opening the package
            // shop after the same bare shop list.
            ShopSuggestionTableManager.instance.ClickShopSuggestionTable(1);
            world.RunUntilAnswered();

            Assert.Equal(5001, PackagePopUpTableManager.instance.PackagePopUpTableID);
            Assert.True(GUIManager.instance.IsOpen(WindowType.PackageShop));
            Assert.False(GUIManager.instance.IsOpen(WindowType.NormalShop));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Buy and sell

    [Fact]
    public void BuyingAProductAppliesTheReplyAndRaisesShopBuyComplete()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // UpdateServerData seeds jewelry 500. The later checks read jewelry back as
            // lordUser.cash: 500 before, and the reply's 200 after.
            LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 500 }, false);
            int boughtShopId = -1;
            // The handler goes on the EventGenerator that RenewSingletons created for this world,
            // so handlers added by earlier tests cannot fire here.
            EventGenerator.instance.OnShopBuyComplete += (shopId, result) => boughtShopId = shopId;
            // The success reply sets jewelry to 200 and adds one daily purchase-limit entry for
            // code "360001". It also adds one item stack: idx 77, code "250001", count 3.
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":200}," +
                "\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"360001\"}," +
                "\"items\":[{\"item_idx\":77,\"item_code\":\"250001\",\"item_count\":3}]}");

            // The third argument travels as event_no in the request, next to the shop code sent as
            // a string.
            NetworkManager.instance.SendShopBuy("360001", 1, 2);
            world.RunUntilAnswered();

            string request = world.LastRequest("SHOP_BUY");
            Assert.Contains("\"shop_code\":\"360001\"", request);
            Assert.Contains("\"event_no\":2", request);
            // The completion event gives the shop id as a number: string "360001" comes back as
            // 0x360001.
            Assert.Equal(0x360001, boughtShopId);
            Assert.Equal(200, LordUserManager.instance.lordUser.cash);
            Assert.Equal(3, InventoryItemManager.instance.GetItemCount(CapsuleKey));
            // A successful purchase sets the first-purchase mark for that shop id. The refused
            // case below expects it to stay unset.
            Assert.True(ShopManager.instance.IsHaveFirstPurchase(0x360001));
            Assert.NotNull(LimitCountManager.instance.GetLimitCountInfo(LimitCountType.ShopPurchaseCount, 0x360001));
            // The reply names no product, so the text of the done notice must come from the
            // client's own data for that shop id.
            Assert.Contains("Lord's Festival Outfit", MessageBoxManager.instance.current.messageText);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedPurchaseIsToldAndChangesNothing()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 500 }, false);
            bool completed = false;
            EventGenerator.instance.OnShopBuyComplete += (shopId, result) => completed = true;
            world.server.SetReply("SHOP_BUY", Refused);

            // The two-argument call, without an event number. Neither the event, the cash nor the
            // first-purchase mark may change.
            NetworkManager.instance.SendShopBuy("360001", 1);
            world.RunUntilAnswered();

            Assert.NotNull(AlarmManager.instance.current);
            Assert.False(completed);
            Assert.Equal(500, LordUserManager.instance.lordUser.cash);
            Assert.False(ShopManager.instance.IsHaveFirstPurchase(0x360001));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void SellingRunesTakesThemOutForTheGold()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.UpdateServerData(new LordInfo { gold = 100 }, false);
            // Two runes with the same code but different idx. This lets the test show that only
            // the listed one leaves the inventory.
            InventoryRuneManager.instance.UpdateItem(new RuneInfo { rune_idx = 11, rune_code = "810101" });
            InventoryRuneManager.instance.UpdateItem(new RuneInfo { rune_idx = 12, rune_code = "810101" });
            RuneInventoryEventType? raised = null;
            EventGenerator.instance.OnRuneInventory += (type, id, isSuccess, creatureId) => raised = type;
            bool sold = false;
            EventGenerator.instance.OnSellShopItem += () => sold = true;
            // The reply sets gold to 1600. With 100 held before, the check for 1600 (not 1700)
            // shows the value replaces the old one rather than adding to it.
            world.server.SetReply("SHOP_SELL", "{\"ERROR\":0,\"lord_info\":{\"gold\":1600}}");

            NetworkManager.instance.SendShopSell(SellItemType.rune, new List<long> { 11 });
            world.RunUntilAnswered();

            string request = world.LastRequest("SHOP_SELL");
            // The request keys are checked exactly as the request spells them. The id list is sent
            // as a JSON array of numbers.
            Assert.Contains("\"sell_sutff_type\":\"rune\"", request);
            Assert.Contains("\"stuff_array\":[11]", request);
            Assert.True(sold);
            // Selling raises both OnSellShopItem and OnRuneInventory with RuneSell. Rune 12 must
            // stay and rune 11 must be gone.
            Assert.Equal(RuneInventoryEventType.RuneSell, raised);
            Assert.Null(InventoryRuneManager.instance.GetItem(11L));
            Assert.NotNull(InventoryRuneManager.instance.GetItem(12L));
            Assert.Equal(1600, LordUserManager.instance.lordUser.gold);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void NothingToSellSendsNothing()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();

            // An empty id list, and then SellItemType.none with an id, must each send nothing.
            // RunUntilAnswered still returns because no request is outstanding.
            NetworkManager.instance.SendShopSell(SellItemType.rune, new List<long>());
            NetworkManager.instance.SendShopSell(SellItemType.none, new List<long> { 11 });
            world.RunUntilAnswered();

            Assert.Null(world.LastRequest("SHOP_SELL"));
        }
    }

    #endregion

    #region Cash purchases (the sign-in SDK's payment answers "not paid" unless a test says otherwise)

    [Fact]
    public void ACashOrderTheSdkChargedIsDeliveredOnce()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // answerPaid makes the SDK's payment report success for this test.
            TeldeviaSdk.answerPaid = true;
            int boughtShopId = -1;
            EventGenerator.instance.OnShopBuyComplete += (shopId, result) => boughtShopId = shopId;
            // The REQ_SHOP_INIT reply supplies order number O-1 and poid P-1. The order number
            // must reach the SDK's onPay call, and the poid the delivery request that follows.
            world.server.SetReply("REQ_SHOP_INIT", "{\"ERROR\":0,\"order_number\":\"O-1\",\"poid\":\"P-1\"}");
            // The delivery reply sets jewelry 0 and cash_jewelry 60. The check expects cash to
            // read 60 afterwards.
            world.server.SetReply("GET_BUY_CASH_AND_CN", "{\"ERROR\":0,\"shop_code\":\"310001\",\"lord_info\":{\"jewelry\":0,\"cash_jewelry\":60}}");

            // The send starts a chain: the init request, then the SDK payment, then
            // GET_BUY_CASH_AND_CN. The wait is on the delivered-codes list, the last step, for up
            // to 300 frames.
            NetworkManager.instance.SendShopEnableBuy("310001");
            Assert.True(EngineLoop.RunUntil(() => InAppPurchaseManager.instance.deliveredShopCodes.Count > 0, 300));

            // TeldeviaSdk.calls records each SDK call as a line. The onPay line must carry the
            // order number and the amount and product fields between bars as shown.
            Assert.Contains(TeldeviaSdk.calls, call => call.StartsWith("onPay ") && call.Contains("|O-1|600|") && call.Contains("|60 Jewels|"));
            Assert.Contains("\"poid\":\"P-1\"", world.LastRequest("GET_BUY_CASH_AND_CN"));
            // Exactly one entry, so the paid order is delivered once even though frames keep
            // running after delivery.
            Assert.Equal(new List<string> { "310001" }, InAppPurchaseManager.instance.deliveredShopCodes);
            Assert.Equal(60, LordUserManager.instance.lordUser.cash);
            Assert.Equal(0x310001, boughtShopId);
            // No all-packet lock may remain once the purchase chain ends.
            Assert.False(PacketLockManager.instance.isAllPacketLock);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ADeliveryTheServerCannotGiveYetIsAskedForAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            TeldeviaSdk.answerPaid = true;
            world.server.SetReply("REQ_SHOP_INIT", "{\"ERROR\":0,\"poid\":\"P-1\"}");
            // The first delivery request is refused. Unlike the refused shop requests above, this
            // must raise no alarm and deliver nothing.
            world.server.SetReply("GET_BUY_CASH_AND_CN", Refused);
            NetworkManager.instance.SendShopEnableBuy("310001");
            // Waits until the delivery request has actually been sent, so the RunUntilAnswered
            // that follows handles the refused reply and not an earlier step.
            Assert.True(EngineLoop.RunUntil(() => world.LastRequest("GET_BUY_CASH_AND_CN") != null, 300));
            world.RunUntilAnswered();
            Assert.Empty(InAppPurchaseManager.instance.deliveredShopCodes);
            Assert.Null(AlarmManager.instance.current);

            // Only the reply changes. With no further call from the test, the client must ask for
            // the delivery again within 300 frames and then deliver once.
            world.server.SetReply("GET_BUY_CASH_AND_CN", "{\"ERROR\":0,\"shop_code\":\"310001\"}");
            Assert.True(EngineLoop.RunUntil(() => InAppPurchaseManager.instance.deliveredShopCodes.Count > 0, 300));

            Assert.Equal(new List<string> { "310001" }, InAppPurchaseManager.instance.deliveredShopCodes);
            Assert.False(PacketLockManager.instance.isAllPacketLock);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AStoreReceiptAsksForTheProductOfItsOrder()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The held order number goes out as the string oid "1" in the receipt request.
            InAppPurchaseManager.instance.orderNumber = 1;
            world.server.SetReply("SHOP_BUY_CASH_AND_CN", "{\"ERROR\":0,\"poid\":\"P-9\"}");
            world.server.SetReply("GET_BUY_CASH_AND_CN", "{\"ERROR\":0,\"shop_code\":\"310001\"}");

            // default(SFWCountry) and the last three strings are passed through as given. The
            // receipt reply's poid P-9 must drive the delivery request that follows.
            NetworkManager.instance.SendShopCashBuy("310001", default(SFWCountry), "6", "CNY", "signed");
            world.RunUntilAnswered();

            Assert.Contains("\"oid\":\"1\"", world.LastRequest("SHOP_BUY_CASH_AND_CN"));
            Assert.Contains("\"poid\":\"P-9\"", world.LastRequest("GET_BUY_CASH_AND_CN"));
            Assert.Equal(new List<string> { "310001" }, InAppPurchaseManager.instance.deliveredShopCodes);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedReceiptIsSentAgainWhenThePlayerSaysSo()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("SHOP_BUY_CASH_AND_CN", Refused);
            NetworkManager.instance.SendShopCashBuy("310001", default(SFWCountry), "6", "CNY", "signed");
            world.RunUntilAnswered();
            // A refused receipt stops the chain before any delivery request is sent.
            Assert.Null(world.LastRequest("GET_BUY_CASH_AND_CN"));

            // Confirm answers the alarm as the player would, which sends the receipt again. The
            // reply is still Refused, so the count of receipt requests reaches exactly two.
            AlarmManager.instance.Confirm();
            world.RunUntilAnswered();

            Assert.Equal(2, world.server.Requests.Count(r => r.Contains("\"CMD\":\"SHOP_BUY_CASH_AND_CN\"")));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Capsules

    [Fact]
    public void BuyingACapsuleOfTheRainbowGradePlaysItsDirection()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 300 }, false);
            // Mileage held before the buy (20). The test expects it to move to preMileage, while
            // the reply's mileage 30 becomes current.
            MileageRewardManager.instance.currentMileage = 20;
            // The rank choice window is built directly on a new GameObject rather than opened
            // through GUIManager.
            GachaRankChoiseGUI choice = new GameObject("GachaRankChoise").AddComponent<GachaRankChoiseGUI>();
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"mileage\":30,\"lord_info\":{\"jewelry\":200}}");

            choice.Open();
            // The first rank button is expected to pick shop code 320002. Answer(OK) then confirms
            // the message box before the purchase request goes out.
            EngineLoop.Tap(choice.transform.Find("rankButtons[0]").gameObject);
            MessageBoxManager.instance.Answer(ResultType.OK);
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"320002\"", world.LastRequest("SHOP_BUY"));
            // After the reply, GachaManager holds the shop data and the buy result and is playing
            // the direction.
            Assert.True(GachaManager.instance.isPlaying);
            Assert.Equal(0x320002, GachaManager.instance.shopData.shopId);
            Assert.NotNull(GachaManager.instance.buyResult);
            Assert.Equal(200, LordUserManager.instance.lordUser.cash);
            Assert.Equal(20, MileageRewardManager.instance.preMileage);
            Assert.Equal(30, MileageRewardManager.instance.currentMileage);
            // The direction shows what was drawn: no done notice.
            Assert.Null(MessageBoxManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TakingAMileageRewardAppliesItAndTheMileageLeft()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Mileage before the reward (320). It must end up as preMileage, with the reply's 20
            // as the new current value.
            MileageRewardManager.instance.currentMileage = 320;
            bool mailMark = false;
            // The flag is set only when a MailNewRewardGet notice is shown. The reply's Equipment
            // reward is expected to raise it.
            EventGenerator.instance.OnUpdateMenuNotify += (type, isShow) => mailMark |= type == MenuNotifyType.MailNewRewardGet && isShow;
            world.server.SetReply("USE_ITEM_MILEAGE", "{\"ERROR\":0,\"mileage\":20,\"lord_info\":{\"gold\":700}," +
                "\"game_reward\":[{\"reward_type\":" + (int)ServerResourceType.Equipment + ",\"code\":\"510001\",\"count\":1}]}");

            // The reward index goes out as reward_code.
            NetworkManager.instance.SendGetMileageReward(2);
            world.RunUntilAnswered();

            Assert.Contains("\"reward_code\":2", world.LastRequest("USE_ITEM_MILEAGE"));
            Assert.Equal(320, MileageRewardManager.instance.preMileage);
            Assert.Equal(20, MileageRewardManager.instance.currentMileage);
            Assert.Equal(700, LordUserManager.instance.lordUser.gold);
            Assert.True(mailMark);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedMileageRewardKeepsTheMileage()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The same mileage as in the success case, which a refusal must leave at 320.
            MileageRewardManager.instance.currentMileage = 320;
            world.server.SetReply("USE_ITEM_MILEAGE", Refused);

            NetworkManager.instance.SendGetMileageReward(2);
            world.RunUntilAnswered();

            Assert.NotNull(AlarmManager.instance.current);
            Assert.Equal(320, MileageRewardManager.instance.currentMileage);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Packages

    [Fact]
    public void ThePackagePopupCountsOfTheLoginAreAtLeastTheServers()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // GetPopupShowDataWithReset returns the show records of popups 5001 and 5002. Both
            // counts are zeroed so that any change made by the login reply shows.
            PackageShopManager.PopupShowData monthly = PackageShopManager.instance.GetPopupShowDataWithReset(PackageEventControlManager.GetData(5001));
            PackageShopManager.PopupShowData pickUp = PackageShopManager.instance.GetPopupShowDataWithReset(PackageEventControlManager.GetData(5002));
            monthly.showCount = 0;
            pickUp.showCount = 0;
            // 5001 has been shown once, 5002 is expired, and 9999 has no
            // PackageEventControlManager row. The test expects that entry to be passed over
            // without an exception.
            world.server.SetReply("GET_MY_SHOP_POPUP_INFO", "{\"ERROR\":0,\"popup_list\":[{\"popup_code\":5001,\"show_count\":1}," +
                "{\"popup_code\":5002,\"show_count\":0,\"expired\":true},{\"popup_code\":9999,\"show_count\":3}]}");

            NetworkManager.instance.SendGetMyPackageShopPopupInfoWhenLogin();
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_MY_SHOP_POPUP_INFO"));
            // The local 0 and the server's 1 give 1, the larger count.
            Assert.Equal(1, monthly.showCount);
            // A popup the server ended pops up no more today.
            Assert.Equal(PackageEventControlManager.GetData(5002).popupCountPerDay, pickUp.showCount);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void APackagePopupShownIsToldToTheServerAndARefusalIsOnlyLogged()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("SET_MY_SHOP_POPUP_INFO", Refused);

            // Reports popup 5001 as shown. The request must say expired false.
            NetworkManager.instance.SendSetMyPackageShopPopupInfo(5001);
            world.RunUntilAnswered();

            string request = world.LastRequest("SET_MY_SHOP_POPUP_INFO");
            Assert.Contains("\"popup_code\":5001", request);
            Assert.Contains("\"expired\":false", request);
            // A refused report raises no alarm. The test only checks that nothing is shown and
            // nothing throws.
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Contents (event coin) shop

    [Fact]
    public void BuyingInTheContentsShopSpendsTheCoinsAndTellsTheCoinShop()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Event coin code 1 is seeded with 100. The reply sets code 1 to 90.
            LordUserManager.instance.lordUser.SetEventCoin(1, 100);
            int boughtShopId = -1;
            // The contents-shop event reports the shop id as a number, 0x3A0001 here.
            EventGenerator.instance.OnContentsShopEvent += (type, shopId, itemId) => boughtShopId = shopId;
            // One daily purchase-limit entry for "3A0001" must bring its limit count from nothing
            // to 1.
            world.server.SetReply("SHOP_BUY_CONTENTS", "{\"ERROR\":0,\"event_coins\":[{\"ecoin_code\":1,\"ecoin_count\":90}]," +
                "\"daily_limit_count\":{\"daily_type\":" + (int)LimitCountType.ShopPurchaseCount + ",\"daily_code\":\"3A0001\"}}");

            NetworkManager.instance.SendContentsShopBuy("3A0001", 1);
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"3A0001\"", world.LastRequest("SHOP_BUY_CONTENTS"));
            Assert.Equal(0x3A0001, boughtShopId);
            Assert.Equal(90, LordUserManager.instance.lordUser.eventCoin);
            Assert.Equal(1, LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, 0x3A0001));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void BuyingAllInTheCoinShopCountsEveryProduct()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.lordUser.SetEventCoin(1, 100);
            List<int> bought = null;
            EventGenerator.instance.OnContentsShopBuyAllEvent += (type, shopIds) => bought = shopIds;
            // The same daily type is used for both limit entries of the buy-all reply.
            int countType = (int)LimitCountType.ShopPurchaseCount;
            world.server.SetReply("SHOP_BUY_EVENT_ALL", "{\"ERROR\":0,\"event_coins\":[{\"ecoin_code\":1,\"ecoin_count\":30}]," +
                "\"daily_limit_counts\":[{\"daily_type\":" + countType + ",\"daily_code\":\"3A0001\"},{\"daily_type\":" + countType + ",\"daily_code\":\"3A0002\"}]}");

            // Codes and counts are paired by position into shop_list: "3A0001" with 2, "3A0002"
            // with 1.
            NetworkManager.instance.SendEventCoinShopBuyAll(new List<string> { "3A0001", "3A0002" }, new List<int> { 2, 1 });
            world.RunUntilAnswered();

            Assert.Contains("\"shop_list\":[{\"shop_code\":\"3A0001\",\"buy_count\":2},{\"shop_code\":\"3A0002\",\"buy_count\":1}]", world.LastRequest("SHOP_BUY_EVENT_ALL"));
            // The event lists the bought shop ids as numbers, in the order sent.
            Assert.Equal(new List<int> { 0x3A0001, 0x3A0002 }, bought);
            Assert.Equal(30, LordUserManager.instance.lordUser.eventCoin);
            Assert.True(ShopManager.instance.IsHaveFirstPurchase(0x3A0002));
            // Although 3A0001 was bought twice, the test expects a limit count of 1 for each code,
            // one per daily_limit_counts entry in the reply.
            Assert.Equal(1, LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, 0x3A0001));
            Assert.Equal(1, LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, 0x3A0002));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void CodesAndCountsThatDoNotPairAreNotSent()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();

            // Two codes but only one count. The lists do not pair, so no request may be sent.
            NetworkManager.instance.SendEventCoinShopBuyAll(new List<string> { "3A0001", "3A0002" }, new List<int> { 2 });
            world.RunUntilAnswered();

            Assert.Null(world.LastRequest("SHOP_BUY_EVENT_ALL"));
        }
    }

    [Fact]
    public void ARefusedCoinShopPurchaseIsToldAndKeepsTheCoins()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Coins seeded at 100. A refused purchase must leave them at 100 and raise no
            // contents-shop event.
            LordUserManager.instance.lordUser.SetEventCoin(1, 100);
            bool told = false;
            EventGenerator.instance.OnContentsShopEvent += (type, shopId, itemId) => told = true;
            world.server.SetReply("SHOP_BUY_CONTENTS", Refused);

            NetworkManager.instance.SendContentsShopBuy("3A0001", 1);
            world.RunUntilAnswered();

            Assert.NotNull(AlarmManager.instance.current);
            Assert.False(told);
            Assert.Equal(100, LordUserManager.instance.lordUser.eventCoin);
            Assert.False(ShopManager.instance.IsHaveFirstPurchase(0x3A0001));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Events: coins, shop sales, online time, bingo

    [Fact]
    public void TheEventCoinTableKeepsTheCoinEventsAndTellsTheWindows()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
            // The held table index 2 must go out in the request. The reply's 3 must replace it.
            EventManager.instance.eventCoinEventTableIdx = 2;
            LordFlag flags = LordFlag.Undefined;
            // Flags from every OnLordInfo call are ORed, so the EventCoin check passes whichever
            // call raised that flag.
            EventGenerator.instance.OnLordInfo += (flag, parameter) => flags |= flag;
            world.server.SetReply("GET_EVENT_COIN_EVENT_TABLE", CoinEventTable);

            NetworkManager.instance.SendGetEventCoinEvent();
            world.RunUntilAnswered();

            Assert.Contains("\"event_coin_time_idx\":2", world.LastRequest("GET_EVENT_COIN_EVENT_TABLE"));
            Assert.Equal(3, EventManager.instance.eventCoinEventTableIdx);
            // The event's useTypes [0] is expected to make the shop use of event coins valid.
            Assert.True(EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseShop));
            Assert.Equal("Moon Festival", EventManager.instance.coinEventName);
            Assert.Equal(LordFlag.EventCoin, flags & LordFlag.EventCoin);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheShopSaleEventsOfTheLoginNameTheSaleRunningNow()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The first sale ended in 2001 and the second runs until 2099. Both must be kept, with
            // only the second running now.
            world.server.SetReply("GET_MY_SHOP_EVENT_INFO", "{\"ERROR\":0,\"shop_event_list\":[" +
                "{\"shopId\":3801089,\"sellEventType\":0,\"startDate\":\"2001-01-01 00:00:00\",\"endDate\":\"2001-02-01 00:00:00\"}," +
                "{\"shopId\":3801090,\"sellEventType\":0,\"startDate\":\"2001-01-01 00:00:00\",\"endDate\":\"2099-01-01 00:00:00\"}]}");

            NetworkManager.instance.SendGetMyShopEventInfo();
            world.RunUntilAnswered();

            Assert.Equal(2, ShopManager.instance.eventInfoList.Count);
            // The test expects currentEventNumber to be 1 when only the second listed sale is
            // running.
            Assert.Equal(1, ShopManager.instance.currentEventNumber);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheOnlineEventDataLoadsTheSlotsAndStartsTheTimer()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The check date is in the past. Of the two reward slots, the first is already taken.
            world.server.SetReply("REQ_ONLINE_EVENT_DATA", "{\"ERROR\":0,\"check_date\":\"2001-01-01 00:00:00\",\"infos\":[{\"is_reward\":true},{\"is_reward\":false}]}");

            NetworkManager.instance.SendOnlineEventData();
            world.RunUntilAnswered();

            LordUser lord = LordUserManager.instance.lordUser;
            Assert.Equal(2, lord.onlineRewardInfos.Count);
            Assert.True(lord.onlineRewardInfos[0].is_reward);
            // Loading the data must start the online timer with some time left.
            Assert.True(lord.isWorkingOnlineTime);
            Assert.True(lord.remainOnlineTime > 0);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnOnlineRewardTakenMarksTheFirstSlotNotTaken()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("REQ_ONLINE_EVENT_DATA", "{\"ERROR\":0,\"check_date\":\"2001-01-01 00:00:00\",\"infos\":[{\"is_reward\":true},{\"is_reward\":false}]}");
            NetworkManager.instance.SendOnlineEventData();
            world.RunUntilAnswered();
            List<int> slots = new List<int>();
            EventGenerator.instance.OnOnlineRewardEvent += (type, slot) => slots.Add(slot);
            // The reward reply carries a single info that is not yet taken. Slot 0 is already
            // taken after the load above, so slot 1 is the first one still open.
            world.server.SetReply("REQ_ONLINE_EVENT_REWARD", "{\"ERROR\":0,\"infos\":[{\"is_reward\":false}]}");

            // The online-time condition goes out as req_condition.
            NetworkManager.instance.SendOnlineEventReward(30);
            world.RunUntilAnswered();

            Assert.Contains("\"req_condition\":30", world.LastRequest("REQ_ONLINE_EVENT_REWARD"));
            // The reward event must report slot 1, and that slot must then read as taken.
            Assert.Equal(new List<int> { 1 }, slots);
            Assert.True(LordUserManager.instance.lordUser.onlineRewardInfos[1].is_reward);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheBingoViewOpensTheBingoCard()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The view reply has bingo 2, three card cells, one reward and a special_print object.
            world.server.SetReply("GET_BINGO_VIEW", "{\"ERROR\":0,\"event_id\":7,\"bingo\":2,\"bingo_card\":[{},{},{}],\"bingo_reward\":[1],\"special_print\":{}}");

            NetworkManager.instance.SendAskGetBingoView(7);
            world.RunUntilAnswered();

            Assert.Contains("\"event_id\":7", world.LastRequest("GET_BINGO_VIEW"));
            BingoGUI bingo = GUIManager.instance.GetWindow<BingoGUI>(WindowType.BingoGUI);
            Assert.True(bingo.isOpened);
            Assert.Equal(7, bingo.eventId);
            // The count label must be the BingoCount text filled in with the reply's bingo value,
            // 2.
            Assert.Equal(string.Format(StringTableManager.GetString(UIText.BingoCount), 2), bingo.uiBingoCountLabel.text);
            Assert.True(bingo.uiSpecialPrintButton.isEnabled);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ABingoPrintIsPaidAndTheCardAskedForAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("GET_BINGO_VIEW", "{\"ERROR\":0,\"event_id\":7,\"bingo\":0,\"bingo_card\":[],\"special_print\":{}}");
            NetworkManager.instance.SendAskGetBingoView(7);
            world.RunUntilAnswered();
            BingoGUI bingo = GUIManager.instance.GetWindow<BingoGUI>(WindowType.BingoGUI);
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":40}}");

            // Tapping the special print button buys shop code 2010001. On success the card is
            // asked for again, giving two view requests in all, the first from the setup above.
            EngineLoop.Tap(bingo.uiSpecialPrintButton.gameObject);
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"2010001\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal(40, LordUserManager.instance.lordUser.cash);
            Assert.Equal(2, world.server.Requests.Count(r => r.Contains("\"CMD\":\"GET_BINGO_VIEW\"")));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedBingoPrintIsToldAndTheCardNotAskedAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("SHOP_BUY", Refused);

            // The normal print buys shop code 2000001. When refused, an alarm must show and no
            // view request may follow.
            NetworkManager.instance.SendAskNormalBingo(7);
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"2000001\"", world.LastRequest("SHOP_BUY"));
            Assert.NotNull(AlarmManager.instance.current);
            Assert.Null(world.LastRequest("GET_BINGO_VIEW"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Attendance

    [Fact]
    public void TheAttendanceListKeepsANewTableAndOpensTheAttendanceBook()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // is_update true with index 5. The two rows must replace the table and version 5 must
            // be saved.
            world.server.SetReply("GET_ATTENDANCE_LIST", "{\"ERROR\":0,\"is_update\":true,\"attendance_time_idx\":5,\"attendance_list\":[{},{}]}");

            // The held version, 4, goes out as attendance_time_idx.
            NetworkManager.instance.SendRequestAttendanceList(4);
            world.RunUntilAnswered();

            Assert.Contains("\"attendance_time_idx\":4", world.LastRequest("GET_ATTENDANCE_LIST"));
            Assert.Equal(2, AttendanceDataManager.instance.data.Count);
            // LoadVersion reads the version saved in this test's own saved-files folder.
            Assert.Equal(5, AttendanceDataManager.LoadVersion());
            Assert.True(GUIManager.instance.IsOpen(WindowType.AttendanceCheckPopupGUI));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnAttendanceListNotUpdatedKeepsTheTableHeld()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Seeds a one-row table saved as version 5. The reply below says not updated, so its
            // two rows and index 6 must be ignored, while the book still opens.
            AttendanceDataManager.instance.SetAttendanceData(new List<AttendanceInfo> { new AttendanceInfo() });
            AttendanceDataManager.SaveData(5);
            world.server.SetReply("GET_ATTENDANCE_LIST", "{\"ERROR\":0,\"is_update\":false,\"attendance_time_idx\":6,\"attendance_list\":[{},{}]}");

            NetworkManager.instance.SendRequestAttendanceList(5);
            world.RunUntilAnswered();

            Assert.Single(AttendanceDataManager.instance.data);
            Assert.Equal(5, AttendanceDataManager.LoadVersion());
            Assert.True(GUIManager.instance.IsOpen(WindowType.AttendanceCheckPopupGUI));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheAttendanceMissionsOfTheLoginAreKeptWithoutAMark()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            bool marked = false;
            // Any menu notice at all sets the flag. Loading the login lists must raise none.
            EventGenerator.instance.OnUpdateMenuNotify += (type, isShow) => marked = true;
            // The login reply brings two event missions, one process mission and a reward record
            // for event 1 with no choice (-1).
            world.server.SetReply("REQ_ACHIEVE_EVENT_LIST", "{\"ERROR\":0,\"activate_event_achieve\":[{},{}],\"activate_process_achieve\":[{}]," +
                "\"reward_infos\":[{\"event_id\":1,\"reward_choice\":-1}]}");

            NetworkManager.instance.SendGetAttendanceMissionList();
            world.RunUntilAnswered();

            Assert.Equal(2, AchievementEventManager.instance.eventAchievementList.Count);
            Assert.Single(AchievementEventManager.instance.processAchievementList);
            Assert.Equal(1, AchievementEventManager.instance.rewardInfoList[0].event_id);
            Assert.False(marked);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnAttendanceMissionRewardGoesToTheMailAndTheLastAwaitsTheFinalReward()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<MenuNotifyType> marks = new List<MenuNotifyType>();
            EventGenerator.instance.OnUpdateMenuNotify += (type, isShow) => marks.Add(type);
            // The reward reply leaves one event mission and no process missions, and says the
            // final reward is complete.
            world.server.SetReply("REQ_ACHIEVE_EVENT_REWARD", "{\"ERROR\":0,\"activate_event_achieve\":[{}],\"activate_process_achieve\":[]," +
                "\"reward_info\":[{\"event_id\":1,\"reward_choice\":-1}],\"is_complet_reward\":true}");

            // The mission code goes out as the string eacv_code "12", next to event_id 1.
            NetworkManager.instance.SendGetAttendanceMissionReward(1, 12);
            world.RunUntilAnswered();

            string request = world.LastRequest("REQ_ACHIEVE_EVENT_REWARD");
            Assert.Contains("\"event_id\":1", request);
            Assert.Contains("\"eacv_code\":\"12\"", request);
            Assert.Single(AchievementEventManager.instance.eventAchievementList);
            // Both the mail notice and the new-achievement notice must be raised.
            Assert.Contains(MenuNotifyType.MailNewRewardGet, marks);
            Assert.Contains(MenuNotifyType.ShowNewAchieve, marks);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedAttendanceMissionRewardKeepsTheMissions()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Seeds one mission so that a refusal can be seen to keep the list unchanged and raise
            // no menu notice.
            AchievementEventManager.instance.UpdateAchievementEventList(new List<AchievementEventInfo> { new AchievementEventInfo() }, true, false);
            bool marked = false;
            EventGenerator.instance.OnUpdateMenuNotify += (type, isShow) => marked = true;
            world.server.SetReply("REQ_ACHIEVE_EVENT_REWARD", Refused);

            NetworkManager.instance.SendGetAttendanceMissionReward(1, 12);
            world.RunUntilAnswered();

            Assert.NotNull(AlarmManager.instance.current);
            Assert.Single(AchievementEventManager.instance.eventAchievementList);
            Assert.False(marked);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheFinalAttendanceRewardGoesToTheMail()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            bool mailMark = false;
            EventGenerator.instance.OnUpdateMenuNotify += (type, isShow) => mailMark |= type == MenuNotifyType.MailNewRewardGet && isShow;
            // The final reward reply empties the mission list and records choice 3 for event 1.
            world.server.SetReply("REQ_ACHIEVE_EVENT_REWARD_FINAL", "{\"ERROR\":0,\"activate_event_achieve\":[],\"reward_infos\":[{\"event_id\":1,\"reward_choice\":3}]}");

            NetworkManager.instance.SendGetAttendanceMissionRewardFinal(1, 3);
            world.RunUntilAnswered();

            Assert.Contains("\"reward_choice\":3", world.LastRequest("REQ_ACHIEVE_EVENT_REWARD_FINAL"));
            Assert.Empty(AchievementEventManager.instance.eventAchievementList);
            Assert.Equal(3, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            Assert.True(mailMark);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheRewardChosenIsKeptAsTheServerHasIt()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The reply records choice 2 and one active mission. Both must be kept as sent.
            world.server.SetReply("REQ_ACHIEVE_EVENT_SET_CHOICE", "{\"ERROR\":0,\"activate_event_achieve\":[{}],\"reward_infos\":[{\"event_id\":1,\"reward_choice\":2}]}");

            NetworkManager.instance.SendAttendanceMissionSetChoice(1, 2);
            world.RunUntilAnswered();

            Assert.Contains("\"reward_choice\":2", world.LastRequest("REQ_ACHIEVE_EVENT_SET_CHOICE"));
            Assert.Equal(2, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            Assert.Single(AchievementEventManager.instance.eventAchievementList);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheRewardChoiceIsReadFromTheServer()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Only the reward record comes back. The client must take choice 4 from it.
            world.server.SetReply("REQ_ACHIEVE_EVENT_GET_CHOICE", "{\"ERROR\":0,\"reward_infos\":[{\"event_id\":1,\"reward_choice\":4}]}");

            NetworkManager.instance.SendAttendanceMissionGetChoice(1);
            world.RunUntilAnswered();

            Assert.Contains("\"event_id\":1", world.LastRequest("REQ_ACHIEVE_EVENT_GET_CHOICE"));
            Assert.Equal(4, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion
}
