using System.Collections.Generic;

/// <summary>
/// The mails of one kind the client has loaded. The server pages mails newest first, so the last
/// mail held is the oldest and is the cursor for the next page. totalMailCount is the count on the
/// server, which can be more than mailContainer holds.
/// </summary>
public class MailBox
{
    public MailKind mailKind;
    public List<MailInfo> mailContainer = new List<MailInfo>();
    public int totalMailCount;
    /// <summary>
    /// True when a mail of this box has expired or expires within a day.
    /// </summary>
    public bool isShowExpiredMail;

    public MailBox()
    {
    }

    public MailBox(MailKind mailKind)
    {
        this.mailKind = mailKind;
    }

    public void AddMail(MailInfo mail)
    {
        if (mail == null)
            return;

        mailContainer.Add(mail);
    }

    public MailInfo GetMail(long mailID)
    {
        return mailContainer.Find(element => element.mailID == mailID);
    }

    /// <summary>
    /// Removes the mail and counts it off the server total.
    /// </summary>
    public void RemoveMail(long mailID)
    {
        int removed = mailContainer.RemoveAll(element => element.mailID == mailID);
        if (removed > 0 && totalMailCount > 0)
            totalMailCount -= removed;
    }

}
