/// <summary>
/// Firebase sign-in and push messages. Home reads what the push notification that opened the app
/// asks for.
/// </summary>
public class UsingFirebaseAuth
{
    public static UsingFirebaseAuth instance = new UsingFirebaseAuth();

    /// <summary>
    /// "0" or "1": open Home (the payment page if APIRequest.isShowPanelThanhToan), "2": the
    /// payment page, "3": open mTypeLink, "4": the weekly report. Home sets it back to "0".
    /// </summary>
    public string mTypeNotify = "0";

    /// <summary>
    /// The link of a type "3" notification.
    /// </summary>
    public string mTypeLink = "";
}
