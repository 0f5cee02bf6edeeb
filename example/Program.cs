// The host's part, as the engine would do it: creates the GameObject of the first scene with
// GameApp, runs frames, and takes typed commands from standard input:
//   tap <path>          tap the GameObject at that path (e.g. GUI/TitleGUI_CN/uiTouchToStartLabel)
//   type <path> <text>  put text into the UIInput at that path
//   show                print the open windows' widget trees
//   frames <n>          run n frames
//   open <WindowType>   open a window whose opener lies in the game's parts this slice lacks
//   quit
// The game server's address comes from --server <url> or GAME_SERVER_URL.
using System;
using System.Text;
using UnityEngine;

public static class Program
{
    const int FramesAfterCommand = 5;

    public static int Main(string[] args)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8010";
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--server")
                server = args[i + 1];
        NetworkDefine.urlGameServer = server;
        NetworkDefine.urlShopServer = server;
        NetworkDefine.urlExceptionServer = server;

        // The device's sign-in SDK (a stand-in) answers the game's sign-in calls.
        TeldeviaSdk.Install();
        new GameObject("GameApp").AddComponent<GameApp>();
        RunFrames(FramesAfterCommand);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                continue;
            switch (parts[0])
            {
                case "quit":
                    return 0;
                case "show":
                    Console.Write(Show());
                    break;
                case "frames":
                    int n;
                    RunFrames(parts.Length > 1 && int.TryParse(parts[1], out n) ? n : 1);
                    break;
                case "tap":
                    if (parts.Length < 2)
                        Console.WriteLine("usage: tap <path>");
                    // The path is the rest of the line: names may hold spaces ("1 : Tower Floor 1").
                    else if (!EngineLoop.Tap(GameObject.Find(line.Trim().Substring(4).Trim())))
                        Console.WriteLine("no active object at " + line.Trim().Substring(4).Trim());
                    else
                        RunFrames(FramesAfterCommand);
                    break;
                case "type":
                    UIInput input = parts.Length < 3 ? null : FindComponent<UIInput>(parts[1]);
                    if (input == null)
                        Console.WriteLine("no input at " + (parts.Length > 1 ? parts[1] : "?"));
                    else
                    {
                        input.value = parts[2];
                        RunFrames(FramesAfterCommand);
                    }
                    break;
                case "open":
                    WindowType windowType;
                    try
                    {
                        if (parts.Length < 2 || !Enum.TryParse(parts[1], out windowType) || GUIManager.instance.OpenAndReturnWindow(windowType) == null)
                            Console.WriteLine("no window " + (parts.Length > 1 ? parts[1] : "?"));
                        else
                            RunFrames(FramesAfterCommand);
                    }
                    catch (Exception e)
                    {
                        // As the engine does: the error is logged and the game goes on.
                        Console.Error.WriteLine(e);
                    }
                    break;
                default:
                    Console.WriteLine("commands: tap <path>, type <path> <text>, open <WindowType>, show, frames <n>, quit");
                    break;
            }
        }
        return 0;
    }

    static void RunFrames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.RunFrame();
    }

    static T FindComponent<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>Each open window under the GUI root, with its widgets: paths, texts, sprites, and
    /// "(off)" for a hidden one, whose children are left out.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        GameObject gui = GameObject.Find("GUI");
        if (gui != null)
            foreach (Transform window in gui.transform)
                if (window.gameObject.activeSelf)
                    Describe(window, "GUI/", 0, sb);
        return sb.ToString();
    }

    static void Describe(Transform t, string parentPath, int depth, StringBuilder sb)
    {
        string path = parentPath + t.name;
        sb.Append(new string(' ', depth * 2)).Append(path);
        if (!t.gameObject.activeSelf)
            sb.Append(" (off)");
        UILabel label = t.GetComponent<UILabel>();
        if (label != null)
            sb.Append(" label=\"").Append(label.text).Append('"');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
            sb.Append(" sprite=").Append(sprite.spriteName);
        UIInput input = t.GetComponent<UIInput>();
        if (input != null)
            sb.Append(" input=\"").Append(input.value).Append('"');
        sb.AppendLine();
        if (!t.gameObject.activeSelf)
            return;
        foreach (Transform child in t)
            Describe(child, path + "/", depth + 1, sb);
    }
}
