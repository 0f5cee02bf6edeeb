using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started as the example starts it (GameApp on a GameObject), talking to a server
/// stand-in of its own on a free port. Each test makes a new one; the engine and the player's
/// state start from nothing.
/// </summary>
public sealed class GameWorld : IDisposable
{
    public readonly GameServer server;

    /// <summary>The device's saved files (PlayerPrefs, ES2) of this test only.</summary>
    readonly string savedFiles = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The server answers what each test sets, else {"ERROR":0}; with the reply files it answers
    /// from stubs/GameServer/replies, as in the example run.
    /// </summary>
    public GameWorld(bool withReplyFiles = false)
    {
        server = new GameServer(0, withReplyFiles ? null : Path.Combine(savedFiles, "no-replies"));
        EngineLoop.Reset();
        Application.persistentDataPath = savedFiles;
        RenewSingletons();
        NetworkCrypt.instance.SetDefaultKey();
        server.Start();
        NetworkDefine.urlGameServer = server.Url;
        NetworkDefine.urlShopServer = server.Url;
        NetworkDefine.urlExceptionServer = server.Url;
        TeldeviaSdk.Install();
        // The title asks for the server's info as it opens.
        server.SetReply("GET_SERVER_INFO", "{\"ERROR\":0,\"server_info\":[]}");
        new GameObject("GameApp").AddComponent<GameApp>();
        RunUntilAnswered();
        server.ClearRequests();
        GameApp.instance.InitializeGame();
        EngineLoop.Exceptions.Clear();
    }

    /// <summary>
    /// As in a new process: every plain singleton (a public static `instance` of its own class) is
    /// made anew, the event hub first since the others may subscribe to it.
    /// </summary>
    static void RenewSingletons()
    {
        EventGenerator.instance = new EventGenerator();
        NetworkCrypt.instance.SetDefaultKey(); // kept for the process: its keys go back to the default ones
        foreach (Type type in typeof(GameApp).Assembly.GetTypes())
        {
            FieldInfo field = type.GetField("instance", BindingFlags.Public | BindingFlags.Static);
            if (type == typeof(EventGenerator) || field == null || field.FieldType != type || field.IsInitOnly
                || typeof(Component).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                continue;
            field.SetValue(null, Activator.CreateInstance(type));
        }
    }

    /// <summary>Taps the active object at a path, then runs a frame.</summary>
    public static void Tap(string path)
    {
        Assert.True(EngineLoop.Tap(GameObject.Find(path)), "nothing to tap at " + path);
        EngineLoop.RunFrame();
    }

    /// <summary>The text of the label at a path.</summary>
    public static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>A session as a login leaves it, without the login's packets.</summary>
    public void SignIn(long lordIdx = 1001, string accessCode = "session")
    {
        NetworkManager.instance.SetAuth(lordIdx, accessCode);
    }

    /// <summary>
    /// The way in as the player takes it (a tap on the title; made with the reply files): the
    /// lord of the reply files in the lobby, the login popups closed.
    /// </summary>
    public void EnterLobby()
    {
        Assert.True(EngineLoop.Tap(GameObject.Find("GUI/TitleGUI_CN/uiTouchToStartLabel")), "the title's touch prompt is not there");
        if (!EngineLoop.RunUntil(() => GUIManager.instance.IsOpen(WindowType.MainLobby), 600))
            throw new TimeoutException("the lobby was not reached");
        RunUntilAnswered();
        foreach (WindowGUI window in GUIManager.instance.GetOpenedWindows())
            if (window is AttendancePopupBaseGUI)
                window.CloseWindow();
        RunUntilAnswered();
        foreach (WindowGUI window in GUIManager.instance.GetOpenedWindows())
            if (window is AttendancePopupBaseGUI)
                window.CloseWindow();
        RunUntilAnswered();
        server.ClearRequests();
    }

    /// <summary>Runs frames until every request sent has been answered and handled.</summary>
    public void RunUntilAnswered(int maxFrames = 300)
    {
        EngineLoop.RunFrame();
        if (!EngineLoop.RunUntil(() => PacketLockManager.instance.IsHaveAllLobbyInformation(), maxFrames))
            throw new TimeoutException("a request was not answered");
        EngineLoop.RunFrame();
    }

    /// <summary>The last request the server got with that CMD, as JSON; null if none.</summary>
    public string LastRequest(string cmd)
    {
        string found = null;
        foreach (string request in server.Requests)
            if (request.Contains("\"CMD\":\"" + cmd + "\""))
                found = request;
        return found;
    }

    public void Dispose()
    {
        server.Dispose();
        EngineLoop.Reset();
        if (Directory.Exists(savedFiles))
            Directory.Delete(savedFiles, true);
    }
}
