/// <summary>
/// Shared static strings for the terms-of-service and privacy-policy pages.
/// </summary>
public class GlobalUtils
{
    public static string TERMS_OF_SERVICE = "https://www.vendor-site.example/term-of-use";
    public static string PRIVACY_POLICY = "https://www.vendor-site.example/privacy";
}
