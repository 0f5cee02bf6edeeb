/*
 * Holds the client's network constants and routing state: version strings, fixed server and patch
 * addresses, the packet timeout, and the command names. It also picks the address a request goes
 * to. serverAddresses stays null until SetServerAddresses fills it with the single live address,
 * and until then GetServerAddress returns urlGameServer. urlChatServer stores whatever is assigned
 * to it with a socket path appended. RetrySendPacketInfo groups a command name, a packet object
 * and its completion callback.
 */
using UnityEngine;

public static class NetworkDefine
{
    /// <summary>
    /// Three regional version strings; ClientVersion below returns only the China one.
    /// </summary>
    public const string ClientVersionGlobal = "1.66.7";
    public const string ClientVersionJAPAN = "1.17.1";
    public const string ClientVersionCHINA = "1.68.1";

    // Dev Server Address
    public const string urlDevGameServer = "http://172.16.201.218:8010";
    /// <summary>
    /// These development addresses are plain constants; switching servers at run time goes through
    /// the static fields further down, not these.
    /// </summary>
    public const string urlDevGameServer2 = "http://172.16.201.231:8010";
    public const string urlDevGameServer3 = "http://172.16.201.232:8010";
    public const string urlDevGameServer4 = "http://172.16.201.87:8010";

    // Live Server Address
    public const string urlLiveGameServer = "https://game1.liveserver.example";
    /// <summary>
    /// Fixed QA and patch addresses. Being const, their values are copied into any code that reads
    /// them when that code is compiled.
    /// </summary>
    public const string urlQAGameServer = "http://203.0.113.10:8010";
    public const string urlPatchChinaLive = "http://cdn.patchserver.example/patch/aos/live";
    public const string urlPatchChinaAWSLive = "http://cdn.patchserver.example/patch/aos/shen";
    public const string urlPatchChinaQA = "http://cdn.patchserver.example/patch/aos/qa";
    /// <summary>
    /// PatchURL holds the same text as urlPatchChinaLive, and urlPatchServer below starts from
    /// urlPatchChinaLive, so changing the live patch path means changing both constants.
    /// </summary>
    public const string PatchURL = "http://cdn.patchserver.example/patch/aos/live";
    public const string ImageURL = "http://cdn.patchserver.example/game/image/aos/live/image_0";
    /// <summary>
    /// Mutable, unlike the constants above. ProcessLogin writes 120 back into it once all lobby
    /// information is in, which restores this starting value.
    /// </summary>
    public static float PacketTimeOutSecond = 120.0f;
    public static float DummyServerDelayTime = 0.01f;
    /// <summary>
    /// The default game server; it starts with the same text as urlLiveGameServer. GetServerAddress
    /// falls back to it while serverAddresses is null or empty. urlShopServer below copies its
    /// value once when the class initializes, since static initializers run in text order, so a
    /// later assignment here does not move the shop server.
    /// </summary>
    public static string urlGameServer = "https://game1.liveserver.example";
    /// <summary>
    /// Null until SetServerAddresses runs; entries are indexed by SFWServerNode values.
    /// </summary>
    public static string[] serverAddresses = null;
    public static string urlExceptionServer = "http://10.66.220.131:8044";

    // Shop Server Address
    public static string urlShopServer = urlGameServer;

    // Patch Server
    public static string urlPatchServer = urlPatchChinaLive;



    /// <summary>
    /// Always returns ClientVersionCHINA.
    /// </summary>
    public static string ClientVersion
    {
        get {
            return ClientVersionCHINA;

        }
    }
    public const string TapjoySDKKeyGlobalIOS = "YOUR_TAPJOY_SDK_KEY_GLOBAL_IOS";
    public const string TapjoySDKKeyGlobalAOS = "YOUR_TAPJOY_SDK_KEY_GLOBAL_AOS";
    public const string TapjoySDKKeyJapanIOS = "YOUR_TAPJOY_SDK_KEY_JAPAN_IOS";
    public const string TapjoySDKKeyJapanAOS = "YOUR_TAPJOY_SDK_KEY_JAPAN_AOS";
    public const string TapjoySDKKeyTestIOS = "YOUR_TAPJOY_SDK_KEY_TEST_IOS";
    public const string TapjoySDKKeyTestAOS = "YOUR_TAPJOY_SDK_KEY_TEST_AOS";

    public const string TapjoyGCMKeyGlobal = "YOUR_GCM_SENDER_ID_GLOBAL";
    public const string TapjoyGCMKeyJapan = "YOUR_GCM_SENDER_ID_JAPAN";
    // Server commands: each holds its own name, the CMD the server reads.
    public const string ACCEPT_FRIEND = "ACCEPT_FRIEND";
    /// <summary>
    /// Renaming one of these constants leaves the command text unchanged, but editing its string
    /// changes what is sent.
    /// </summary>
    public const string CHECK_DUNGEON_KEY = "CHECK_DUNGEON_KEY";
    public const string CHECK_NICK_NAME = "CHECK_NICK_NAME";
    public const string CHECK_Teldevia_Bind = "CHECK_Teldevia_Bind";
    public const string CLEAR_LOBBY_QUEST = "CLEAR_LOBBY_QUEST";
    public const string CLEAR_TUTORIAL = "CLEAR_TUTORIAL";
    public const string CREATE_ACCOUNT = "CREATE_ACCOUNT";
    public const string CREATURE_TRANSCEND = "CREATURE_TRANSCEND";
    public const string DUNGEON_SWEEP = "DUNGEON_SWEEP";
    public const string EQUIPMENT_AUTO_GRADEUP = "EQUIPMENT_AUTO_GRADEUP";
    public const string EQUIPMENT_COMPOSE = "EQUIPMENT_COMPOSE";
    public const string EQUIPMENT_DIVERT = "EQUIPMENT_DIVERT";
    public const string EQUIPMENT_OPTION_CHANGE = "EQUIPMENT_OPTION_CHANGE";
    public const string EQUIPMENT_SWAP = "EQUIPMENT_SWAP";
    public const string EQUIPMENT_TRANSFORM = "EQUIPMENT_TRANSFORM";
    public const string EQUIPMENT_UNDRESS = "EQUIPMENT_UNDRESS";
    public const string EXPEDITION_RESULT = "EXPEDITION_RESULT";
    public const string GAME_RESULT = "GAME_RESULT";
    public const string GET_ATTACK_TEAM = "GET_ATTACK_TEAM";
    public const string GET_ATTACK_TEAM_PVP = "GET_ATTACK_TEAM_PVP";
    public const string GET_BUY_PAY_START = "GET_BUY_PAY_START";
    public const string GET_CLEAR_LOBBY_QUEST = "GET_CLEAR_LOBBY_QUEST";
    public const string GET_CLEAR_STAGE = "GET_CLEAR_STAGE";
    public const string GET_CLEAR_TUTORIAL = "GET_CLEAR_TUTORIAL";
    public const string GET_CREATURE_BOOK = "GET_CREATURE_BOOK";
    public const string GET_DEFENSE_TEAM_PVP = "GET_DEFENSE_TEAM_PVP";
    public const string GET_EVENT_TABLE = "GET_EVENT_TABLE";
    public const string GET_FRIEND_LIST = "GET_FRIEND_LIST";
    public const string GET_FRIEND_REQ_LIST = "GET_FRIEND_REQ_LIST";
    public const string GET_GRADEUP_MULTI_CREATURE = "GET_GRADEUP_MULTI_CREATURE";
    public const string GET_HIRED_SOLDIER_DECK = "GET_HIRED_SOLDIER_DECK";
    public const string GET_MAIL_INFO = "GET_MAIL_INFO";
    public const string GET_MAIL_LIST = "GET_MAIL_LIST";
    public const string GET_MY_COSTUME_INFO = "GET_MY_COSTUME_INFO";
    public const string GET_MY_CREATURE_INFO = "GET_MY_CREATURE_INFO";
    public const string GET_MY_EQUIPMENT_INFO = "GET_MY_EQUIPMENT_INFO";
    public const string GET_MY_EXPEDITION_INFO = "GET_MY_EXPEDITION_INFO";
    public const string GET_MY_INFO = "GET_MY_INFO";
    public const string GET_MY_ITEM_INFO = "GET_MY_ITEM_INFO";
    public const string GET_MY_MASTERY_INFO = "GET_MY_MASTERY_INFO";
    public const string GET_MY_MONSTER_INFO = "GET_MY_MONSTER_INFO";
    public const string GET_MY_RANKING_INFO_PVP = "GET_MY_RANKING_INFO_PVP";
    public const string GET_MY_READ_SUB_STORY_INFO = "GET_MY_READ_SUB_STORY_INFO";
    public const string GET_MY_SOULGEAR_INFO = "GET_MY_SOULGEAR_INFO";
    public const string GET_PREVIOUS_RANKING_PVP = "GET_PREVIOUS_RANKING_PVP";
    public const string GET_TKIO_INSTALL = "GET_TKIO_INSTALL";
    public const string GET_WHOLE_RANKING_PVP = "GET_WHOLE_RANKING_PVP";
    public const string GRADEUP_CREATURE = "GRADEUP_CREATURE";
    public const string GRADEUP_EQUIPMENT = "GRADEUP_EQUIPMENT";
    public const string GRADEUP_MULTI_CREATURE = "GRADEUP_MULTI_CREATURE";
    public const string LOGIN = "LOGIN";
    public const string LOGIN_ANDROID = "LOGIN_ANDROID";
    public const string LOGOUT = "LOGOUT";
    public const string LOG_EXCEPTION_ERRORS = "LOG_EXCEPTION_ERRORS";
    public const string OPEN_MASTERY = "OPEN_MASTERY";
    public const string READ_MAIL = "READ_MAIL";
    public const string READ_MAIL_ALL = "READ_MAIL_ALL";
    public const string READ_SUB_STORY = "READ_SUB_STORY";
    public const string REBIRTH_CREATURE = "REBIRTH_CREATURE";
    public const string REBIRTH_CREATURE_USE_ITEM = "REBIRTH_CREATURE_USE_ITEM";
    public const string RECV_REWARD_SUB_STORY = "RECV_REWARD_SUB_STORY";
    public const string REQ_ADD_FRIEND = "REQ_ADD_FRIEND";
    public const string REQ_MATCHING_PVP = "REQ_MATCHING_PVP";
    public const string REQ_REGISTER_PVP = "REQ_REGISTER_PVP";
    public const string REQ_REMOVE_FRIEND = "REQ_REMOVE_FRIEND";
    public const string REQ_RESULT_FRIENDLYPVP = "REQ_RESULT_FRIENDLYPVP";
    public const string REQ_SEARCH_FRIEND = "REQ_SEARCH_FRIEND";
    public const string REQ_START_FRIENDLYPVP = "REQ_START_FRIENDLYPVP";
    public const string REQ_START_PVP = "REQ_START_PVP";
    public const string RESET_MASTERY = "RESET_MASTERY";
    public const string ROLLBACK_GRADEUP_CREATURE = "ROLLBACK_GRADEUP_CREATURE";
    public const string RUNE_AUTO_ENCHANT = "RUNE_AUTO_ENCHANT";
    public const string RUNE_SWAP = "RUNE_SWAP";
    public const string RUNE_UNDRESS = "RUNE_UNDRESS";
    public const string SELLECT_GRADEUP_CREATURE = "SELLECT_GRADEUP_CREATURE";
    public const string SELLECT_GRADEUP_MULTI_CREATURE = "SELLECT_GRADEUP_MULTI_CREATURE";
    public const string SEND_MAIL = "SEND_MAIL";
    public const string SET_ATTACK_TEAM = "SET_ATTACK_TEAM";
    public const string SET_ATTACK_TEAM_NAME = "SET_ATTACK_TEAM_NAME";
    public const string SET_DEFENSE_TEAM_PVP = "SET_DEFENSE_TEAM_PVP";
    public const string SET_EQUIPMENT = "SET_EQUIPMENT";
    public const string SET_EQUIPMENT_LIST = "SET_EQUIPMENT_LIST";
    public const string SET_HIRED_SOLDIER = "SET_HIRED_SOLDIER";
    public const string SET_LINE = "SET_LINE";
    public const string SMELT_EQUIPMENT = "SMELT_EQUIPMENT";
    public const string START_EXPEDITION = "START_EXPEDITION";
    public const string START_GAME = "START_GAME";
    public const string START_GAME_2ND = "START_GAME_2ND";
    public const string SUBSENARIO_RESULT = "SUBSENARIO_RESULT";
    public const string SUMEXP_CREATURE = "SUMEXP_CREATURE";
    public const string TAKE_CREATURE = "TAKE_CREATURE";
    public const string TRANSCEND_EQUIPMENT = "TRANSCEND_EQUIPMENT";
    public const string UNLOCK_POTENTIAL = "UNLOCK_POTENTIAL";
    public const string UPDATE_DAILY_DATA = "UPDATE_DAILY_DATA";
    public const string UPDATE_FRIEND_MERCENARY = "UPDATE_FRIEND_MERCENARY";
    public const string UPDATE_STAMINA_TIME = "UPDATE_STAMINA_TIME";
    public const string UPGRADE_POTENTIAL_SLOT = "UPGRADE_POTENTIAL_SLOT";
    public const string VISIT_FRIEND = "VISIT_FRIEND";

    /// <summary>
    /// Picks the address for a server node, with two fallbacks tried in order before the direct
    /// index.
    /// </summary>
    public static string GetServerAddress(SFWServerNode serverNode)
    {
        // A null or empty list falls back to urlGameServer.
        if (serverAddresses == null || serverAddresses.Length <= 0)
            return urlGameServer;

        // A node past the end of the list, or None, gets the first entry. After SetServerAddresses
        // the list has one entry, so every node, including node 0, resolves to index 0.
        if (serverAddresses.Length <= (short)serverNode || serverNode == SFWServerNode.None)
            return serverAddresses[0];

        return serverAddresses[(short)serverNode];
    }

    /// <summary>
    /// Holds the already formatted chat address; it is null until the setter runs.
    /// </summary>
    private static string _urlChatServer;
    public static string urlChatServer
    {
        get
        {
            return _urlChatServer;
        }
        set
        {
            // The stored text is the assigned base plus "/socket.io/", so assigning "X" reads back
            // as "X/socket.io/". Assigning a value that already ends in that path would add it
            // twice.
            _urlChatServer = string.Format("{0}/socket.io/", value);

        }
    }
    /// <summary>
    /// Always returns true.
    /// </summary>
    public static bool IsNeedPatchServerNodeAddresses()
    {
        return true;
    }

    /// <summary>
    /// Replaces any earlier list with a one-entry array holding urlLiveGameServer, so
    /// GetServerAddress then returns the live address for every node.
    /// </summary>
    public static void SetServerAddresses()
    {
        serverAddresses = new string[1];
        serverAddresses[0] = urlLiveGameServer;
    }
}

/// <summary>
/// Groups a command name, its packet object and the WWWOnPacket callback to run on completion.
/// </summary>
public class RetrySendPacketInfo
{
    public string cmd;
    public object packetObject;
    public WWWOnPacket onCompleteFunc;
}
