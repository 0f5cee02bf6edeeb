using System.Collections.Generic;

/// <summary>
/// Keeps the system notifications (achievements the server reported as completed) to be shown.
/// Enqueue collects them while a reply is handled; Notify, called once after the reply's
/// achievements were queued, releases them to be shown in the order they were queued.
/// </summary>
public class SystemNotificationManager
{
    public static SystemNotificationManager instance = new SystemNotificationManager();

    /// <summary>
    /// Queued by Enqueue and not yet released by Notify.
    /// </summary>
    public List<Achievement> waitingNotifications = new List<Achievement>();

    /// <summary>
    /// Released by Notify and not yet seen, oldest first; the first is the one shown.
    /// </summary>
    public List<Achievement> notifications = new List<Achievement>();

    /// <summary>
    /// Queues an achievement that became completed; null (a code the player has no achievement
    /// for) and an achievement already waiting are not queued again.
    /// </summary>
    public void Enqueue(Achievement achievement)
    {
        if (achievement == null || waitingNotifications.Contains(achievement))
        {
            return;
        }
        waitingNotifications.Add(achievement);
    }

    /// <summary>
    /// Releases everything queued so far to be shown, behind what is already showing.
    /// </summary>
    public void Notify()
    {
        if (waitingNotifications.Count == 0)
        {
            return;
        }
        notifications.AddRange(waitingNotifications);
        waitingNotifications.Clear();
    }

}
