using System;

/// <summary>
/// One reminder series: the base id of its scheduled notifications, whether it was scheduled once
/// already, and its wordings.
/// </summary>
[Serializable]
public class UserNotification
{
    public int id;
    public bool isSendFirst;
    public NotificationDetails[] notificationDetails;
}
