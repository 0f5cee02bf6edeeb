// Stand-in for the game's server, not a rebuilt server: it answers each command with the reply set for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Ionic.Zlib;

/// <summary>
/// An HTTP listener on 127.0.0.1 that speaks the game's packet format: the body is deflated
/// (DotNetZip) Base64 of AES-256-CBC (PKCS7) JSON, keyed by SecureDataManager. The reply for a CMD
/// is the one set by SetReply, else replies/&lt;CMD&gt;.json, else {"CMD":…,"ERROR":0}; CMD and
/// packet_no are copied from the request. A request is read with the session keys (made from a
/// LOGIN / LOGIN_ANDROID request's login_code and its ERROR 0 reply's server_code) or the default
/// keys, and answered with the keys it came with: a request sent before the login may arrive after
/// it. Requests are handled one at a time.
/// </summary>
public class GameServer : IDisposable
{
    static readonly JsonSerializerOptions writeOptions =
        new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly object gate = new object();
    readonly Dictionary<string, string> replies = new Dictionary<string, string>();
    readonly List<string> requests = new List<string>();
    readonly string repliesFolder;
    HttpListener listener;
    Thread loop;

    // Touched only by the loop thread: the keys of the last login (null before one), and the
    // game's current keys, as its last request other than LOG_EXCEPTION_ERRORS showed them.
    string sessionKey, sessionIV;
    string key = SecureDataManager.GetNetworkCryptKey(true);
    string iv = SecureDataManager.GetNetworkCryptIV(true);

    /// <summary>Port 0 picks a free port; repliesFolder defaults to "replies" beside the binaries.</summary>
    public GameServer(int port = 8010, string repliesFolder = null)
    {
        Port = port != 0 ? port : FreePort();
        this.repliesFolder = repliesFolder ?? Path.Combine(AppContext.BaseDirectory, "replies");
    }

    public int Port { get; }

    public string Url
    {
        get { return "http://127.0.0.1:" + Port; }
    }

    /// <summary>Where each answered CMD (and each refused request) is logged; null logs nothing.</summary>
    public TextWriter Log { get; set; }

    /// <summary>Every decrypted request JSON, in arrival order (a copy).</summary>
    public IReadOnlyList<string> Requests
    {
        get { lock (gate) return requests.ToArray(); }
    }

    /// <summary>Forgets the requests recorded so far.</summary>
    public void ClearRequests()
    {
        lock (gate) requests.Clear();
    }

    /// <summary>Answers cmd with json (a JSON object) instead of replies/&lt;cmd&gt;.json.</summary>
    public void SetReply(string cmd, string json)
    {
        if (!(JsonNode.Parse(json) is JsonObject))
            throw new ArgumentException("The reply must be a JSON object.", nameof(json));
        lock (gate) replies[cmd] = json;
    }

    public void Start()
    {
        if (listener != null)
            return;
        listener = new HttpListener();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        HttpListener l = listener;
        loop = new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" };
        loop.Start();
    }

    public void Stop()
    {
        if (listener == null)
            return;
        listener.Close();
        loop.Join(TimeSpan.FromSeconds(5));
        listener = null;
        loop = null;
    }

    public void Dispose()
    {
        Stop();
    }

    void Loop(HttpListener l)
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = l.GetContext(); }
            catch (Exception) { return; } // stopped
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Log?.WriteLine("GameServer: 500 " + e.Message);
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }
    }

    void Handle(HttpListenerContext context)
    {
        MemoryStream body = new MemoryStream();
        context.Request.InputStream.CopyTo(body);

        string cipherText = null;
        try { cipherText = DeflateStream.UncompressString(body.ToArray()); } catch (Exception) { }

        // The session keys first, then the default keys (the game goes back to them before
        // GET_SERVER_INFO and LOGIN, and sends LOG_EXCEPTION_ERRORS with them).
        string usedKey = sessionKey, usedIV = sessionIV;
        string text = sessionKey == null ? null : Decrypt(cipherText, sessionKey, sessionIV);
        if (text == null)
        {
            usedKey = SecureDataManager.GetNetworkCryptKey(true);
            usedIV = SecureDataManager.GetNetworkCryptIV(true);
            text = Decrypt(cipherText, usedKey, usedIV);
        }
        if (text == null)
        {
            Log?.WriteLine("GameServer: 400 (a request that cannot be decrypted)");
            context.Response.StatusCode = 400;
            return;
        }
        lock (gate) requests.Add(text);

        JsonObject request = (JsonObject)JsonNode.Parse(text);
        string cmd = request["CMD"].GetValue<string>();
        if (cmd != "LOG_EXCEPTION_ERRORS")
        {
            // The game reads the reply with the keys it sent with; LOG_EXCEPTION_ERRORS always goes
            // with the default keys and its reply is read with the game's current ones.
            key = usedKey;
            iv = usedIV;
        }

        JsonObject reply = FindReply(cmd);
        reply["CMD"] = cmd;
        if (request.ContainsKey("packet_no"))
            reply["packet_no"] = request["packet_no"]?.DeepClone();
        string replyText = reply.ToJsonString(writeOptions);
        byte[] replyBytes = DeflateStream.CompressString(Encrypt(replyText, key, iv));

        if ((cmd == "LOGIN" || cmd == "LOGIN_ANDROID") && ErrorOf(reply) == 0 && reply["server_code"] != null)
        {
            // What the game does on this reply: session keys from login_code and server_code.
            JsonNode serverCode = reply["server_code"];
            SecureDataManager.GenerateKey(
                request["login_code"]?.GetValue<string>() ?? string.Empty,
                serverCode.GetValueKind() == JsonValueKind.String ? serverCode.GetValue<string>() : serverCode.ToJsonString());
            key = sessionKey = SecureDataManager.GetNetworkCryptKey(false);
            iv = sessionIV = SecureDataManager.GetNetworkCryptIV(false);
            Log?.WriteLine("GameServer: " + cmd + " (session keys from now on)");
        }
        else
            Log?.WriteLine("GameServer: " + cmd);
        context.Response.StatusCode = 200;
        context.Response.ContentType = "application/octet-stream";
        context.Response.ContentLength64 = replyBytes.Length;
        context.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
    }

    JsonObject FindReply(string cmd)
    {
        string json;
        lock (gate) replies.TryGetValue(cmd, out json);
        string file = Path.Combine(repliesFolder, cmd + ".json");
        if (json == null && cmd.Length > 0 && cmd.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && File.Exists(file))
            json = File.ReadAllText(file);
        if (json == null)
            return new JsonObject { ["CMD"] = cmd, ["ERROR"] = 0 };
        return (JsonObject)JsonNode.Parse(json);
    }

    /// <summary>A missing ERROR counts as 0, as the game's result classes default it.</summary>
    static int ErrorOf(JsonObject reply)
    {
        int error;
        JsonNode node = reply["ERROR"];
        if (node == null)
            return 0;
        return node is JsonValue value && value.TryGetValue(out error) ? error : -1;
    }

    /// <summary>The JSON text of a request, or null unless it decrypts to an object with a CMD.</summary>
    static string Decrypt(string cipherText, string key, string iv)
    {
        if (cipherText == null)
            return null;
        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                byte[] plain = aes.DecryptCbc(Convert.FromBase64String(cipherText), Encoding.UTF8.GetBytes(iv), PaddingMode.PKCS7);
                string text = new UTF8Encoding(false, true).GetString(plain);
                JsonObject request = JsonNode.Parse(text) as JsonObject;
                return request != null && request["CMD"]?.GetValueKind() == JsonValueKind.String ? text : null;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    static string Encrypt(string text, string key, string iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(key);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(iv), PaddingMode.PKCS7);
            return Convert.ToBase64String(cipher);
        }
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
