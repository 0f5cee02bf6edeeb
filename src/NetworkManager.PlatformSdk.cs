/*
 * Platform sign-in and payment glue on NetworkManager. After sign-in, SendCheckCertification posts
 * the signature to the game server. OnCheckCertification checks the reply, derives uid and siteID
 * from the returned site user ID, reports the install for tracking and sends the login. Other
 * members forward account, purchase, funnel and bulletin events to the Call bridge methods.
 * OnGetBuyCashAnd and GetBuyCash ask again for a bought item on a five-second timer.
 */
using UnityEngine;
using System;
using Shared;

public partial class NetworkManager : UnityEngine.MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Matches the shape of _Send: a URL, a packet object and its completion callback.
    /// </summary>
    private delegate bool Send(string url, object packetObject, WWWOnPacket onCompleteFunc);

    #endregion // Fields

    #region Methods

    public void TakeUserFeedback()
    {
        CallEnterUserCenter();
    }

    /// <summary>
    /// Returns "1" when there is no login result yet or its loginType is "1", otherwise "0". The
    /// value is passed as the guest flag to every bridge call here.
    /// </summary>
    public string GetTELDEVIAGuestNumber()
    {
        if (teldeviaLoginResult == null)
        {
            return "1";
        }
        if (teldeviaLoginResult.loginType.CompareTo("1") == 0)
        {
            return "1";
        }
        return "0";
    }

    public TELDEVIALoginResult GetTELDEVIAData()
    {
        return teldeviaLoginResult;
    }

    public void UpdatePlayerLevel(string dataType, string level, string userID, string nickName)
    {
        // Forwards userID and the current uid field side by side, with the guest flag, to the
        // account bridge call.
        CallOnCreateAccount(dataType, level, userID, uid, GetTELDEVIAGuestNumber(), nickName);
    }

    public void SendCheckCertification(string sign)
    {
        Debug.Log("SendCheckCertification");

        Packet_CHECK_CERTIFICATION packet = new Packet_CHECK_CERTIFICATION();
        packet.platfom_type = NetworkManager.TELDEVIA_CHANNEL_ID;
        packet.cert_key = sign;
        packet.appid = NetworkManager.TELDEVIA_APPID;
        // The login key is stored encrypted and is decrypted with SecureDataManager's general key
        // and IV, not with NetworkCrypt's network key.
        packet.game_loginkey = UtilFunc.DecryptString("OoclL7yTUOw8JZyrqNqSmwjL/XKfQj9dyzA9IbR1itrTfYgXwQC9XmlgzpaWj9ci", SecureDataManager.GetCryptKey(), SecureDataManager.GetCryptIV());

        // The reply is handled by OnCheckCertification.
        _Send(NetworkDefine.urlGameServer, packet, OnCheckCertification);
    }

    void OnCheckCertification(string postString, string responseString)
    {
        Debug.Log("OnCheckCertification");

        // The posted JSON is turned back into the request packet, which ParseRecievePacket takes
        // together with the reply text.
        Packet_CHECK_CERTIFICATION packetPostData = UtilFunc.JsonDeserialize<Packet_CHECK_CERTIFICATION>(postString);
        Result_CHECK_CERTIFICATION result = ParseRecievePacket<Result_CHECK_CERTIFICATION>(packetPostData, responseString);

        // Each failure below shows an alarm and reopens the touch prompt, and nothing further is
        // sent.
        if (result.ERROR != 0)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            TitleGUI_CN titleGUI = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
            titleGUI.ReopenWindow();
            return;
        }

        if (string.IsNullOrEmpty(result.site_user_id))
        {
            AlarmManager.instance.AlarmClientMessage("Invalid userID", null, false);
            TitleGUI_CN titleGUI = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
            titleGUI.ReopenWindow();
            return;
        }

        // 유저가 없는 경우
        if (result.site_user_id.CompareTo("0") == 0)
        {
            AlarmManager.instance.AlarmClientMessage("Unknown userID", null, false);
            TitleGUI_CN titleGUI = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
            titleGUI.ReopenWindow();
            return;
        }

        // 웹에 저장되어 있는 유저고유 아이디
        if (result.site_user_id.Contains("_"))
        {
            // Keeps everything after the first underscore. For "ab_123_x", Split('_')[0] is "ab"
            // with length 2, so Substring(3) gives "123_x". siteID keeps the full value.
            instance.uid = result.site_user_id.Substring(result.site_user_id.Split('_')[0].Length + 1);
        }
        else
        {
            instance.uid = result.site_user_id;
        }

        instance.siteID = result.site_user_id;
        CallSetUID(instance.uid);

        // Builds the install report from the tracking JSON for the channel, then stamps it with
        // the tracking app ID and the site user ID. Its reply handler is empty, and the login is
        // sent right after without waiting for that reply.
        string retStr = Tracking.Instance.GetJSONObjectinfo(NetworkManager.TELDEVIA_CHANNEL_ID);
        Packet_GET_TKIO_INSTALL getTKIOInstallPacket = UtilFunc.JsonDeserialize<Packet_GET_TKIO_INSTALL>(retStr);
        getTKIOInstallPacket.appid = NetworkManager.TELDEVIA_TRACKING_ID;
        getTKIOInstallPacket.site_user_id = result.site_user_id;
        _Send(NetworkDefine.urlGameServer, getTKIOInstallPacket, SendTrackingInstall);

        // Logs in with siteID, the full site user ID.
        SendLogin("device_id", instance.siteID, string.Empty);
    }

    public void SendTrackingInstall(string postString, string responseString)
    {
    }

    public void OnCreateNicknameGUI(string nickname, bool isSelectMale)
    {
        // An invalid nickname returns here with the nickname window still open.
        if (GameRule.instance.VerifyNickName(nickname) == false)
        {
            return;
        }

        GUIManager.instance.CloseWindow(WindowType.MakeNickname);
        NetworkManager.instance.SendCreateAccount(nickname, instance.siteID, string.Empty, isSelectMale);
    }

    private void ExcuteReserveLocalPush(int localPushID, string pushMessage, int delayTime)
    {
        
    }

    private void ExcuteCancelLocalPush(int reserveId)
    {
        
    }

    private void CancelAllLocalPush()
    {
        

    }

    public void OnReceiveLocalNotification(string msg)
    {
        MessageBoxManager.instance.toastMessageBox.OpenWindow(msg);
    }

    public void OnTryPurchase(string shopCode, string orderNumber, string tsicburl,
        string pitemid = "", string poid = "", string product_id = "", string cusinfo = "")
    {
        // The shop code arrives as hex text and is parsed before the lookup.
        int shop_code = DataFunc.ConvertHexU32(shopCode);
        ShopData shopData = ShopDataManager.GetData(shop_code);

        if (shopData == null)
            return;

        CashPriceTable cashPriceTable = CashPriceTableManager.GetDataWithValue(0, shopData.cashPrice);

        // The price goes to the bridge in hundredths: a cny of 6 gives 600, passed both as a
        // number and as text.
        int cashAmount = cashPriceTable.cny * 100;
        CallOnTryPurchase(LordUserManager.instance.lordData.lordID.ToString(), uid, GetTELDEVIAGuestNumber(), orderNumber, cashAmount, cashAmount.ToString(), product_id, shopData.name, tsicburl, pitemid, poid, cusinfo);

        // Skipped on the inspect server. Otherwise the charge request gets the cny price and five
        // times it, so a cny of 6 gives 6 and 30.
        if (GameConfig.instance.isInspectServer == false)
        {
            TDGAVirtualCurrency.OnChargeRequest(orderNumber, shopData.name, cashPriceTable.cny, ShopManager.instance.GetCurrencyCode(), cashPriceTable.cny * 5, TELDEVIA_CHANNEL_ID);
        }
    }

    public void RecordFunnel(string funnelName)
    {
        if (GameApp.instance == null)
        {
            return;
        }
        // Funnel steps are recorded only in the lobby or a dungeon, and only with a login result
        // that carries a non-empty ID.
        if (GameApp.instance.gameSceneType != GameSceneType.Lobby && GameApp.instance.gameSceneType != GameSceneType.Dungeon)
        {
            return;
        }

        if (teldeviaLoginResult == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(teldeviaLoginResult.teldeviaID))
        {
            return;
        }

        CallTELDEVIADataKitStep(teldeviaLoginResult.teldeviaID, uid, GetTELDEVIAGuestNumber(), funnelName);
    }


    public bool NorneVan()
    {
        return false;
    }

    public bool RenradorManse()
    {
        if (GameConfig.instance.isRenradorManse != 0)
        {
            return false;
        }

        return false;
    }

    public void DisplayBulletin()
    {
        // Invoke finds the method by its name, so CallDisplayBulletin must keep that exact name on
        // this component. It runs half a second later.
        Invoke("CallDisplayBulletin", 0.5f);
    }

    #endregion

    public void OnGetBuyCashAnd(string message)
    {
        // Unlocks first, so giving up or any other message leaves sending open.
        PacketLockManager.instance.isAllPacketLock = false;

        // A message of "1" schedules GetBuyCash in 5 seconds and locks packets, as long as
        // requestLateLevel is at most 5. Counting from 0, that allows six retries, and the seventh
        // "1" resets the counter and gives up. Any other message resets the counter.
        if (message.Equals("1"))
        {
            if (requestLateLevel <= 5)
            {
                Invoke("GetBuyCash", 5f);
                Debug.Log("5秒延时请求");
                PacketLockManager.instance.isAllPacketLock = true;
                requestLateLevel += 1;
            }
            else
            {
                requestLateLevel = 0;
                Debug.Log("获取物品请求超时");
            }
        }
        else
        {
            requestLateLevel = 0;
        }
    }

    public void GetBuyCash()
    {
        // Called by name from Invoke, so its name must stay as it is. It releases the lock taken
        // when the retry was scheduled, then asks the shop again with the saved shop code and
        // order number.
        PacketLockManager.instance.isAllPacketLock = false;
        instance.ShopGetBuyCash(saveShopCode, saveOrderNumber);
    }
}
