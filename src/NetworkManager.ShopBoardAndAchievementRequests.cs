/*
 * Builds and sends client request packets for shop purchases and sales, the dungeon and hero
 * message boards, achievements, laboratory and gene actions, dimension-break and infinity-dungeon
 * battles, and assorted logging. Each Send method fills one packet object from its arguments and
 * from singleton managers, then passes it to _Send along with the shop or game server URL and the
 * response handler to run. Most methods return _Send's bool so callers know whether the request
 * went out. On a successful send, some methods also register the packet with AddPacketResend,
 * reset PacketLockManager's waitingServerTime to 0, or open the InputBreaker window. Battle
 * results are also serialized to local storage under Global.tagSave so the Fallback methods can
 * rebuild and resend them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public partial class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Buys buy_count of shop_code from the shop server. The request is registered with
    /// AddPacketResend under its CMD only when _Send accepts the packet, so a failed send leaves
    /// nothing queued for resend.
    /// </summary>
    public void SendShopBuyDungeonResurrectionWithCash(string shop_code, int buy_count)
    {
        Packet_SHOP_BUY request = new Packet_SHOP_BUY();

        request.shop_code = shop_code;
        request.buy_count = buy_count;

        if(_Send(NetworkDefine.urlShopServer, request, OnShopBuyDungeonResurrectionWithCash) == true)
        {
            AddPacketResend(request.CMD, request, OnShopBuyDungeonResurrectionWithCash);
        }
    }

    /// <summary>
    /// Buys one charge of a region clear count, with regionID sent as uppercase hex; for example,
    /// 4096 becomes "1000". Unlike the resurrection purchase, no resend entry is registered and the
    /// send result is discarded.
    /// </summary>
    public void SendShopBuyRechageRegionClearCount(string shop_code, int regionID)
    {
        Packet_SHOP_BUY request = new Packet_SHOP_BUY();

        request.shop_code = shop_code;
        request.buy_count = 1; 
        request.region_code = regionID.ToString("X");

        _Send(NetworkDefine.urlShopServer, request, OnShopBuyRechageRegionCount);
    }

    /// <summary>
    /// Works like the region recharge but fills dungeon_code instead, again as uppercase hex (255
    /// becomes "FF"), with buy_count fixed at 1.
    /// </summary>
    public void SendShopBuyRechageDungeonClearCount(string shop_code, int dungeonID)
    {
        Packet_SHOP_BUY request = new Packet_SHOP_BUY();

        request.shop_code = shop_code;
        request.buy_count = 1;
        request.dungeon_code = dungeonID.ToString("X");


        _Send(NetworkDefine.urlShopServer, request, OnShopBuyRechageDungeonCount);
    }

    /// <summary>
    /// Sells the listed items of one category in a single shop-server request.
    /// </summary>
    public void SendShopSell(SellItemType sellType, List<long> shop_codes)
    {
        // A null or empty list is logged as an error and nothing is sent.
        if (shop_codes == null || shop_codes.Count <= 0)
        {
            Debug.LogError(" No Shop Sell Item Code Data ");
            return;
        }
            

        Packet_SHOP_SELL request = new Packet_SHOP_SELL();

        // SellItemType.none returns without sending. mon and rune map to their own strings, and
        // every other value falls through to "equip".
        if (sellType == SellItemType.none)
            return;

        else if (sellType == SellItemType.mon)
            request.sell_sutff_type = "mon";
        else if (sellType == SellItemType.rune)
            request.sell_sutff_type = "rune";
        else
            request.sell_sutff_type = "equip";

        // The caller's list object itself is stored on the packet.
        request.stuff_array = shop_codes;

        _Send(NetworkDefine.urlShopServer, request, OnShopSellItem);
    }

    /// <summary>
    /// Asks the shop server whether shopCode can be bought, and resets PacketLockManager's
    /// waitingServerTime to 0 when the send goes out.
    /// </summary>
    public void SendShopEnableBuy(string shopCode)
    {
        Packet_SHOP_ENABLE_BUY request = new Packet_SHOP_ENABLE_BUY();

        request.shop_code = shopCode;

        if (_Send(NetworkDefine.urlShopServer, request, OnShopEnableBuy))
            PacketLockManager.instance.waitingServerTime = 0;
    }

    /// <summary>
    /// Requests shop initialization from the game server with store_id fixed at 1, the channel and
    /// app ids, and this manager's uid.
    /// </summary>
    public void SendShopInit(string shopCode)
    {
        Packet_REQ_SHOP_INIT request = new Packet_REQ_SHOP_INIT();

        request.store_id = 1;
        request.platform_id = TELDEVIA_CHANNEL_ID;
        request.appid = TELDEVIA_APPID;
        request.shop_code = shopCode;
        request.uid = instance.uid;
        
        _Send(NetworkDefine.urlGameServer, request, OnShopInit);
    }

    /// <summary>
    /// Reports a cash purchase to the shop server. It combines the caller's store data (price,
    /// currency code, signature and optional product id) with the order number from
    /// InAppPurchaseManager and the lord's nickname and level.
    /// </summary>
    public void SendShopCashBuy(string shopCode, SFWCountry countryCode, string price, string currencyCode, string signData, string productId = "")
    {
        Packet_SHOP_BUY_CASH_GOOGLE request = new Packet_SHOP_BUY_CASH_GOOGLE();

        // The SFWCountry value is sent as its underlying integer.
        request.country = (int)countryCode;
        request.shop_code = shopCode;
        request.code = currencyCode;
        request.price = price;
        request.sign_data = signData;
        request.product_id = productId;
        request.platform_id = TELDEVIA_CHANNEL_ID;
        request.appid = TELDEVIA_APPID;
        request.oid = InAppPurchaseManager.instance.orderNumber.ToString();
        request.rolename = LordUserManager.instance.lordUser.nickName;
        request.rolelevel = LordUserManager.instance.lordData.lordLevel.ToString();
        request.uid = instance.uid;

        // A successful send both queues the packet for resend under its CMD and resets
        // waitingServerTime; a failed send does neither.
        if (_Send(NetworkDefine.urlShopServer, request, OnShopBuyCash) == true)
        {
            AddPacketResend(request.CMD, request, OnShopBuyCash);
            PacketLockManager.instance.waitingServerTime = 0;
        }
    }

    /// <summary>
    /// Asks the game server for the result of the cash order identified by poid, using the same
    /// fixed store_id 1 and channel and app ids as SendShopInit.
    /// </summary>
    public void ShopGetBuyCash(string shopCode, string poid)
    {
        Packet_GET_BUY_CASH_AND_CN request = new Packet_GET_BUY_CASH_AND_CN();


        request.store_id = 1;
        request.platform_id = TELDEVIA_CHANNEL_ID;
        request.appid = TELDEVIA_APPID;
        request.shop_code = shopCode;
        request.poid = poid;

        _Send(NetworkDefine.urlGameServer, request, OnGetBuyCash);

        // OnChargeSuccess is called with poid whenever isInspectServer is false, whether or not
        // _Send succeeded.
        if(GameConfig.instance.isInspectServer == false)
        {
            TDGAVirtualCurrency.OnChargeSuccess(poid);
        }
    }

    /// <summary>
    /// Uses Unity's MonoBehaviour.Invoke to schedule the method named GetBuyCash on this component
    /// after lateTime seconds. Because the lookup is by name string, renaming that method is not
    /// caught at compile time.
    /// </summary>
    public void LateShopGetBuyCash(int lateTime)
    {
        Invoke("GetBuyCash", lateTime);
    }

    /// <summary>
    /// Uses one inventory item, identified by itemId, through the game server.
    /// </summary>
    public void SendUseInvenItem(string itemId)
    {
        Packet_USE_ITEM request = new Packet_USE_ITEM();

        request.item_code = itemId;

        _Send(NetworkDefine.urlGameServer, request, OnUseInvenItem);
    }

    public void SendChatting(string content)
    {
    }

    /// <summary>
    /// Sends a keep-alive LIVE packet only while isEnableLivePacket is true; otherwise it returns
    /// without sending.
    /// </summary>
    public void SendLive()
    {
        if (isEnableLivePacket == false)
            return;

        Packet_LIVE request = new Packet_LIVE();

        _Send(NetworkDefine.urlGameServer, request, OnLive);
    }

    /// <summary>
    /// Sends an empty TEST packet to the game server, with OnTest as the handler.
    /// </summary>
    public void SendTest()
    {
        Packet_TEST packet = new Packet_TEST();

        _Send(NetworkDefine.urlGameServer, packet, OnTest);
    }

    /// <summary>
    /// Buys several event-coin shop items in one shop-server request.
    /// </summary>
    public void SendEventCoinShopBuyAll(List<string> shop_code_list, List<int> buyCount_list)
    {
        // Lists of unequal length return without sending; otherwise both lists are handed to
        // SetShopBuyEventAllPacket to fill the packet.
        if (shop_code_list.Count != buyCount_list.Count)
            return;

        Packet_SHOP_BUY_EVENT_ALL request = new Packet_SHOP_BUY_EVENT_ALL();

        request.SetShopBuyEventAllPacket(shop_code_list, buyCount_list);

        _Send(NetworkDefine.urlShopServer, request, OnEventCoinShopBuyAll);
    }

    /// <summary>
    /// Reads dungeon board posts for boardCode starting from nextBoardContentId, tagged with the
    /// device language as the integer value of Application.systemLanguage. It returns true and
    /// resets waitingServerTime only when the send goes out.
    /// </summary>
    public bool SendReadDungeonBoardContents(string boardCode, long nextBoardContentId)
    {
        Packet_READ_DUNGEON_BOARD request = new Packet_READ_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = nextBoardContentId;

        if(_Send(NetworkDefine.urlGameServer, request, OnReadDungeonBoardContents) == true)
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Likes one dungeon board post. It shares Packet_LIKEIT_DUNGEON_BOARD with the report method,
    /// differing only in that like is fixed to BoardLike.Like and in the handler it uses.
    /// </summary>
    public bool SendLikeDungeonBoardContent(string boardCode, long boardContentId)
    {
        Packet_LIKEIT_DUNGEON_BOARD request = new Packet_LIKEIT_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = boardContentId;
        request.like = BoardLike.Like;

        return _Send(NetworkDefine.urlGameServer, request, OnLikeDungeonBoardContent);
    }

    /// <summary>
    /// Reports a dungeon board post by sending the caller's BoardLike value in the like field of
    /// the same packet used for likes.
    /// </summary>
    public bool SendReportDungeonBoardContent(string boardCode, long boardContentId, BoardLike reportType)
    {
        Packet_LIKEIT_DUNGEON_BOARD request = new Packet_LIKEIT_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = boardContentId;
        request.like = reportType;

        return _Send(NetworkDefine.urlGameServer, request, OnReportDungeonBoardContent);
    }

    /// <summary>
    /// Posts boardContent to the dungeon board boardCode; only the language, board code and text
    /// are filled.
    /// </summary>
    public bool SendRegisterDungeonBoardContent(string boardCode, string boardContent)
    {
        Packet_REGISTER_DUNGEON_BOARD request = new Packet_REGISTER_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;        
        request.content = boardContent;

        return _Send(NetworkDefine.urlGameServer, request, OnRegisterDungeonBoardContent);
    }

    /// <summary>
    /// Deletes post boardContentId from the dungeon board boardCode.
    /// </summary>
    public bool SendDeleteDungeonBoardContent(string boardCode, long boardContentId)
    {
        Packet_DEL_DUNGEON_BOARD request = new Packet_DEL_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = boardContentId;

        return _Send(NetworkDefine.urlGameServer, request, OnDeleteDungeonBoardContent);
    }

   

    /// <summary>
    /// Hero board requests reuse the dungeon board packet types and fields unchanged, and only the
    /// response handlers differ. Within the packet, the two boards differ only by boardCode.
    /// </summary>
    public bool SendReadHeroBoardContents(string boardCode, long nextBoardContentId)
    {
        Packet_READ_DUNGEON_BOARD request = new Packet_READ_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = nextBoardContentId;

        if (_Send(NetworkDefine.urlGameServer, request, OnReadHeroBoardContents) == true)
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Likes a hero board post, with like fixed to BoardLike.Like.
    /// </summary>
    public bool SendLikeHeroBoardContent(string boardCode, long boardContentId)
    {
        Packet_LIKEIT_DUNGEON_BOARD request = new Packet_LIKEIT_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = boardContentId;
        request.like = BoardLike.Like;

        return _Send(NetworkDefine.urlGameServer, request, OnLikeHeroBoardContent);
    }

    /// <summary>
    /// Reports a hero board post using the caller's BoardLike value.
    /// </summary>
    public bool SendReportHeroBoardContent(string boardCode, long boardContentId, BoardLike reportType)
    {
        Packet_LIKEIT_DUNGEON_BOARD request = new Packet_LIKEIT_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = boardContentId;
        request.like = reportType;

        return _Send(NetworkDefine.urlGameServer, request, OnReportHeroBoardContent);
    }

    /// <summary>
    /// Posts boardContent to the hero board boardCode.
    /// </summary>
    public bool SendRegisterHeroBoardContent(string boardCode, string boardContent)
    {
        Packet_REGISTER_DUNGEON_BOARD request = new Packet_REGISTER_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.content = boardContent;

        return _Send(NetworkDefine.urlGameServer, request, OnRegisterHeroBoardContent);
    }

    /// <summary>
    /// Deletes post boardContentId from the hero board boardCode.
    /// </summary>
    public bool SendDeleteHeroBoardContent(string boardCode, long boardContentId)
    {
        Packet_DEL_DUNGEON_BOARD request = new Packet_DEL_DUNGEON_BOARD();

        request.lang = (int)Application.systemLanguage;
        request.dg_code = boardCode;
        request.board_idx = boardContentId;

        return _Send(NetworkDefine.urlGameServer, request, OnDeleteHeroBoardContent);
    }

    /// <summary>
    /// Redeems the coupon code on the shop server, sending the coupon text and the local player
    /// address from Unity's legacy Network.player.ipAddress.
    /// </summary>
    public bool SendUseCoupon(CouponType type, string code)
    {
        Packet_COUPON_CN request = new Packet_COUPON_CN();

        request.coupon_code = code;
        request.remote_ip = Network.player.ipAddress;

        return _Send(NetworkDefine.urlShopServer, request, OnUseCoupon);
    }

    /// <summary>
    /// Refreshes the daily achievement list at login. Unlike the in-game variants, it leaves
    /// waitingServerTime alone and reports to a separate login handler.
    /// </summary>
    private bool SendUpdateDailyAchievementsWhenLogin()
    {
        Packet_UPDATE_ACHIEVE_DAILY_LIST request = new Packet_UPDATE_ACHIEVE_DAILY_LIST();

        return _Send(NetworkDefine.urlGameServer, request, OnUpdateDailyAchievementsWhenLogin);
    }

    /// <summary>
    /// Fetches permanent achievements at login, always for the normal tab.
    /// </summary>
    private bool SendUpdatePermanentAchievementsWhenLogin()
    {
        Packet_GET_ACHIEVE_PERMANENT_LIST request = new Packet_GET_ACHIEVE_PERMANENT_LIST();

        request.acv_tap = (int)AchievementType.normal;

        return _Send(NetworkDefine.urlGameServer, request, OnUpdatePermanentAchievementsWhenLogin);
    }

    /// <summary>
    /// Fetches daily achievements; SendGetAchievements calls it when the type is daily.
    /// </summary>
    private bool SendGetDailyAchievements()
    {
        Packet_GET_ACHIEVE_DAILY_LIST request = new Packet_GET_ACHIEVE_DAILY_LIST();

        if (_Send(NetworkDefine.urlGameServer, request, OnGetDailyAchievements))
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fetches permanent achievements for the tab given by achieveType, which is the integer value
    /// of an AchievementType.
    /// </summary>
    private bool SendGetPermanentAchievements(int achieveType)
    {
        Packet_GET_ACHIEVE_PERMANENT_LIST request = new Packet_GET_ACHIEVE_PERMANENT_LIST();

        request.acv_tap = achieveType;

        if (_Send(NetworkDefine.urlGameServer, request, OnGetPermanentAchievements))
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends the same daily-list packet as SendGetDailyAchievements but routes the reply to
    /// OnGetAllAchievements.
    /// </summary>
    public bool SendGetAllAchievements()
    {
        Packet_GET_ACHIEVE_DAILY_LIST request = new Packet_GET_ACHIEVE_DAILY_LIST();

        if (_Send(NetworkDefine.urlGameServer, request, OnGetAllAchievements))
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// In-game counterpart of the login daily update, with its own handler.
    /// </summary>
    public bool SendUpdateDailyAchievements()
    {
        Packet_UPDATE_ACHIEVE_DAILY_LIST request = new Packet_UPDATE_ACHIEVE_DAILY_LIST();

        return _Send(NetworkDefine.urlGameServer, request, OnUpdateDailyAchievements);
    }

    /// <summary>
    /// Dispatches by type: daily goes to SendGetDailyAchievements, and every other AchievementType,
    /// including normal, goes to SendGetPermanentAchievements with its integer value as acv_tap.
    /// </summary>
    public bool SendGetAchievements(AchievementType achievementType)
    {
        if (achievementType == AchievementType.daily)
            return SendGetDailyAchievements();

        return SendGetPermanentAchievements((int)achievementType);
    }

    /// <summary>
    /// Claims one achievement reward, writing the id as six-digit uppercase hex; for example, 4660
    /// becomes "001234".
    /// </summary>
    public bool SendReqAchievementReward(int managedAchievementId)
    {
        Packet_REQ_REWARD_ACHIEVE request = new Packet_REQ_REWARD_ACHIEVE();

        request.acv_code = managedAchievementId.ToString("X6");

        return _Send(NetworkDefine.urlGameServer, request, OnReqAchievementReward);
    }

    /// <summary>
    /// Claims several rewards at once. The codes go out as the caller's strings, without the hex
    /// formatting the single-reward overload applies.
    /// </summary>
    public bool SendReqAchievementReward(List<string> achievementIDList)
    {
        Packet_REQ_REWARD_ACHIEVE_ALL request = new Packet_REQ_REWARD_ACHIEVE_ALL();

        request.acv_code_list = achievementIDList;

        return _Send(NetworkDefine.urlGameServer, request, OnReqAchievementAllReward);
    }

    /// <summary>
    /// Requests the permanent account achievement data with an empty packet.
    /// </summary>
    public bool SendReqAchievePermanentAccount()
    {
        Packet_REQ_ACHIEVE_PERMANENT_ACCOUNT request = new Packet_REQ_ACHIEVE_PERMANENT_ACCOUNT();

        return _Send(NetworkDefine.urlGameServer, request, OnReqAchievePermanentAccount);
    }

    /// <summary>
    /// Loads laboratory info; the refresh variant sends the same packet with a different handler.
    /// </summary>
    private bool SendGetLaboratoryInfo()
    {
        Packet_GET_LABORATORY_INFO request = new Packet_GET_LABORATORY_INFO();

        return _Send(NetworkDefine.urlGameServer, request, OnGetLaboratoryInfo);
    }

    private bool SendGetLaboratoryInfoForRefresh()
    {
        Packet_GET_LABORATORY_INFO request = new Packet_GET_LABORATORY_INFO();

        return _Send(NetworkDefine.urlGameServer, request, OnGetLaboratoryInfoForRefresh);
    }

    /// <summary>
    /// Runs the laboratory collect tool. tool_type is the integer of GachaSourceType.Collect, and
    /// use_cash carries the caller's flag.
    /// </summary>
    public bool SendGoodsCollection(GoodsCollectionType collectionType, bool useCash)
    {
        Packet_USE_LABORATORY request = new Packet_USE_LABORATORY();

        request.tool_type = (int)GachaSourceType.Collect;
        request.use_cash = useCash;

        return _Send(NetworkDefine.urlGameServer, request, OnGoodsCollection);
    }

    /// <summary>
    /// Sends the same laboratory packet with tool_type set from GachaSourceType.Cutting.
    /// </summary>
    public bool SendGoodsDrawCuts(GoodsDrawCutsType drawCutsType, bool useCash)
    {
        Packet_USE_LABORATORY request = new Packet_USE_LABORATORY();

        request.tool_type = (int)GachaSourceType.Cutting;
        request.use_cash = useCash;

        return _Send(NetworkDefine.urlGameServer, request, OnGoodsDrawCuts);
    }

    /// <summary>
    /// Sends the same laboratory packet with tool_type set from GachaSourceType.Prescription.
    /// </summary>
    public bool SendGoodsReceipt(GoodsReceiptType receiptType, bool useCash)
    {
        Packet_USE_LABORATORY request = new Packet_USE_LABORATORY();

        request.tool_type = (int)GachaSourceType.Prescription;
        request.use_cash = useCash;

        return _Send(NetworkDefine.urlGameServer, request, OnGoodsReceipt);
    }

    /// <summary>
    /// Sends a gene culture request to the shop server URL and discards the result. use_cash is
    /// fixed to false, the machine number and increase count come from the caller, and creatureId
    /// is sent as uppercase hex.
    /// </summary>
    public void SendGeneCulture(int machineNumber, int increaseCount, int creatureId)
    {
        Packet_REQ_TRANSFORM_GENE request = new Packet_REQ_TRANSFORM_GENE();

        request.use_cash = false;
        request.machine_no = (int)machineNumber;
        request.increase_count = increaseCount;
        request.creature_id = creatureId.ToString("X");

        _Send(NetworkDefine.urlShopServer, request, OnGeneCulture);
    }

    /// <summary>
    /// Charge variant of the gene packet, sent to the game server. machine_no is fixed to 1 and
    /// creature_id to "-1", and only use_cash is taken from the caller.
    /// </summary>
    public bool SendGeneCultureCharge(GeneCultureType geneCultureType, bool useCash)
    {
        Packet_REQ_TRANSFORM_GENE request = new Packet_REQ_TRANSFORM_GENE();

        request.use_cash = useCash;
        request.machine_no = 1;
        request.creature_id = "-1";

        return _Send(NetworkDefine.urlGameServer, request, OnGeneCultureCharge);
    }

    /// <summary>
    /// Fetches dimension stat info with the GET_MY_HEROES packet.
    /// </summary>
    public bool SendGetDimensionStatInfo()
    {
        Packet_GET_MY_HEROES request = new Packet_GET_MY_HEROES();

        return _Send(NetworkDefine.urlGameServer, request, OnGetDimensionStatInfo);
    }

    /// <summary>
    /// Requests a dimension-break reset and opens the InputBreaker window when the send goes out.
    /// The bool from _Send is returned either way.
    /// </summary>
    public bool SendReqDimensionBreakRestart()
    {
        Packet_REQ_RESET_PENETRATION request = new Packet_REQ_RESET_PENETRATION();

        bool success = _Send(NetworkDefine.urlGameServer, request, OnReqDimensionBreakRestart);

        if (success)
        {
            GUIManager.instance.OpenWindow(WindowType.InputBreaker);
        }        

        return success;
    }

    /// <summary>
    /// Asks for a stage opponent. The dungeon id goes out as uppercase hex, and the int cast
    /// truncates the float team CP; for example, 1234.9 becomes 1234.
    /// </summary>
    public bool SendReqDimensionStageMatching(int stageNo, int dungeonId, float teamCP, bool isMandatory)
    {
        Packet_REQ_STAGE_MATCHING request = new Packet_REQ_STAGE_MATCHING();

        request.stage = stageNo;
        request.dg_code = string.Format("{0:X}", dungeonId);
        request.combat_force = (int)teamCP;
        request.is_mandatory = isMandatory;

        bool success = _Send(NetworkDefine.urlGameServer, request, OnReqDimensionStageMatching);

        if (success)
        {
            GUIManager.instance.OpenWindow(WindowType.InputBreaker);
        }

        return success;
    }

    /// <summary>
    /// Rematching sends the same stage, hex dungeon code and truncated CP as matching, but without
    /// is_mandatory. It also opens InputBreaker on a successful send.
    /// </summary>
    public bool SendReqDimensionStageRematching(int stageNo, int dungeonId, float teamCP)
    {
        Packet_REQ_STAGE_REMATCHING request = new Packet_REQ_STAGE_REMATCHING();

        request.stage = stageNo;
        request.dg_code = string.Format("{0:X}", dungeonId);
        request.combat_force = (int)teamCP;

        bool success = _Send(NetworkDefine.urlGameServer, request, OnReqDimensionStageRematching);

        if (success)
        {
            GUIManager.instance.OpenWindow(WindowType.InputBreaker);
        }

        return success;
    }

    /// <summary>
    /// Buys one rematching item, using the product id in uppercase hex as the shop code.
    /// </summary>
    public bool SendBuyStageRematchingItem(int productId)
    {
        Packet_SHOP_BUY request = new Packet_SHOP_BUY();

        request.shop_code = productId.ToString("X");
        request.buy_count = 1;

        return _Send(NetworkDefine.urlShopServer, request, OnBuyStageRematchingItem);
    }

    /// <summary>
    /// Refreshes dimension stamina with an UPDATE_RESET_COUNT packet.
    /// </summary>
    public bool SendUpdateDimensionStaminaInfo()
    {
        Packet_UPDATE_RESET_COUNT request = new Packet_UPDATE_RESET_COUNT();

        return _Send(NetworkDefine.urlGameServer, request, OnUpdateDimensionStaminaInfo);
    }

    /// <summary>
    /// Starts a dimension stage against oppLordId, attaching the instance ids of the current team
    /// held by DimensionBreakManager.
    /// </summary>
    public bool SendReqDimensionGameStart(long oppLordId, int stageNo, int dungeonId)
    {        
        Packet_REQ_STAGE_START request = new Packet_REQ_STAGE_START();

        request.opp_lord_idx = oppLordId;
        request.stage = stageNo;
        request.dg_code = string.Format("{0:X}", dungeonId);
        request.attack_team = DimensionBreakManager.instance.myDimensionTeam.GetCurrentTeamInstanceIdList();

        return _Send(NetworkDefine.urlGameServer, request, OnReqDimensionGameStart);
    }

    /// <summary>
    /// Reports a dimension battle result, then keeps a JSON copy of the packet for
    /// FallbackSendReqDimensionGameResult.
    /// </summary>
    public bool SendReqDimensionGameResult(int dungeonId, int dungeonKey, int lordGauge, bool isWin, int stageNo, float oppTeamCP, List<HeroesInfo> myCreatureStats, int abusingScore, string abusingTraceLog)
    {
        Packet_REQ_STAGE_RESULT request = new Packet_REQ_STAGE_RESULT();

        // Uses lowercase hex here (171 becomes "ab"), while the matching and start packets use
        // uppercase {0:X}.
        request.dg_code = dungeonId.ToString("x");
        request.dungeon_key = dungeonKey;
        request.now_lord_gauge = lordGauge;
        request.is_win = isWin;
        request.stage = stageNo;
        request.opp_combat_force = (int)oppTeamCP;
        request.my_heroes = myCreatureStats;

        // Bonus score and replay data are filled only for wins. The trace log is attached when
        // abusingScore is above 0 or the lord's replay flag is set. Failing that, it is attached
        // when the trace log manager asks for this dungeon or reports any AnotherIssueToSend other
        // than NoSend; otherwise replay_data stays null.
        if (isWin)
        {
            request.score_bonus = abusingScore;
            request.replay_data = abusingScore > 0 || LordUserManager.instance.lordUser.replay ? abusingTraceLog : null;
            if (request.replay_data == null) 
                if (StatChangeTraceLogManager.instance.IsDungeonToSendReplay || StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != StatChangeTraceLogManager.AnotherIssueToSend.NoSend)
                    request.replay_data = abusingTraceLog; 
        }

        var success = _Send(NetworkDefine.urlGameServer, request, OnReqDimensionGameResult);

        // The save runs after _Send and regardless of its result, overwriting whatever was last
        // stored under Global.tagSave, including an infinity-dungeon result.
        ES2.Save(UtilFunc.JsonSerialize(request), Global.tagSave);

        return success;
    }

    /// <summary>
    /// Rebuilds the packet from the JSON stored under Global.tagSave and sends it again to the
    /// dimension result handler. It relies on the last saved result being a dimension result, since
    /// the infinity result uses the same key.
    /// </summary>
    public void FallbackSendReqDimensionGameResult(MessageBoxResult result)
    {
        Packet_REQ_STAGE_RESULT request = UtilFunc.JsonDeserialize<Packet_REQ_STAGE_RESULT>(ES2.Load<string>(Global.tagSave));
        _Send(NetworkDefine.urlGameServer, request, OnReqDimensionGameResult);
    }

    /// <summary>
    /// Stores the player's PvP team combat force on the server.
    /// </summary>
    public bool SendDimensionBreakMatchingPP(int myPVPTeamCP)
    {
        Packet_SET_SAVE_FORCE request = new Packet_SET_SAVE_FORCE();

        request.combat_force = myPVPTeamCP;

        return _Send(NetworkDefine.urlGameServer, request, OnDimensionBreakMatchingPP);
    }

    /// <summary>
    /// Fetches the list of cleared infinity dungeons.
    /// </summary>
    public bool SendGetClearInfinityDungeon()
    {
        Packet_INFINITY_CLEAR_LIST request = new Packet_INFINITY_CLEAR_LIST();

        return _Send(NetworkDefine.urlGameServer, request, OnGetInfinityDungeonClear);
    }

    /// <summary>
    /// Requests the infinity dungeon list for the given yymm period and system update index.
    /// </summary>
    public bool SendInfinityDungeonList(int yymm, int systemVersion)
    {
        Packet_GET_INFINITY_LIST request = new Packet_GET_INFINITY_LIST();

        request.yymm = yymm;
        request.system_infinity_update_idx = systemVersion;
        return _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonList);
    }

    /// <summary>
    /// First step of starting an infinity dungeon: sends the hex dungeon code and whether friend
    /// recommendations are wanted.
    /// </summary>
    public bool SendInfinityDungeonStartGame(int dungeonID, bool req_recommend_friend)
	{
        Packet_INFINITY_START_GAME request = new Packet_INFINITY_START_GAME();

        request.req_recommend_friend = req_recommend_friend;
        request.dg_code = string.Format("{0:X}", dungeonID);
        
        return _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonStartGame);
	}

    /// <summary>
    /// Second start step. dg_code, the dungeon key and the friend index come from the caller, and
    /// the period comes from DungeonInfinityManager. The buff event number is looked up for the
    /// region type of the current dungeon, and the attack team comes from AttackTeamManager.
    /// </summary>
    public bool SendInfinityDungeonStartGame2nd(string dg_code, int dungeonKey, long friend_idx)
    {
        Packet_INFINITY_START_GAME_2ND request = new Packet_INFINITY_START_GAME_2ND();

        request.dg_code = dg_code;
        request.friend_idx = friend_idx;
        request.yymm = DungeonInfinityManager.instance.yymm;
        request.dg_key = dungeonKey;
        RegionType region = (RegionType)RegionDataManager.GetData(DungeonManager.instance.curDungeon.regionId).regionType;
        request.buff_event_no = EventManager.instance.GetCurrentBuffEventNo(region);
		request.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList();

		return _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonStartGame2nd);
	}


    /// <summary>
    /// Reports an infinity dungeon result and saves a JSON copy before sending.
    /// </summary>
    public bool SendInfinityDungeonGameResult(int dungeonID, int dungeonKey, int lordGauge, int monsterKillCount, bool isWin, int abusingScore, string abusingTraceLog)
	{
        Packet_INFINITY_RESULT_GAME request = new Packet_INFINITY_RESULT_GAME();

        request.yymm = DungeonInfinityManager.instance.yymm;
        request.dg_code = string.Format("{0:X}", dungeonID);
        // The key is not sent raw. A Well512 seeded with dungeonKey draws a value in the range
        // parsed from SecureDataManager's start and end strings, and int.Parse throws if either
        // string is not an integer.
        request.dungeon_key = (int)new Well512(dungeonKey).Next(int.Parse(SecureDataManager.GetIDKeyStart()), int.Parse(SecureDataManager.GetIDKeyEnd()));
        // is_win carries the integer of InfinityDungeonEnter.Win or Lose rather than a bool.
        request.is_win = isWin ? (int) InfinityDungeonEnter.Win : (int)InfinityDungeonEnter.Lose;
        request.kill_count = monsterKillCount;
        request.now_lord_gauge = lordGauge;

        // Follows the same win-only bonus and replay rules as the dimension result.
        if (isWin)
        {
            request.score_bonus = abusingScore;
            request.replay_data = abusingScore > 0 || LordUserManager.instance.lordUser.replay ? abusingTraceLog : null;
            if (request.replay_data == null)
                if (StatChangeTraceLogManager.instance.IsDungeonToSendReplay || StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != StatChangeTraceLogManager.AnotherIssueToSend.NoSend)
                    request.replay_data = abusingTraceLog;
        }

        // Saves before sending, unlike the dimension result, so the copy exists even if _Send
        // fails. It shares Global.tagSave with that result.
        ES2.Save(UtilFunc.JsonSerialize(request), Global.tagSave);

        return _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonGameReulst);
	}

    /// <summary>
    /// Resends the infinity result rebuilt from the JSON under Global.tagSave.
    /// </summary>
    public void FallbackSendReqInfinityDungeonResult(MessageBoxResult result)
    {
        Packet_INFINITY_RESULT_GAME request = UtilFunc.JsonDeserialize<Packet_INFINITY_RESULT_GAME>(ES2.Load<string>(Global.tagSave));
        _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonGameReulst);
    }

    /// <summary>
    /// Pages the ranking for the current infinity level. rank_start is the count the ranking
    /// manager reports for that level and rank_count is 10; for example, a count of 20 gives
    /// rank_start 20 with rank_count 10.
    /// </summary>
    public bool SendInfinityDungeonRankingRequest()
	{
		DungeonInfinityLevelType infinityDungeonLevel = DungeonInfinityManager.instance.currentInfinityLevelType;
        Packet_INFINITY_RANK_LIST request = new Packet_INFINITY_RANK_LIST();

        request.req_type = ((short)infinityDungeonLevel);
        request.rank_start = DungeonInfinityRankingManager.instance.GetCount(infinityDungeonLevel);
        request.rank_count = 10;

        return _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonRanking);
	}

    /// <summary>
    /// Requests the player's own rank for the current infinity level.
    /// </summary>
    public bool SendInfinityDungeonMyRankingRequest()
    {
		DungeonInfinityLevelType infinityDungeonLevel = DungeonInfinityManager.instance.currentInfinityLevelType;

        Packet_INFINITY_GET_MY_RANK request = new Packet_INFINITY_GET_MY_RANK();

        request.req_type = ((short)infinityDungeonLevel);

        return _Send(NetworkDefine.urlGameServer, request, OnInfinityDungeonMyRanking);
    }

    /// <summary>
    /// Logs a latency measurement for the command latencyCMD, with the country from GetCountry and
    /// the game time zone offset as a UTC offset string.
    /// </summary>
    public bool SendLatency(string latencyCMD, int latency)
    {
        Packet_LOG_LATENCY request = new Packet_LOG_LATENCY();

        request.region = GetCountry().ToString();
        request.time_zone = UtilFunc.GetUtcOffsetString(UtilFunc.GetGameTimeZoneOffset());
        request.log_cmd = latencyCMD;
        request.latency = latency;

        return _Send(NetworkDefine.urlGameServer, request, OnLatency);
    }

	/// <summary>
	/// Fetches package shop popup state at login.
	/// </summary>
	public bool SendGetMyPackageShopPopupInfoWhenLogin()
	{
		Packet_GET_MY_SHOP_POPUP_INFO request = new Packet_GET_MY_SHOP_POPUP_INFO();

		bool success = _Send(NetworkDefine.urlGameServer, request, OnGetMyPackageShopPopupInfoWhenLogin);

		return success;
	}

	/// <summary>
	/// Records popup popackagePopupId for the player.
	/// </summary>
	public bool SendSetMyPackageShopPopupInfo(int popackagePopupId)
	{
		Packet_SET_MY_SHOP_POPUP_INFO request = new Packet_SET_MY_SHOP_POPUP_INFO();

		request.popup_code = popackagePopupId;
		request.expired = false; // 본 패킷은 항상 false

		return _Send(NetworkDefine.urlGameServer, request, OnSetMyPackageShopPopupInfo);
	}

    /// <summary>
    /// Resets waitingServerTime before building the packet, so the reset happens even if the send
    /// fails. The packet carries the first and last book indices and the book length.
    /// </summary>
    public bool SendEquipmentDictionaryVerification(long firstInstacneID, long lastInstanceID, long equipBookLength)
    {
        PacketLockManager.instance.waitingServerTime = 0;

        Packet_GET_EQUIP_BOOK request = new Packet_GET_EQUIP_BOOK();

        request.first_book_idx = firstInstacneID;
        request.last_book_idx = lastInstanceID;
        request.equip_book_length = equipBookLength;

        return _Send(NetworkDefine.urlGameServer, request, OnEquipmentDictionaryVerification);
    }

    /// <summary>
    /// Logs a birth year and month for the shop. The month is not zero-padded, so 2010 and 3 give
    /// "2010-3". A successful send is also queued for resend.
    /// </summary>
    public bool SendKidLogShopBirthDay(int birthYear, int birthMonth)
    {
        Packet_LOG_SHOP_BIRTHDAY request = new Packet_LOG_SHOP_BIRTHDAY();

        request.birthday = String.Format("{0}-{1}", birthYear, birthMonth);

        bool success = _Send(NetworkDefine.urlGameServer, request, OnKidLogShopBirthDay);

        if (success)
        {
            AddPacketResend(request.CMD, request, OnKidLogShopBirthDay);
        }

        return success;
    }

    /// <summary>
    /// Uses the same birthday packet, format and resend registration as the kid variant, with the
    /// adult handler.
    /// </summary>
    public bool SendAdultLogShopBirthDay(int birthYear, int birthMonth)
    {
        Packet_LOG_SHOP_BIRTHDAY request = new Packet_LOG_SHOP_BIRTHDAY();

        request.birthday = String.Format("{0}-{1}", birthYear, birthMonth);

        bool success = _Send(NetworkDefine.urlGameServer, request, OnAdultLogShopBirthDay);

        if (success)
        {
            AddPacketResend(request.CMD, request, OnAdultLogShopBirthDay);
        }

        return success;
    }

    /// <summary>
    /// Sends terms acceptance with tnc_num fixed at 1, identifying the device by its unique
    /// identifier encrypted through NetworkCrypt.
    /// </summary>
    public bool SendTermsConditions()
    {
        Packet_TERMS_CONDITIONS request = new Packet_TERMS_CONDITIONS();

        request.site_user_id = NetworkCrypt.instance.EncryptString(SystemInfo.deviceUniqueIdentifier, false);
        request.tnc_num = 1;

        return _Send(NetworkDefine.urlGameServer, request, OnTermsConditions);
    }

    /// <summary>
    /// Changes the nickname through the shop buy packet. shopCode names the purchase and nick_name
    /// carries the new name, while buy_count is left at the packet's default.
    /// </summary>
    public bool SendChangeNickName(string shopCode, string nickName)
    {
        Packet_SHOP_BUY request = new Packet_SHOP_BUY();

        request.shop_code = shopCode;
        request.nick_name = nickName;

        return _Send(NetworkDefine.urlShopServer, request, OnChangeNickName);
    }

    /// <summary>
    /// Requests the event coin event table, sending the table index EventManager currently holds.
    /// </summary>
    public bool SendGetEventCoinEvent()
    {
        Packet_GET_EVENT_COIN_EVENT_TABLE request = new Packet_GET_EVENT_COIN_EVENT_TABLE();

        request.event_coin_time_idx = EventManager.instance.eventCoinEventTableIdx;

        return _Send(NetworkDefine.urlGameServer, request, OnGetEventCoinEventTable);
    }
}
