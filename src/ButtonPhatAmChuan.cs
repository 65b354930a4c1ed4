using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The speaker button of a speaking row in the lesson report ("phát âm chuẩn"): it plays the
/// system's recording of the word or sentence, downloaded on the first click.
/// </summary>
public class ButtonPhatAmChuan : MonoBehaviour
{
    /// <summary>The recording's url; a relative path is on LocalPathUtils.domain.</summary>
    public string urlAudio;

    private AudioClip clip;

    public void OnClickPhatAm()
    {
        StartCoroutine(PlayAudio());
    }

    private IEnumerator PlayAudio()
    {
        if (clip == null)
        {
            if (string.IsNullOrEmpty(urlAudio))
            {
                Debug.Log("[PhatAm] no recording for this row");
                yield break;
            }
            string url = urlAudio;
            if (!url.Contains("https://"))
            {
                url = LocalPathUtils.domain + url;
            }
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
            {
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log("[PhatAm] " + url + ": " + www.error);
                    yield break;
                }
                clip = DownloadHandlerAudioClip.GetContent(www);
            }
        }

        // The effects source plays it, so it cuts off the report's voice-over.
        AudioSource source = SoundManager.instance.fxSource;
        source.Stop();
        source.clip = clip;
        source.Play();
    }
}
