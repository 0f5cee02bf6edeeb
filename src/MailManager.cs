using System;
using System.Collections.Generic;

/// <summary>
/// The player's mail boxes, one per MailKind. The current kind is the box the mail window shows;
/// the mail info reply fetches more mails only for that box.
/// </summary>
public class MailManager
{
    public static MailManager instance = new MailManager();

    private readonly Dictionary<MailKind, MailBox> mailBoxes = new Dictionary<MailKind, MailBox>();

    /// <summary>
    /// The request the mail info reply follows up: the kind whose list it completes.
    /// </summary>
    public MailRequsetTempInfo mailRequsetTempInfo = new MailRequsetTempInfo();

    /// <summary>
    /// The box the mail window opens at when it comes back after a reward direction (set when a
    /// mail's reward plays the gacha direction).
    /// </summary>
    public MailKind reserveOpenMailKind = MailKind.Friendpoint;

    public MailManager()
    {
        foreach (MailKind kind in Enum.GetValues(typeof(MailKind)))
        {
            mailBoxes[kind] = new MailBox(kind);
        }
    }

    /// <summary>
    /// The kind of the box shown, the same as the one the mail requests follow.
    /// </summary>
    public MailKind currentMailKind
    {
        get { return mailRequsetTempInfo.mailKind; }
        set { mailRequsetTempInfo.mailKind = value; }
    }

    public MailBox GetMailBox(MailKind mailKind)
    {
        MailBox mailBox;
        if (mailBoxes.TryGetValue(mailKind, out mailBox) == false)
        {
            // A kind the client does not know yet (sent as a number) gets a box of its own.
            mailBox = new MailBox(mailKind);
            mailBoxes[mailKind] = mailBox;
        }
        return mailBox;
    }

    public MailBox GetCurrentMailBox()
    {
        return GetMailBox(currentMailKind);
    }
}
