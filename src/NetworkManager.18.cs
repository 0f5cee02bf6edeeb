using System;
using UnityEngine;

public partial class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// The error of a reply that could not be read, the same number NetworkRequester gives a
    /// reply it cannot decrypt.
    /// </summary>
    private const int ErrorUnreadableReply = 5001;

    /// <summary>
    /// Reads the server's reply to a request as its result type. A reply that is not a valid
    /// result comes back as an empty result of the request's CMD with ERROR 5001.
    /// </summary>
    public static T ParseRecievePacket<T>(PacketCmd packet, string responseString) where T : ResultPacket, new()
    {
        try
        {
            T result = UtilFunc.JsonDeserialize<T>(responseString);
            if (result != null)
            {
                return result;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseRecievePacket<" + typeof(T).Name + ">: " + e.Message);
        }

        T failed = new T();
        failed.CMD = packet == null ? null : packet.CMD;
        failed.ERROR = ErrorUnreadableReply;
        return failed;
    }
}
