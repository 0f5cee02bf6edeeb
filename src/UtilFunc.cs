using System;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using Shared;

/// <summary>
/// Helpers used all over the game: JSON, encryption of local strings.
/// </summary>
public static class UtilFunc
{
    static UtilFunc()
    {
        // An ERROR kept as ErrorCodes travels as its number.
        JsonMapper.RegisterImporter<int, ErrorCodes>(value => value);
        JsonMapper.RegisterExporter<ErrorCodes>((code, writer) => writer.Write((int)code));
    }

    public static string JsonSerialize(object value)
    {
        return JsonMapper.ToJson(value);
    }

    public static T JsonDeserialize<T>(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    /// <summary>
    /// AES-256-CBC of the UTF-8 text with the given key and IV, as Base64.
    /// </summary>
    public static string EncryptString(string text, string key, string iv)
    {
        using (Aes aes = CreateAes(key, iv))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] input = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
        }
    }

    /// <summary>
    /// Reverses EncryptString. Text that was not made with this key and IV gives an empty string.
    /// </summary>
    public static string DecryptString(string text, string key, string iv)
    {
        try
        {
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] input = Convert.FromBase64String(text);
                return new UTF8Encoding(false, true).GetString(decryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private static Aes CreateAes(string key, string iv)
    {
        Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = Encoding.UTF8.GetBytes(iv);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}
