/// <summary>
/// State kept from the app's start for the rest of the run.
/// </summary>
public static class SplashSceneVariables
{
    /// <summary>
    /// True until Home has asked once, in this run, for a missing phone number.
    /// </summary>
    public static bool loadedTimes = true;
}
