using UnityEngine;

/// <summary>
/// Turns downloaded MP3 files into audio clips.
/// </summary>
public static class NAudioPlayer
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        return AudioClip.FromBytes("mp3", data);
    }
}
