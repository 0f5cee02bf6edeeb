using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class TransportTests
{
    /// <summary>
    /// An empty component, there only so StartCoroutine has something to run on.
    /// </summary>
    class CoroutineHost : MonoBehaviour
    {
    }

    string post;
    string reply;

    void Send(string url, PacketCmd packet)
    {
        // Clears what earlier tests left in the engine before the host object is made.
        EngineLoop.Reset();
        NetworkCrypt.instance.SetDefaultKey(); // the default keys, as before a login
        CoroutineHost host = new GameObject("Host").AddComponent<CoroutineHost>();
        string postString = UtilFunc.JsonSerialize(packet);
        NetworkRequester requester = new NetworkRequester(url);
        host.StartCoroutine(requester.PostAsync(7, packet, postString, (p, r) => { post = p; reply = r; }));
        // Fails the test if no reply has arrived within 300 frames.
        Assert.True(EngineLoop.RunUntil(() => reply != null, 300));
    }

    [Fact]
    public void ARequestReachesTheServerAndItsReplyComesBack()
    {
        using (GameServer server = new GameServer(0))
        {
            server.Start();
            server.SetReply("GET_SERVER_INFO", "{\"ERROR\":0,\"server_name\":\"stand-in\"}");
            Packet_GET_SERVER_INFO packet = new Packet_GET_SERVER_INFO();
            packet.packet_no = 42;

            Send(server.Url, packet);

            Assert.Single(server.Requests);
            Assert.Equal(UtilFunc.JsonSerialize(packet), server.Requests[0]);
            // The callback hands back the very text that was posted, and the server received the
            // same text.
            Assert.Equal(UtilFunc.JsonSerialize(packet), post);
            ResultPacket result = NetworkManager.ParseRecievePacket<ResultPacket>(packet, reply);
            Assert.Equal("GET_SERVER_INFO", result.CMD);
            Assert.Equal(0, result.ERROR);
            Assert.Contains("\"server_name\":\"stand-in\"", reply);
            // The canned reply has no packet_no, yet 42 shows up in the reply, so it is added on
            // the way back.
            Assert.Contains("\"packet_no\":42", reply);
            Assert.True(PacketLockManager.instance.IsHaveAllLobbyInformation());
        }
    }

    [Fact]
    public void WithNothingListeningTheCallbackGetsNotConnected()
    {
        // Port 0 makes the system pick a free port; stopping the listener right away leaves that
        // port with nothing listening.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Packet_GET_SERVER_INFO packet = new Packet_GET_SERVER_INFO();

        Send("http://127.0.0.1:" + port, packet);

        ResultPacket result = NetworkManager.ParseRecievePacket<ResultPacket>(packet, reply);
        Assert.Equal("GET_SERVER_INFO", result.CMD);
        // Even without a connection the callback still gets a reply: a result carrying the
        // request's command and the not-connected error.
        Assert.Equal(Shared.ErrorCodes.ERROR_NOT_CONNECTED_NETWORK, result.ERROR);
    }

    [Fact]
    public void AnUnreadableReplyIsAnErrorOfItsRequest()
    {
        Packet_GET_SERVER_INFO packet = new Packet_GET_SERVER_INFO();

        // No network is involved; the command in the result comes from the request packet, since
        // the text has none.
        ResultPacket result = NetworkManager.ParseRecievePacket<ResultPacket>(packet, "not json");

        Assert.Equal("GET_SERVER_INFO", result.CMD);
        Assert.Equal(5001, result.ERROR);
    }
}
