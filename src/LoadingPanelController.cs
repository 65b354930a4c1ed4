using System.Collections;
using UnityEngine;

/// <summary>
/// The loading panel of the Game scene. While the current part's files download (isStartGetResourcesGame)
/// it shows their progress; once the part's resources are done (downloaded now or before) it hides the
/// panel and has gameplayController build the part's games.
/// </summary>
public class LoadingPanelController : MonoBehaviour
{
    public PanelLoading panelLoading;
    public StatusManagerWhilePlayingGame gameplayController;

    /// <summary>True while the current part's files are being downloaded.</summary>
    public bool isStartGetResourcesGame;

    /// <summary>True once loading is done and the games were started (it happens once).</summary>
    protected bool isLoadding1Lan;
    protected bool isSlowNetworkSpeed;
    protected bool isStopDownload;
    protected float timerNetworkError;
    protected float timerLoad99;
    protected float timerLoading;
    protected Coroutine cortinFakeLoading;
    protected Coroutine coroutineContinueWaiting;

    void Update()
    {
        if (isLoadding1Lan)
        {
            return;
        }
        PartResourcesStatus part = LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == HomeManager.idPart);
        if (part != null && part.statusDoneResources)
        {
            OnListGameLoadingDone();
            return;
        }
        if (isStartGetResourcesGame)
        {
            panelLoading.gameObject.SetActive(true);
            if (DataGameMapper.totalFileLoad > 0)
            {
                panelLoading._slider.value = (float)DataGameMapper.fileLoaded / DataGameMapper.totalFileLoad;
            }
            panelLoading.textLoading.text = "Loading..." + (int)Mathf.Floor(panelLoading._slider.value * 100) + "%";
        }
    }

    /// <summary>
    /// Loading is done: the panel shows 100% and hides, and the first call starts building the games
    /// (the Game scene calls it again once they are built).
    /// </summary>
    public void OnListGameLoadingDone()
    {
        isStartGetResourcesGame = false;
        panelLoading._slider.value = 1;
        panelLoading.textLoading.text = "Loading...100%";
        panelLoading.gameObject.SetActive(false);
        if (!isLoadding1Lan)
        {
            isLoadding1Lan = true;
            gameplayController._StartInstantiateGames = true;
        }
    }

    /// <summary>
    /// Moves the bar towards 99% when the real progress is not known: in about 20 s, or about 2 min on
    /// a slow network. The bar never moves back.
    /// </summary>
    protected IEnumerator FakeLoading(bool isSlowNetwork)
    {
        float speed = 0.99f / (isSlowNetwork ? 120f : 20f);
        while (panelLoading._slider.value < 0.99f)
        {
            panelLoading._slider.value = Mathf.Min(0.99f, panelLoading._slider.value + speed * Time.deltaTime);
            yield return null;
        }
    }
}
