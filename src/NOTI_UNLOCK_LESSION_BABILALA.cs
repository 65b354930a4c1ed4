/// <summary>
/// State of the "lessons unlocked again" reminder, stored as a number under the PlayerPrefs key
/// "SendNotiStudyUnlock"; 0, the default, means none was scheduled.
/// </summary>
public enum NOTI_UNLOCK_LESSION_BABILALA
{
    /// <summary>Scheduled; Home_Lesson sends no other reminder while the key holds 1.</summary>
    DONE = 1,
    /// <summary>Its date has passed.</summary>
    OVER_DATE = 2
}
