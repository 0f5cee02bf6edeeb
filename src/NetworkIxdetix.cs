using System.Security.Cryptography;
using System.Text;
using System;

class NetworkIxdetix
{
    private bool isUserDefaultIxdetix = true;

    private NetworkIxdetix() { }
    private static readonly NetworkIxdetix _instance = new NetworkIxdetix();
    public static NetworkIxdetix instance
    {
        get { return _instance; }
    }

    public void SetDefaultIxdetix()
    {
        isUserDefaultIxdetix = true;
    }

    public void MakeIxdetix(string cIxdetix, string sIxdetix)
    {
        isUserDefaultIxdetix = false;
        SecureDataManager.GenerateIxdetix(cIxdetix, sIxdetix);
    }

    public string IxdetixString(string inputString, bool isForceDefaultIxdetix = false)
    {
        byte[] inputBytes = Encoding.UTF8.GetBytes(inputString);
        RijndaelManaged rijn = new RijndaelManaged();
        rijn.KeySize = 256;
        rijn.BlockSize = 128;

        bool isDefaultIxdetix = isUserDefaultIxdetix;

        if (isForceDefaultIxdetix == true)
        {
            isDefaultIxdetix = true;
        }

        rijn.Key = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptKey(isDefaultIxdetix));
        rijn.Mode = CipherMode.CBC;
        rijn.Padding = PaddingMode.PKCS7;
        rijn.IV = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptIV(isDefaultIxdetix));

        ICryptoTransform cryptor = rijn.CreateEncryptor();
        byte[] resultBytes = cryptor.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
        return Convert.ToBase64String(resultBytes, 0, resultBytes.Length);
    }

    public string BanderoIxdetixString(string inputString, bool isForceDefaultIxdetix = false)
    {
        byte[] inputBytes = Convert.FromBase64String(inputString);
        RijndaelManaged rijn = new RijndaelManaged();

        bool isDefaultIxdetix = isUserDefaultIxdetix;

        if (isForceDefaultIxdetix == true)
        {
            isDefaultIxdetix = true;
        }

        rijn.KeySize = 256;
        rijn.BlockSize = 128;
        rijn.Key = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptKey(isDefaultIxdetix));
        rijn.Mode = CipherMode.CBC;
        rijn.Padding = PaddingMode.PKCS7;
        rijn.IV = Encoding.UTF8.GetBytes(SecureDataManager.GetNetworkCryptIV(isDefaultIxdetix));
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
            sBuilder.Append(b.ToString("x2").ToLower());
        }
        return sBuilder.ToString();
    }

}
