// Stand-in for the TELDEVIA sign-in SDK (not the real SDK): the Java side of the device that the
// game calls through AndroidJavaObject ("login", "logout", …). It signs the device in as a guest
// and answers as the SDK would, with UnitySendMessage to the game's "NetworkManager" object.
// Its payment ("onPay") is a billing stand-in: it charges nothing and answers "not paid", unless a
// test's own call sets answerPaid.
// The host (example/, the tests) installs it, as the device would carry it.
using System.Collections.Generic;
using UnityEngine;

public static class TeldeviaSdk
{
    /// <summary>The calls the game made on the Java side, in order, with their arguments joined by '|'.</summary>
    public static readonly List<string> calls = new List<string>();

    /// <summary>What the payment answers: false (the default) is "not paid". Only tests set it.</summary>
    public static bool answerPaid;

    public static void Install()
    {
        calls.Clear();
        answerPaid = false;
        AndroidJavaObject.javaSide = OnJavaCall;
    }

    /// <summary>A guest account of this device: the same on every sign-in.</summary>
    public static string GuestId
    {
        get { return "guest" + SystemInfo.deviceUniqueIdentifier.Substring(0, 12); }
    }

    static void OnJavaCall(string methodName, object[] args)
    {
        calls.Add(args != null && args.Length > 0 ? methodName + " " + string.Join("|", args) : methodName);
        switch (methodName)
        {
            case "login":
                // loginType "2" is a guest account; "hongCheck" is the SDK's mark of no anti-addiction check.
                UnitySendMessage("OnTELDEVIALogin", "{\"loginType\":\"2\",\"teldeviaID\":\"" + GuestId
                    + "\",\"hongCheck\":\"hongCheck\",\"sign\":\"" + GuestId + "-sign\"}");
                break;
            case "logout":
                UnitySendMessage("OnTELDEVIALogOut", string.Empty);
                break;
            case "onPay":
                // "1": paid, the game asks its server for the product; anything else: not paid.
                UnitySendMessage("OnGetBuyCashAnd", answerPaid ? "1" : "0");
                break;
        }
    }

    static void UnitySendMessage(string methodName, string message)
    {
        GameObject receiver = GameObject.Find("NetworkManager");
        if (receiver == null)
        {
            Debug.LogError("TeldeviaSdk: no NetworkManager object to answer " + methodName);
            return;
        }
        receiver.SendMessage(methodName, message);
    }
}
