using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NetworkManager : MonoBehaviour
{
    #region Names the parts use

    /// <summary>
    /// Scene names under the older name of GameSceneType.
    /// </summary>
    public static class eGameState
    {
        public const GameSceneType Lobby = GameSceneType.Lobby;
    }

    /// <summary>
    /// Message box answers under their older name (values of MessageBoxResultType).
    /// </summary>
    public static class eMsgType
    {
        public const MessageBoxResultType MB_OK = MessageBoxResultType.OK;
    }

    /// <summary>
    /// Shop codes of the products the client buys by itself, without a shop list (sent as
    /// uppercase hex, like every shop code).
    /// </summary>
    public enum enumSHOP_PRODUCT_ID
    {
        DUNGEON_STAMINA = 0x370001,
        PVP_STAMINA = 0x370002,
    }

    /// <summary>
    /// What a transcend uses as material (material_type); the same numbers as the reply's
    /// Enums.MaterialType.
    /// </summary>
    public enum enumTRANSCENDENCE_TYPE : byte
    {
        EQUIPMENT = (byte)Enums.MaterialType.EQUIP,
        ITEM = (byte)Enums.MaterialType.ITEM,
    }

    /// <summary>
    /// Values of StatChangeTraceLogManager.AnotherIsueToSendReplay under an older name.
    /// </summary>
    public static class eReplayDataIssue
    {
        public const AbusingScoreCauseKind none = AbusingScoreCauseKind.None;
    }

    /// <summary>
    /// Country codes the server knows (country, region of the requests).
    /// </summary>
    public enum CountryCode
    {
        KR,
        CN,
        TW,
        JP,
        US,
    }

    /// <summary>
    /// Language codes the server knows (language of the requests).
    /// </summary>
    public enum LanguageCode
    {
        KR,
        CN,
        TW,
        JP,
        EN,
    }

    #endregion

    #region Fields

    /// <summary>
    /// The error of a reply that could not be read, the same number NetworkRequester gives a
    /// reply it cannot decrypt.
    /// </summary>
    private const int ErrorUnreadableReply = 5001;

    /// <summary>
    /// What NetworkRequester answers itself when the server did not answer in time.
    /// </summary>
    private const int ErrorPacketTimeOut = 20003;

    public static NetworkManager instance;

    /// <summary>
    /// PlayerPrefs key of the terms version the player agreed to.
    /// </summary>
    public const string TermsConditionsPrefsKey = "TermsConditions";

    /// <summary>
    /// The sign-in SDK's ids of the game: its app id, the channel (store) the game came from, and
    /// the app id of the install tracking.
    /// </summary>
    public static string TELDEVIA_APPID = string.Empty;
    public static string TELDEVIA_CHANNEL_ID = string.Empty;
    public static string TELDEVIA_TRACKING_ID = string.Empty;

    /// <summary>
    /// What the sign-in SDK answered; null until it did.
    /// </summary>
    public TELDEVIALoginResult teldeviaLoginResult;

    /// <summary>
    /// Sends a request: fills in the session, numbers it and posts it; false when it was not sent.
    /// </summary>
    private Send _Send;

    /// <summary>
    /// The session the server gave at login (SetAuth); -1 and empty while there is none.
    /// </summary>
    private long _lordIdx = -1;
    private string _accessCode = string.Empty;

    /// <summary>
    /// Number of the last request sent (packet_no; the server copies it into its reply).
    /// </summary>
    private int lastPacketNo;

    /// <summary>
    /// The account's site user id as the login sent it (encoded); a later server-node change logs
    /// in again with it.
    /// </summary>
    public string siteID = string.Empty;

    /// <summary>
    /// The sign-in platform's id of the user.
    /// </summary>
    public string uid = string.Empty;

    public NetworkContentHelper networkContentHelper = new NetworkContentHelper();

    /// <summary>
    /// The result request of the dungeon run last finished and its reply, kept for the result
    /// screen and for sending the result again.
    /// </summary>
    public string dungeonPostString = string.Empty;
    public string dungeonResponseString = string.Empty;

    /// <summary>
    /// Where the check for a newer client stands.
    /// </summary>
    public GameUpdateStatus gameUpdateStatus = GameUpdateStatus.Queried;

    /// <summary>
    /// Set while a session is open: only then do keep-alive (LIVE) requests go out.
    /// </summary>
    public bool isEnableLivePacket;

    /// <summary>
    /// How many times in a row a purchase was asked for again because it was not delivered yet.
    /// </summary>
    public int requestLateLevel;

    /// <summary>
    /// The shop code and order number of the purchase whose delivery is asked for (GetBuyCash).
    /// </summary>
    public string saveShopCode = string.Empty;
    public string saveOrderNumber = string.Empty;

    /// <summary>
    /// A request kept to be sent again (the player chose to resend it after it failed), with its
    /// reply handler.
    /// </summary>
    public class PacketResend
    {
        public string cmd;
        public string url;
        public PacketCmd packet;
        public WWWOnPacket onCompleteFunc;
    }

    /// <summary>
    /// The requests kept to be sent again, by CMD (one per CMD, the last kept).
    /// </summary>
    private readonly Dictionary<string, PacketResend> packetResends = new Dictionary<string, PacketResend>();

    /// <summary>
    /// The server each CMD was last sent to.
    /// </summary>
    private readonly Dictionary<string, string> sentUrls = new Dictionary<string, string>();

    /// <summary>
    /// What a chat line announcing a soul gear carries (the chat window words it).
    /// </summary>
    public class ChattingSoulGearNotice
    {
        public string notice_type;
        public long sg_idx;
        public int sg_code;
        public int enchant_cnt;
    }

    #endregion

    #region Unity

    void Awake()
    {
        instance = this;
        _Send = SendPacket;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #endregion

    #region Sending

    /// <summary>
    /// What _Send does. A request is refused (false) while every request is locked (the login's
    /// batch of lobby requests is on its way, or a purchase waits to be asked for again), and when
    /// it has no CMD, no URL or no handler. A request of the session gets the session's lord_idx
    /// and access_code. The reply, or the time-out after NetworkDefine.PacketTimeOutSecond
    /// (ERROR 20003), goes to onCompleteFunc once.
    /// </summary>
    private bool SendPacket(string url, object packetObject, WWWOnPacket onCompleteFunc)
    {
        PacketCmd packet = packetObject as PacketCmd;
        if (packet == null || string.IsNullOrEmpty(packet.CMD))
        {
            Debug.LogError("_Send: not a request: " + packetObject);
            return false;
        }

        if (string.IsNullOrEmpty(url) || onCompleteFunc == null)
        {
            Debug.LogError("_Send " + packet.CMD + ": no URL or no handler");
            return false;
        }

        if (PacketLockManager.instance.isAllPacketLock)
        {
            Debug.Log("_Send " + packet.CMD + ": refused, all requests are locked");
            return false;
        }

        if (gameObject.activeInHierarchy == false)
        {
            Debug.LogError("_Send " + packet.CMD + ": NetworkManager is inactive");
            return false;
        }

        PacketAuth packetAuth = packet as PacketAuth;
        if (packetAuth != null)
        {
            packetAuth.lord_idx = _lordIdx;
            packetAuth.access_code = _accessCode;
        }

        packet.packet_no = ++lastPacketNo;
        sentUrls[packet.CMD] = url;
        string postString = UtilFunc.JsonSerialize(packet);

        NetworkRequester requester = new NetworkRequester(url);
        Coroutine post = null;
        Coroutine timeOut = null;
        WWWOnPacket onAnswer = delegate (string sentString, string responseString)
        {
            // Whichever of reply and time-out comes first answers; the other is stopped.
            if (timeOut != null)
            {
                StopCoroutine(timeOut);
            }
            if (post != null)
            {
                StopCoroutine(post);
            }
            onCompleteFunc(sentString, responseString);
        };

        post = StartCoroutine(requester.PostAsync(_lordIdx, packet, postString, onAnswer));
        timeOut = StartCoroutine(requester.PostTimeOut(packet.CMD, postString, onAnswer));
        return true;
    }

    /// <summary>
    /// Keeps a request that was sent, to send it again if the player chooses to resend it after
    /// it failed; the reply handler removes it (RemovePacketResend) once it succeeded.
    /// </summary>
    public void AddPacketResend(string cmd, PacketCmd packet, WWWOnPacket onCompleteFunc)
    {
        if (string.IsNullOrEmpty(cmd) || packet == null || onCompleteFunc == null)
        {
            return;
        }

        PacketResend resend = new PacketResend();
        resend.cmd = cmd;
        if (sentUrls.TryGetValue(cmd, out resend.url) == false)
        {
            resend.url = NetworkDefine.urlGameServer;
        }
        resend.packet = packet;
        resend.onCompleteFunc = onCompleteFunc;
        packetResends[cmd] = resend;
    }

    public void RemovePacketResend(string cmd)
    {
        if (string.IsNullOrEmpty(cmd))
        {
            return;
        }

        packetResends.Remove(cmd);
    }

    /// <summary>
    /// Sends again the request kept under cmd, to the server it went to, with its handler. It stays
    /// kept until its handler removes it.
    /// </summary>
    public bool ResendPacket(string cmd)
    {
        PacketResend resend;
        if (string.IsNullOrEmpty(cmd) || packetResends.TryGetValue(cmd, out resend) == false)
        {
            return false;
        }

        return _Send(resend.url, resend.packet, resend.onCompleteFunc);
    }

    /// <summary>
    /// Drops the session: the auth, the requests kept to be sent again, the dungeon result kept
    /// and a purchase waiting to be asked for. Requests on their way still get their replies.
    /// </summary>
    public void Clear()
    {
        SetAuth(-1, string.Empty);
        siteID = string.Empty;
        packetResends.Clear();
        dungeonPostString = string.Empty;
        dungeonResponseString = string.Empty;
        CancelInvoke("GetBuyCash");
        requestLateLevel = 0;
        saveShopCode = string.Empty;
        saveOrderNumber = string.Empty;
        networkContentHelper = new NetworkContentHelper();
    }

    /// <summary>
    /// The session the login gave: every later request carries it. Keep-alive requests go out
    /// only while there is one.
    /// </summary>
    public void SetAuth(long lordIdx, string accessCode)
    {
        _lordIdx = lordIdx;
        _accessCode = accessCode ?? string.Empty;
        isEnableLivePacket = _lordIdx != -1 && _accessCode.Length > 0;
    }

    #endregion

    #region Account

    /// <summary>
    /// The user the install tracking measures: the sign-in platform's id of the user.
    /// </summary>
    public string npaUserId
    {
        get { return uid; }
    }

    /// <summary>
    /// The user's code in the game, the lord index (empty before login).
    /// </summary>
    public string npaUserCode
    {
        get { return _lordIdx == -1 ? string.Empty : _lordIdx.ToString(); }
    }

    /// <summary>
    /// The device's country, from its language (the market of this build, China, for any other).
    /// </summary>
    public CountryCode GetCountry()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return CountryCode.KR;
            case SystemLanguage.Japanese:
                return CountryCode.JP;
            case SystemLanguage.ChineseTraditional:
                return CountryCode.TW;
            case SystemLanguage.English:
                return CountryCode.US;
            default:
                return CountryCode.CN;
        }
    }

    /// <summary>
    /// The device's language (English for one the game has no text in).
    /// </summary>
    public LanguageCode GetLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return LanguageCode.KR;
            case SystemLanguage.Japanese:
                return LanguageCode.JP;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return LanguageCode.CN;
            case SystemLanguage.ChineseTraditional:
                return LanguageCode.TW;
            default:
                return LanguageCode.EN;
        }
    }

    /// <summary>
    /// Logs in with an account id known without asking the player; with none, the login window
    /// opens so the player can give one.
    /// </summary>
    public bool TryAutoLogin(string accountID)
    {
        if (string.IsNullOrEmpty(accountID))
        {
            GUIManager.instance.OpenWindow(WindowType.Login);
            return false;
        }

        return SendLogin("device_id", accountID, string.Empty);
    }

    #endregion

    #region Requests

    /// <summary>
    /// The arena team, one of the login's lobby requests.
    /// </summary>
    public bool SendGetArcadeAttackTeam()
    {
        Packet_GET_ATTACK_TEAM_ARCADE packet = new Packet_GET_ATTACK_TEAM_ARCADE();
        return _Send(NetworkDefine.urlGameServer, packet, OnGetArcadeAttackTeam);
    }

    /// <summary>
    /// The first page of a mail box, as a fresh list request asks for it.
    /// </summary>
    public bool SendGetMailList(MailKind mailKind)
    {
        Packet_GET_MAIL_LIST firstPage = new Packet_GET_MAIL_LIST();
        return SendGetMailList(mailKind, firstPage.mail_idx, firstPage.count_of_list);
    }

    /// <summary>
    /// The guild invitations, for the guild's new-info state (seq 0), as the login asks for them.
    /// </summary>
    public bool SendGuildNewInfoInviteList()
    {
        return SendGuildNewInfoInviteList(0);
    }

    /// <summary>
    /// The guild of a lord being visited, answered to the friend guild handler (type 0).
    /// </summary>
    public bool SendRequestUnknownUserGuildInfo(long lordId)
    {
        return SendRequestUnknownUserGuildInfo(lordId, 0);
    }

    /// <summary>
    /// Applies a purchase the server made (shopCode is the hex shop code): the lord's currencies,
    /// the items spent, the product's purchase limit, the first purchase of the product. A cash
    /// purchase (real money) logs the jewels bought, any other the jewels spent; with
    /// isShowCompletedMessage the shop's done notice names the product.
    /// </summary>
    public void OnUpdateShopBuy(string shopCode, Result_SHOP_BUY result, bool isShowCompletedMessage, bool isCashPurchase)
    {
        if (result == null)
        {
            return;
        }

        LordUser lordUser = LordUserManager.instance.lordUser;
        int previousCash = lordUser.cash;
        int previousCashJewelry = lordUser.cashJewelry;
        if (result.lord_info != null)
        {
            LordFlag flag = LordUserManager.instance.UpdateServerData(result.lord_info, false);
            EventGenerator.instance.UpdateLordInfo(flag);
        }

        if (isCashPurchase)
        {
            if (previousCashJewelry >= 0 && lordUser.cashJewelry > previousCashJewelry)
            {
                GameStatistics.instance.Cash("상점", lordUser.cashJewelry - previousCashJewelry);
            }
        }
        else if (previousCash >= 0 && lordUser.cash < previousCash)
        {
            GameStatistics.instance.CashConsume("상점", shopCode, previousCash - lordUser.cash);
        }

        if (result.use_items != null)
        {
            foreach (ItemInfo usedItem in result.use_items)
            {
                InventoryItemManager.instance.UpdateItem(usedItem);
                EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(usedItem.item_code));
            }
        }

        DailyCountInfo dailyCountInfo = result.daily_limit_count;
        if (dailyCountInfo != null)
        {
            // Updated in place when held, else added, so a limit is never held twice.
            LimitCountInfo limitCountInfo = LimitCountManager.instance.GetLimitCountInfo(dailyCountInfo.daily_type, DataFunc.ConvertHexU64(dailyCountInfo.daily_code));
            if (limitCountInfo == null)
            {
                LimitCountManager.instance.AddLimitCount(dailyCountInfo);
            }
            else
            {
                limitCountInfo.UpdateLimitCount(dailyCountInfo);
            }
        }

        int shopId = DataFunc.ConvertHexU32(shopCode);
        if (ShopManager.instance.IsHaveFirstPurchase(shopId) == false)
        {
            ShopManager.instance.AddFirstPurchase(shopId);
        }

        if (isShowCompletedMessage)
        {
            ShopData shopData = ShopDataManager.GetData(shopId);
            if (shopData != null)
            {
                string message = string.Format(StringTableManager.GetString(ShopPopupMessage.CompletedItemBuy), shopData.name);
                ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.CompletedPopupGUI, null, message);
            }
        }
    }

    /// <summary>
    /// Equipment set on one creature (not moved between creatures).
    /// </summary>
    private void ProcessSetEquipment(string shop_code, Result_SET_EQUIPMENT result)
    {
        ProcessSetEquipment(shop_code, result, false);
    }

    #endregion

    #region Chatting

    /// <summary>
    /// Makes sure the lobby chat has a server: the one GET_SERVER_INFO listed, else the game
    /// server. ChattingManager.Init then connects to it.
    /// </summary>
    public void ChattingConnect()
    {
        if (string.IsNullOrEmpty(NetworkDefine.urlChatServer))
        {
            NetworkDefine.urlChatServer = NetworkDefine.urlGameServer;
        }
    }

    /// <summary>
    /// Announces on the world channel how the player got a soul gear (e.g. enchanted it to +10).
    /// False when the chat is not connected.
    /// </summary>
    public bool ChattingSendSoulGear(SoulGearGoodsGetType getType, InventorySoulGearData soulGear)
    {
        ChattingServerConnection connection = ChattingManager.instance.connection;
        if (connection == null || soulGear == null)
        {
            return false;
        }

        ChattingSoulGearNotice notice = new ChattingSoulGearNotice();
        notice.notice_type = getType.ToString();
        notice.sg_idx = soulGear.instanceId;
        notice.sg_code = soulGear.dataId;
        notice.enchant_cnt = soulGear.enchantCount;

        ChattingMessage message = new ChattingMessage();
        message.channel = ChattingChannel.World;
        message.lordIdx = connection.lordIdx;
        message.nickName = connection.nickName;
        message.message = UtilFunc.JsonSerialize(notice);
        message.time = UtilFunc.GetUtcNow();
        return connection.Send(message);
    }

    #endregion

    #region Replies

    /// <summary>
    /// Reads the server's reply to a request as its result type. A reply that is not a valid
    /// result comes back as an empty result of the request's CMD with ERROR 5001.
    /// </summary>
    public static T ParseRecievePacket<T>(PacketCmd packet, string responseString) where T : ResultPacket, new()
    {
        try
        {
            T result = UtilFunc.JsonDeserialize<T>(responseString);
            if (result != null)
            {
                return result;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseRecievePacket<" + typeof(T).Name + ">: " + e.Message);
        }

        T failed = new T();
        failed.CMD = packet == null ? null : packet.CMD;
        failed.ERROR = ErrorUnreadableReply;
        return failed;
    }

    /// <summary>
    /// The server info asked for before the title (SendGetPreServerInfo): the server's clock and
    /// settings, without the update check that GET_SERVER_INFO does. A failure offers to ask again.
    /// </summary>
    private void OnGetPreServerInfo(string postString, string responseString)
    {
        Packet_GET_SERVER_INFO packet = UtilFunc.JsonDeserialize<Packet_GET_SERVER_INFO>(postString);
        Result_GET_SERVER_INFO result = ParseRecievePacket<Result_GET_SERVER_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, ResendGetPreServerInfo);
            return;
        }

        // The server time and the local moment it arrived are stamped together, as OnGetServerInfo
        // does.
        if (result.time_z > 0)
        {
            UtilFunc.lastServerTime = (uint)result.time_z;
            UtilFunc.lastGetServerTime = UtilFunc.ToUnixTimeStamp(DateTime.Now);
        }

        GameConfig.instance.isRenradorManse = result.RenradorManse;
    }

    /// <summary>
    /// A keep-alive reply. The server no longer knowing the session stops the keep-alive requests
    /// and tells the player; a request that did not get through is only logged (the next one
    /// tries again).
    /// </summary>
    private void OnLive(string postString, string responseString)
    {
        Packet_LIVE packet = UtilFunc.JsonDeserialize<Packet_LIVE>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR == ErrorCodes.ERROR_NONE)
        {
            return;
        }

        if (IsTransportError(result.ERROR))
        {
            Debug.Log("LIVE did not get through: " + result.ERROR);
            return;
        }

        isEnableLivePacket = false;
        AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
    }

    /// <summary>
    /// A latency log's reply: a log the server did not take is only logged here.
    /// </summary>
    private void OnLatency(string postString, string responseString)
    {
        Packet_LOG_LATENCY packet = UtilFunc.JsonDeserialize<Packet_LOG_LATENCY>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            Debug.LogWarning("LOG_LATENCY " + packet.log_cmd + " not logged: " + result.ERROR);
        }
    }

    /// <summary>
    /// The reply of a test request, logged.
    /// </summary>
    private void OnTest(string postString, string responseString)
    {
        Packet_TEST packet = UtilFunc.JsonDeserialize<Packet_TEST>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        Debug.Log("TEST " + packet.packet_no + " ERROR " + result.ERROR + ": " + responseString);
    }

    /// <summary>
    /// The server took the player's agreement to the terms: the version agreed to is kept on the
    /// device (PlayerPrefs TermsConditions). A failure is shown.
    /// </summary>
    private void OnTermsConditions(string postString, string responseString)
    {
        Packet_TERMS_CONDITIONS packet = UtilFunc.JsonDeserialize<Packet_TERMS_CONDITIONS>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        PlayerPrefs.SetInt(TermsConditionsPrefsKey, packet.tnc_num);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Errors NetworkRequester answers itself: the request did not reach the server, its reply
    /// could not be read, or it did not come in time.
    /// </summary>
    private static bool IsTransportError(int error)
    {
        return error == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK || error == ErrorPacketTimeOut || error == ErrorUnreadableReply;
    }

    #endregion
}
