using System;
using System.Collections.Generic;

/// <summary>
/// The reminder series, indexed 0 to 6 in TYPE_NOTIFICATION order (US_1 to US_7); filled in the
/// scene and kept in PlayerPrefs as JSON.
/// </summary>
[Serializable]
public class UserNotifications
{
    public List<UserNotification> userNotifications = new List<UserNotification>();
}
