/*
 * Checks how the client handles the GET_SERVER_INFO reply. Each test sets a reply on world.server,
 * sends the request through NetworkManager and pumps the world until it is answered. It then reads
 * the shop URL, the server time, the update status and the alarm or title state the reply leaves.
 */
using UnityEngine;
using Xunit;

public class ServerInfoTests
{
    [Fact]
    public void TheServerInfoPointsTheShopAtItsServer()
    {
        using (GameWorld world = new GameWorld())
        {
            // The shop entry's address and port come from world.server, so the URL the client
            // builds must equal world.server.Url. The version entry names this client's own
            // version, which is the case where the update is skipped.
            world.server.SetReply("GET_SERVER_INFO", "{\"ERROR\":0,\"time_z\":1700000000,\"server_info\":[" +
                "{\"server_type\":\"shop\",\"server_ip\":\"http://127.0.0.1\",\"server_port\":" + world.server.Port + "}]," +
                "\"version_info\":[{\"storetype\":" + (int)StoreType.GooglePlay + ",\"version\":\"" + NetworkDefine.ClientVersion + "\",\"inspect_verion\":\"0.0.0\"}]}");

            NetworkManager.instance.SendGetServerInfo();
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_SERVER_INFO"));
            Assert.Equal(world.server.Url, NetworkDefine.urlShopServer);
            // The time_z value 1700000000 is kept as an unsigned number, which is why the expected
            // value has the u suffix.
            Assert.Equal(1700000000u, UtilFunc.lastServerTime);
            Assert.Equal(GameUpdateStatus.UpdateSkipped, NetworkManager.instance.gameUpdateStatus);
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnOlderMajorVersionMustBeUpdated()
    {
        using (GameWorld world = new GameWorld())
        {
            // The server list is empty and the store version is 9.0.0, so the update check marks
            // an update as needed and opens the result alarm window.
            world.server.SetReply("GET_SERVER_INFO", "{\"ERROR\":0,\"server_info\":[]," +
                "\"version_info\":[{\"storetype\":" + (int)StoreType.GooglePlay + ",\"version\":\"9.0.0\",\"inspect_verion\":\"0.0.0\"}]}");

            NetworkManager.instance.SendGetServerInfo();
            world.RunUntilAnswered();

            Assert.Equal(GameUpdateStatus.UpdateNeeded, NetworkManager.instance.gameUpdateStatus);
            Assert.NotNull(AlarmManager.instance.current);
            Assert.True(GUIManager.instance.IsOpen(WindowType.MessageBoxGUIResultAlram));
        }
    }

    [Fact]
    public void AnInspectionBuildSkipsTheUpdateAndTheTitleOffersTheStart()
    {
        using (GameWorld world = new GameWorld())
        {
            // The store version is again 9.0.0, but inspect_verion equals the client version. That
            // flags an inspect server and skips the update.
            world.server.SetReply("GET_SERVER_INFO", "{\"ERROR\":0,\"server_info\":[]," +
                "\"version_info\":[{\"storetype\":" + (int)StoreType.GooglePlay + ",\"version\":\"9.0.0\",\"inspect_verion\":\"" + NetworkDefine.ClientVersion + "\"}]}");
            // The title is put into its wait-for-lobby state before the request, so the reply can
            // turn on the touch-to-start label.
            TitleGUI_CN title = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
            title.OpenWaitGoLobby();

            NetworkManager.instance.SendGetServerInfo();
            world.RunUntilAnswered();

            Assert.True(GameConfig.instance.isInspectServer);
            Assert.Equal(GameUpdateStatus.UpdateSkipped, NetworkManager.instance.gameUpdateStatus);
            Assert.True(title.uiTouchToStartLabel.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
