// Stand-in for the Unity engine (not a rebuilt engine): the application's folders and
// settings on this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public static class Application
    {
        static string persistentPath;

        /// <summary>A folder the stand-in creates beside the binaries, unless set otherwise.</summary>
        public static string persistentDataPath
        {
            // Created beside the binaries here, unlike Unity, where the platform gives this folder
            // and the property is read-only.
            get
            {
                if (persistentPath == null)
                    persistentPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        /// <summary>
        /// A settable field fixed at English here, unlike Unity, where it is read-only and reports
        /// the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>
        /// Only logs here; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                foreach (System.Net.IPAddress a in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                    if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        return a.ToString();
                return "127.0.0.1";
            }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(); }
        }
    }
}
