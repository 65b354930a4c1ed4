/// <summary>
/// One video file of a game step.
/// </summary>
public class Video_Details
{
    /// <summary>The downloaded file's local path.</summary>
    public string url_Video;
    public string resourceName;
    public bool isDownloadDone;
}
