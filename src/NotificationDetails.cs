using System;

/// <summary>
/// One wording of a reminder; a series holds several and one is picked at random.
/// </summary>
[Serializable]
public class NotificationDetails
{
    public string title;
    public string subTitle;
    public string content;
}
