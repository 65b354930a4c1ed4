/// <summary>
/// How the next part was opened, for the game loader.
/// </summary>
public class AuditLoadGamePart
{
    /// <summary>
    /// True when the part about to load is the one loaded last (played again), so its downloaded
    /// data can be reused.
    /// </summary>
    public static bool reloadOrLearnAgain;
}
