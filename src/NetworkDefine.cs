using UnityEngine;

public static class NetworkDefine
{
    public const string ClientVersionGlobal = "1.66.7";
    public const string ClientVersionJAPAN = "1.17.1";
    public const string ClientVersionCHINA = "1.68.1";

    // Dev Server Address
    public const string urlDevGameServer = "http://172.16.201.218:8010";
    public const string urlDevGameServer2 = "http://172.16.201.231:8010";
    public const string urlDevGameServer3 = "http://172.16.201.232:8010";
    public const string urlDevGameServer4 = "http://172.16.201.87:8010";

    // Live Server Address
    public const string urlLiveGameServer = "https://game1.liveserver.example";
    public const string urlQAGameServer = "http://203.0.113.10:8010";
    public const string urlPatchChinaLive = "http://cdn.patchserver.example/patch/aos/live";
    public const string urlPatchChinaAWSLive = "http://cdn.patchserver.example/patch/aos/shen";
    public const string urlPatchChinaQA = "http://cdn.patchserver.example/patch/aos/qa";
    public const string PatchURL = "http://cdn.patchserver.example/patch/aos/live";
    public const string ImageURL = "http://cdn.patchserver.example/game/image/aos/live/image_0";
    public static float PacketTimeOutSecond = 120.0f;
    public static float DummyServerDelayTime = 0.01f;
    public static string urlGameServer = "https://game1.liveserver.example";
    public static string[] serverAddresses = null;
    public static string urlExceptionServer = "http://10.66.220.131:8044";

    // Shop Server Address
    public static string urlShopServer = urlGameServer;

    // Patch Server
    public static string urlPatchServer = urlPatchChinaLive;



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
    public static string GetServerAddress(SFWServerNode serverNode)
    {
        if (serverAddresses == null || serverAddresses.Length <= 0)
            return urlGameServer;

        if (serverAddresses.Length <= (short)serverNode || serverNode == SFWServerNode.None)
            return serverAddresses[0];

        return serverAddresses[(short)serverNode];
    }

    private static string _urlChatServer;
    public static string urlChatServer
    {
        get
        {
            return _urlChatServer;
        }
        set
        {
            _urlChatServer = string.Format("{0}/socket.io/", value);

        }
    }
    public static bool IsNeedPatchServerNodeAddresses()
    {
        return true;
    }

    public static void SetServerAddresses()
    {
        serverAddresses = new string[1];
        serverAddresses[0] = urlLiveGameServer;
    }
}

public class RetrySendPacketInfo
{
    public string cmd;
    public object packetObject;
    public WWWOnPacket onCompleteFunc;
}
