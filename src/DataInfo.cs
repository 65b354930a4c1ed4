/// <summary>
/// PlayerPrefs keys of the signed-in user and of the reminder series, and the YES/NO values stored
/// under the flag keys.
/// </summary>
public static class DataInfo
{
    public const string KEY_TOKEN = "KEY_TOKEN";
    public const string KEY_USER_ID = "KEY_USER_ID";
    public const string KEY_PROFILE_ID = "KEY_PROFILE_ID";
    public const string RESET_US_1 = "RESET_US_1";
    public const string DATA_INFO_NOTIFICATION = "DATA_INFO_NOTIFICATION";
    public const string DATA_INFO_NOTIFICATION_SENT = "DATA_INFO_NOTIFICATION_SENT";
    public const string YES = "YES";
    public const string NO = "NO";
}
