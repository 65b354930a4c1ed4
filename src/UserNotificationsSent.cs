using System;
using System.Collections.Generic;

/// <summary>
/// Every reminder scheduled so far; kept in PlayerPrefs as JSON.
/// </summary>
[Serializable]
public class UserNotificationsSent
{
    public List<UserNotificationSent> userNotificationSents = new List<UserNotificationSent>();
}
