using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// A video step (the Game scene's prefab GameType[7], tagged "Video"; child 0 holds the VideoPlayer).
/// Shown by the Game scene, it plays the step's video from the static domain (a category item's from its
/// downloaded file) and, when the video ends or is skipped, ends its step through the scene's
/// StatusManagerWhilePlayingGame.NextStep.
/// </summary>
public class VideoGame : MonoBehaviour
{
    public int gameId;

    /// <summary>0: the video must be watched to the end; 1: a video that can be skipped; 2: a story.</summary>
    public int typeVideo;

    /// <summary>Optional: shown unless typeVideo is 0; its click ends the step.</summary>
    public Button buttonSkip;

    private VideoPlayer videoPlayer;
    private bool isEnded;

    void Start()
    {
        if (buttonSkip != null)
        {
            buttonSkip.gameObject.SetActive(typeVideo != 0);
            buttonSkip.onClick.AddListener(EndStep);
        }
        videoPlayer = transform.GetChild(0).GetComponent<VideoPlayer>();
        string video = APIRequest.instance.dicData[gameId.ToString()].video;
        videoPlayer.url = video.StartsWith("http") ? video : LocalPathUtils.domain + video;
        ResourceGame downloaded;
        if (GameDataPool.resources != null && GameDataPool.resources.TryGetValue(gameId.ToString(), out downloaded)
            && downloaded.allVideo.ContainsKey("video") && downloaded.allVideo["video"][0].isDownloadDone)
        {
            videoPlayer.url = downloaded.allVideo["video"][0].url_Video;
        }
        videoPlayer.isLooping = false;
        videoPlayer.loopPointReached += OnVideoEnd;
        videoPlayer.Play();
    }

    void OnVideoEnd(VideoPlayer source)
    {
        EndStep();
    }

    /// <summary>Ends the step once; the next step is shown.</summary>
    public void EndStep()
    {
        if (isEnded)
        {
            return;
        }
        isEnded = true;
        videoPlayer.Stop();
        StatusManagerWhilePlayingGame gameplay = FindObjectOfType<StatusManagerWhilePlayingGame>();
        if (gameplay != null)
        {
            gameplay.NextStep(gameId);
        }
    }
}
