using Firebase.Analytics;

/// <summary>
/// The app's analytics events, each logged through Firebase Analytics.
/// </summary>
public class UsingFirebaseAnalytic
{
    public static UsingFirebaseAnalytic instance = new UsingFirebaseAnalytic();

    public void ResetPassword()
    {
        FirebaseAnalytics.LogEvent("reset_password");
    }
}
