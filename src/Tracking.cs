using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using LitJson;
using UnityEngine;

/// <summary>
/// The install tracking of the sign-in SDK: the device's information as the tracking server reads
/// it (Packet_GET_TKIO_INSTALL's fields), as a JSON object. It is read from this device only; no
/// request is made here. What the stand-in engine cannot tell (the carrier, the IMEI, the screen)
/// is left empty.
/// </summary>
public class Tracking
{
    public const string LibVersion = "1.0";

    private static Tracking _instance;

    public static Tracking Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Tracking();
            return _instance;
        }
    }

    /// <summary>
    /// The device's information for an install report of the channel (the campaign), as JSON.
    /// </summary>
    public string GetJSONObjectinfo(string channelId)
    {
        JsonData info = new JsonData();
        info["_deviceid"] = SystemInfo.deviceUniqueIdentifier;
        info["_imei"] = string.Empty;
        info["_op"] = string.Empty;
        info["_androidid"] = SystemInfo.deviceUniqueIdentifier;
        info["_rydevicetype"] = Environment.MachineName;
        info["_ryosversion"] = Environment.OSVersion.Version.ToString();
        info["_campaignid"] = channelId ?? string.Empty;
        info["_resolution"] = string.Empty;
        info["_lib_version"] = LibVersion;
        info["_ip"] = GetLocalAddress();
        info["_manufacturer"] = string.Empty;
        info["_network"] = string.Empty;
        info["_ryos"] = Environment.OSVersion.Platform.ToString();
        info["_tz"] = GetTimeZone();
        info["_app_version"] = NetworkDefine.ClientVersion;
        return info.ToJson();
    }

    /// <summary>
    /// The device's own IPv4 address, read from its network interfaces (no lookup is made);
    /// 127.0.0.1 when it has none up.
    /// </summary>
    private static string GetLocalAddress()
    {
        try
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;

                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        return address.Address.ToString();
                }
            }
        }
        catch (NetworkInformationException)
        {
            // Interfaces that cannot be read leave the loopback address.
        }
        return "127.0.0.1";
    }

    /// <summary>
    /// The device's offset from UTC in whole hours, signed ("+8", "-5").
    /// </summary>
    private static string GetTimeZone()
    {
        int hours = (int)Math.Round(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours);
        return hours >= 0 ? "+" + hours : hours.ToString();
    }
}
