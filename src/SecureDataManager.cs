using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The keys of the network and local encryption. The default network key and IV are used until
/// a login hands over the session codes: GenerateKey makes the session key and IV from the
/// client's login code and the server's code. All values here are this project's own.
/// </summary>
public static class SecureDataManager
{
    private const string DefaultNetworkKey = "k7Qm2Vx9Lp4Rt8Wz1Nc6Hb3Jd5Gf0Sa4";
    private const string DefaultNetworkIV = "Ue4Yo7Pi2Mq9Xl1C";
    private const string LocalCryptKey = "Zr5Tn8Kw3Bv6Qh1Ly4Fs7Dj0Gm2Xc9Pe";
    private const string LocalCryptIV = "Aw3Es6Rd9Tf2Yg5H";
    private const string IDKeyStart = "100000";
    private const string IDKeyEnd = "999999";

    private static string sessionNetworkKey = DefaultNetworkKey;
    private static string sessionNetworkIV = DefaultNetworkIV;

    public static string xigncodeCookie = string.Empty;

    /// <summary>
    /// The session key is the MD5 hex of client code then server code (32 characters, an AES-256
    /// key); the IV is the first 16 characters of the MD5 hex of server code then client code.
    /// </summary>
    public static void GenerateKey(string clientCode, string serverCode)
    {
        sessionNetworkKey = MD5Hex(clientCode + serverCode);
        sessionNetworkIV = MD5Hex(serverCode + clientCode).Substring(0, 16);
    }

    public static string GetNetworkCryptKey(bool isDefault)
    {
        return isDefault ? DefaultNetworkKey : sessionNetworkKey;
    }

    public static string GetNetworkCryptIV(bool isDefault)
    {
        return isDefault ? DefaultNetworkIV : sessionNetworkIV;
    }

    public static string GetCryptKey()
    {
        return LocalCryptKey;
    }

    public static string GetCryptIV()
    {
        return LocalCryptIV;
    }

    public static string GetIDKeyStart()
    {
        return IDKeyStart;
    }

    public static string GetIDKeyEnd()
    {
        return IDKeyEnd;
    }

    private static string MD5Hex(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
