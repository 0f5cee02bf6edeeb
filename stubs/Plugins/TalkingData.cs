// Stand-in for the TalkingData analytics SDK (not the real SDK): TDGAAccount, AccountType, TDGAMission,
// TDGAVirtualCurrency. They keep what they are given and send nothing anywhere.
using System.Collections.Generic;

/// <summary>
/// Each call is only recorded in memory: SetAccount keeps one account object per id, makes it
/// current and returns it (a null id shares the entry of the empty id, though that account's
/// accountId stays null), the setters store their values on it, and the mission and charge calls
/// append their arguments, in call order, to public static lists.
/// </summary>
public enum AccountType
{
    ANONYMOUS = 0,
    REGISTERED = 1,
    SINA_WEIBO = 2,
    QQ = 3,
    QQ_WEIBO = 4,
    ND91 = 5,
}

public class TDGAAccount
{
    static readonly Dictionary<string, TDGAAccount> accounts = new Dictionary<string, TDGAAccount>();

    /// <summary>The account last passed to SetAccount.</summary>
    public static TDGAAccount current { get; private set; }

    public string accountId { get; private set; }
    public string accountName { get; private set; }
    public AccountType accountType { get; private set; }
    public int level { get; private set; }

    TDGAAccount(string accountId)
    {
        this.accountId = accountId;
    }

    /// <summary>The account with that id (the same object for the same id); it becomes current.</summary>
    public static TDGAAccount SetAccount(string accountId)
    {
        TDGAAccount account;
        if (!accounts.TryGetValue(accountId ?? "", out account))
        {
            account = new TDGAAccount(accountId);
            accounts[accountId ?? ""] = account;
        }
        current = account;
        return account;
    }

    public void SetAccountName(string accountName)
    {
        this.accountName = accountName;
    }

    public void SetAccountType(AccountType type)
    {
        accountType = type;
    }

    public void SetLevel(int level)
    {
        this.level = level;
    }
}

public static class TDGAMission
{
    public static readonly List<string> begun = new List<string>();
    public static readonly List<string> completed = new List<string>();
    /// <summary>Mission id and cause.</summary>
    public static readonly List<KeyValuePair<string, string>> failed = new List<KeyValuePair<string, string>>();

    public static void OnBegin(string missionId)
    {
        begun.Add(missionId);
    }

    public static void OnCompleted(string missionId)
    {
        completed.Add(missionId);
    }

    public static void OnFailed(string missionId, string cause)
    {
        failed.Add(new KeyValuePair<string, string>(missionId, cause));
    }
}

public static class TDGAVirtualCurrency
{
    public class ChargeRequest
    {
        public string orderId;
        public string iapId;
        public double currencyAmount;
        public string currencyType;
        public double virtualCurrencyAmount;
        public string paymentType;
    }

    public static readonly List<ChargeRequest> chargeRequests = new List<ChargeRequest>();
    public static readonly List<string> chargeSuccesses = new List<string>();

    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        chargeRequests.Add(new ChargeRequest
        {
            orderId = orderId,
            iapId = iapId,
            currencyAmount = currencyAmount,
            currencyType = currencyType,
            virtualCurrencyAmount = virtualCurrencyAmount,
            paymentType = paymentType,
        });
    }

    public static void OnChargeSuccess(string orderId)
    {
        chargeSuccesses.Add(orderId);
    }
}
