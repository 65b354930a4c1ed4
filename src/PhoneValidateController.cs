/// <summary>
/// The phone number check ("PhoneValidate" scene); callers set how it opens before loading it.
/// </summary>
public class PhoneValidateController
{
    /// <summary>True when the scene is loaded on top of another one.</summary>
    public static bool isLoadedAdditiveType;

    /// <summary>True to send the one-time code at once, without asking for the number first.</summary>
    public static bool getOTPDirectly;

    /// <summary>The number to fill in; empty to let the user type it.</summary>
    public static string phoneNumbers;
}
