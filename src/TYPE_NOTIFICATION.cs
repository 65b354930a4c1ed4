/// <summary>
/// The seven local reminder series (US_1 register/login to US_7 became VIP). The numbers are stored
/// with each sent reminder in PlayerPrefs, so they must not change.
/// </summary>
public enum TYPE_NOTIFICATION
{
    US_1 = 1,
    US_2 = 2,
    US_3 = 3,
    US_4 = 4,
    US_5 = 5,
    US_6 = 6,
    US_7 = 7
}
