/*
 * Sends an encrypted, deflate-compressed POST body to one URL through Unity's WWW and passes the
 * decrypted reply string to a callback, or downloads a texture from the same URL. Each request
 * coroutine stores its WWW in a shared field, and a matching timeout coroutine races it. Whichever
 * finishes first goes through the callback helper, which disposes and nulls the field, so the
 * other sees null and exits. PostAsync locks the command when it starts, and PacketCallback
 * unlocks it using the ERROR parsed from the reply. Failures become JSON strings carrying the
 * command and an error code.
 */
using UnityEngine;
using System.Collections;
using Shared;
using System.Collections.Generic;
using Ionic.Zlib;
using System;

public class NetworkRequester
{
    /// <summary>
    /// Shared by a request coroutine and its timeout coroutine; null means the request was already
    /// completed or timed out.
    /// </summary>
    private WWW www;
    private string _URL;

    public NetworkRequester(string url)
    {
        _URL = url;
    }
    private static string _DATE = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
    private string _UnpackToString(byte[] responseData)
    {
        string unpackStr = DeflateStream.UncompressString(responseData);
        return unpackStr;
    }

    public IEnumerator PostAsync(long lordIdx, PacketCmd packetCMD, string postString, WWWOnPacket callBack)
    {
        // Released in PacketCallback, using the ERROR value parsed from whatever reply string is
        // delivered.
        PacketLockManager.instance.Lock(packetCMD.CMD);

        // packet encrypt
        bool isUserDefaultEncryptKey = false;
        // Only LOG_EXCEPTION_ERRORS sets the default-key flag when encrypting.
        if (packetCMD.CMD.CompareTo("LOG_EXCEPTION_ERRORS") == 0)
        {
            isUserDefaultEncryptKey = true;
        }
        string encString = NetworkCrypt.instance.EncryptString(postString, isUserDefaultEncryptKey);

        // packet compress
        byte[] postBytes = DeflateStream.CompressString(encString);

        Dictionary<string, string> header = new Dictionary<string, string>();
        header["Accept"] = "application/json";
        header["Accept-Charset"] = "utf-8";
        header["Accept-Encoding"] = "deflate";
        header["user_index"] = lordIdx.ToString();

        // WWW 
        bool isLoginPacket = false;
        double loginTime = 0;
        // For login commands, elapsed seconds are reported as latency; a start at 100.0 and
        // completion at 100.35 reports 0.35.
        if (packetCMD.CMD.CompareTo("LOGIN") == 0 ||
            packetCMD.CMD.CompareTo("LOGIN_ANDROID") == 0)
        {
            isLoginPacket = true;
        }

        if (isLoginPacket)
            loginTime = GameRule.totalSecond;

        www = new UnityEngine.WWW(_URL, postBytes, header);
        yield return www;

        if (isLoginPacket)
            GameStatistics.instance.LoginRatency((float)(GameRule.totalSecond - loginTime));

        // The timeout may have fired during the yield and already delivered an error; stopping
        // here prevents a second callback.
        if (www == null)
            yield break;

        string responseString = string.Empty;

        if (www.error == null)
        {
            try
            {
                responseString = _UnpackToString(www.bytes); // response encrypted string
                responseString = NetworkCrypt.instance.DecryptString(responseString);
            }
            catch
            {
                // A failure while decompressing or decrypting is reported as error 5001, in the
                // same CMD/ERROR JSON form so the caller can parse it.
                responseString = "{\"CMD\":\"" + packetCMD.CMD + "\", \"ERROR\":" + 5001 + "}";
            }
        }
        else
        {
            responseString = "{\"CMD\":\"" + packetCMD.CMD + "\", \"ERROR\":" + ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}";
        }
        PacketCallback(callBack, postString, responseString);
    }

    public IEnumerator PostTimeOut(string packetName, string postString, WWWOnPacket callBack)
    {
        yield return new WaitForSeconds(NetworkDefine.PacketTimeOutSecond);
        if (www == null)
            yield break;

        // Reached only if the request is still pending after PacketTimeOutSecond; clearing the
        // field in PacketCallback makes the request coroutine stop.
        string responseString = "{\"CMD\":\"" + packetName + "\", \"ERROR\":" + 20003 + "}";
        PacketCallback(callBack, postString, responseString);
    }

    private void PacketCallback(WWWOnPacket callBack, string postString, string responseString)
    {
        www.Dispose();
        www = null;

        // The command to unlock is read from the original post JSON, not from the reply.
        PacketCmd packetPostData = UtilFunc.JsonDeserialize<PacketCmd>(postString);

        ResultPacket result = NetworkManager.ParseRecievePacket<ResultPacket>(packetPostData, responseString);
        PacketLockManager.instance.Unlock(packetPostData.CMD, result.ERROR);

        callBack(postString, responseString);
    }

    public IEnumerator Post(string postString, WWWOnPacket callBack)
    {
        string encString = NetworkCrypt.instance.EncryptString(postString);
        byte[] postBytes = DeflateStream.CompressString(encString);

        // Sends no custom headers; a network error is reported with CMD "ERROR" and code 503.
        www = new UnityEngine.WWW(_URL, postBytes);
        yield return www;

        string responseString = string.Empty;
        if (www.error == null)
        {
            responseString = _UnpackToString(www.bytes);
            responseString = NetworkCrypt.instance.DecryptString(responseString);
        }
        else
        {
            responseString = "{\"CMD\":\"ERROR\", \"ERROR\":" + 503 + "}";
        }
        PacketCallback(callBack, postString, responseString);
    }

    public IEnumerator DownloadImage(string imageName, WWWOnTexture callBack)
    {
        www = new UnityEngine.WWW(_URL);
        yield return www;

        if (www == null)
        {
            yield break;
        }
        DownloadTextureCallback(callBack, imageName, www.texture);
    }

    private void DownloadTextureCallback(WWWOnTexture callBack, string imageName, Texture2D downloadTexture)
    {
        www.Dispose();
        www = null;

        callBack(imageName, downloadTexture);
    }

    public IEnumerator PostDownloadTimeOut(WWWOnTexture callBack, string imageName)
    {
        yield return new WaitForSeconds(NetworkDefine.PacketTimeOutSecond);
        if (www == null)
            yield break;

        // A timeout delivers a null texture, so texture callbacks must accept null.
        DownloadTextureCallback(callBack, imageName, null);
    }
}
