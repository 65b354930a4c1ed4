using System;

/// <summary>
/// Record of one scheduled reminder, kept so that it can be scheduled again or cancelled later.
/// </summary>
[Serializable]
public class UserNotificationSent
{
    /// <summary>The id passed to the manager when cancelling.</summary>
    public int id;
    /// <summary>Day index within its series.</summary>
    public int idInList;
    public string title;
    public string subTitle;
    public string content;
    /// <summary>Delivery time, written with DateTime.ToString and read with DateTime.Parse.</summary>
    public string timeSent;
    public string eventTracking;
    public TYPE_NOTIFICATION type;
}
