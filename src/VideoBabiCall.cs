/// <summary>
/// The Babi call ("VideoCall" scene): the lesson it plays, set by Home_Lesson before the scene loads.
/// </summary>
public class VideoBabiCall
{
    public static int idLevel;
    public static int idUnit;
    public static int idLesson;

    /// <summary>True to show the child's camera during the call.</summary>
    public static bool isShowCam;
}
