/*
 * Encrypts and decrypts strings as Base64 AES text, and hashes strings with MD5, through one
 * shared instance. The key and IV come from SecureDataManager. The default pair is used until
 * MakeKey generates a pair from a client code and a server code, and again after SetDefaultKey.
 * Any single call can force the default pair with isForceDefaultKey.
 */
using System.Security.Cryptography;
using System.Text;
using System;

class NetworkCrypt
{
    /// <summary>
    /// True selects the default key pair. MakeKey clears it and SetDefaultKey sets it.
    /// </summary>
    private bool isUserDefaultKey = true;

    private NetworkCrypt() { }
    private static readonly NetworkCrypt _instance = new NetworkCrypt();
    public static NetworkCrypt instance
    {
        get { return _instance; }
    }

    public void SetDefaultKey()
    {
        isUserDefaultKey = true;
    }

    public void MakeKey(string clientCode, string serverCode)
    {
        isUserDefaultKey = false;
        SecureDataManager.GenerateKey(clientCode, serverCode);
    }

    public string EncryptString(string inputString, bool isForceDefaultKey = false)
    {
        byte[] inputBytes = Encoding.UTF8.GetBytes(inputString);
        // Rijndael with a 128-bit block is AES. With KeySize 256, the key string must encode to 32
        // UTF-8 bytes and the IV string to 16, or assigning them throws.
        RijndaelManaged rijn = new RijndaelManaged();
        rijn.KeySize = 256;
        rijn.BlockSize = 128;

        bool isDefaultKey = isUserDefaultKey;

        if (isForceDefaultKey == true)
        {
            isDefaultKey = true;
        }

        rijn.Key = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptKey(isDefaultKey));
        rijn.Mode = CipherMode.CBC;
        rijn.Padding = PaddingMode.PKCS7;
        rijn.IV = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptIV(isDefaultKey));

        ICryptoTransform cryptor = rijn.CreateEncryptor();
        // PKCS7 always adds padding, so the output is the next multiple of 16 above the input
        // length. Empty input gives 16 bytes (24 Base64 characters), and 20 bytes give 32 (44
        // characters).
        byte[] resultBytes = cryptor.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
        return Convert.ToBase64String(resultBytes, 0, resultBytes.Length);
    }

    public string DecryptString(string inputString, bool isForceDefaultKey = false)
    {
        // Input must be Base64 made by EncryptString with the same key choice. Bad Base64 throws
        // FormatException, and a wrong key typically fails on the padding with
        // CryptographicException.
        byte[] inputBytes = Convert.FromBase64String(inputString);
        RijndaelManaged rijn = new RijndaelManaged();

        bool isDefaultKey = isUserDefaultKey;

        if (isForceDefaultKey == true)
        {
            isDefaultKey = true;
        }

        rijn.KeySize = 256;
        rijn.BlockSize = 128;
        rijn.Key = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptKey(isDefaultKey));
        rijn.Mode = CipherMode.CBC;
        rijn.Padding = PaddingMode.PKCS7;
        rijn.IV = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptIV(isDefaultKey));
        ICryptoTransform decryptor = rijn.CreateDecryptor();
        byte[] resultBytes = decryptor.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
        return Encoding.UTF8.GetString(resultBytes);
    }

    public string GetMD5Hash(string originString)
    {
        StringBuilder sBuilder = new StringBuilder();
        byte[] bytes = Encoding.UTF8.GetBytes(originString);
        byte[] encodeBytes = new MD5CryptoServiceProvider().ComputeHash(bytes);
        foreach (var b in encodeBytes)
        {
            // Each byte becomes two lowercase hex digits, so the result is always 32 characters
            // long.
            sBuilder.Append(b.ToString("x2").ToLower());
        }
        return sBuilder.ToString();
    }

}
