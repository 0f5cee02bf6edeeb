using System.Collections.Generic;

/// <summary>
/// Knows which requests are waiting for their replies: each request locks its CMD when it is
/// sent and unlocks it when the reply is handled.
/// </summary>
public class PacketLockManager
{
    public static PacketLockManager instance = new PacketLockManager();

    private readonly Dictionary<string, int> lockedCounts = new Dictionary<string, int>();

    /// <summary>
    /// Set while the login's batch of lobby packets is on its way.
    /// </summary>
    public bool isAllPacketLock;

    /// <summary>
    /// Set when a reply of the current batch came back with an error.
    /// </summary>
    public bool isErrorLoginPacket;

    /// <summary>
    /// Set while the lobby is being entered (from the last lobby reply until the lobby is ready).
    /// </summary>
    public bool isWaitforLobbyEnter;

    /// <summary>
    /// Set while the batch of data requests that follows login is being sent.
    /// </summary>
    public bool isProceedToLogin;

    /// <summary>
    /// Seconds waited for the server since the last request went out: a sender resets it to 0
    /// when its request was sent, a reply handler sets it to WaitingServerTimeDone.
    /// </summary>
    public float waitingServerTime = WaitingServerTimeDone;

    public const float WaitingServerTimeDone = 3f;

    public void Lock(string cmd)
    {
        // The first request of a new batch forgets the errors of the last one.
        if (lockedCounts.Count == 0)
        {
            isErrorLoginPacket = false;
        }

        int count;
        lockedCounts.TryGetValue(cmd, out count);
        lockedCounts[cmd] = count + 1;
    }

    public void Unlock(string cmd, int error)
    {
        int count;
        if (cmd != null && lockedCounts.TryGetValue(cmd, out count))
        {
            if (count > 1)
            {
                lockedCounts[cmd] = count - 1;
            }
            else
            {
                lockedCounts.Remove(cmd);
            }
        }

        if (error != 0 && isAllPacketLock)
        {
            isErrorLoginPacket = true;
        }
    }

    /// <summary>
    /// True once every reply the login asked for has come back.
    /// </summary>
    public bool IsHaveAllLobbyInformation()
    {
        return lockedCounts.Count == 0;
    }
}
