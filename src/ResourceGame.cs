using System.Collections.Generic;

/// <summary>
/// The downloaded files of one game step: sprites, audio and video grouped by kind, and its game pack.
/// </summary>
public class ResourceGame
{
    public Dictionary<string, List<Sprite_Details>> allSprite = new Dictionary<string, List<Sprite_Details>>();
    public Dictionary<string, List<Audio_Details>> allAudio = new Dictionary<string, List<Audio_Details>>();
    public Dictionary<string, List<Video_Details>> allVideo = new Dictionary<string, List<Video_Details>>();

    /// <summary>The local path of the step's game pack file.</summary>
    public string mBundleDataPath;
}
