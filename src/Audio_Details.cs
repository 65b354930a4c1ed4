/// <summary>
/// One audio file of a game step.
/// </summary>
public class Audio_Details
{
    /// <summary>The downloaded file's local path.</summary>
    public string url_Audio;
}
