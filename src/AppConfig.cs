/// <summary>
/// Settings of this build and of the running session, shared by the screens.
/// </summary>
public class AppConfig
{
    private static AppConfig instance;

    /// <summary>
    /// True only in the Windows 7 build, where Home starts the desktop speech proxy.
    /// </summary>
    public bool mIsWin7Build = false;

    /// <summary>
    /// The unit the map scrolls to when it opens (a child index of the unit list), or -1 for none.
    /// </summary>
    public int indexSessionSelected = -1;

    /// <summary>
    /// True in test builds: the Game scene shows its cheat button that skips to the next step.
    /// </summary>
    public bool mAllowNextGame = false;

    public static AppConfig GetInstance()
    {
        if (instance == null)
        {
            instance = new AppConfig();
        }
        return instance;
    }
}
