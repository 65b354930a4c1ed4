/// <summary>
/// The loading scene "ShowLoadingMain"; the caller names the scene to open after it.
/// </summary>
public class ShowLoadingController
{
    public static string nextScene;
}
