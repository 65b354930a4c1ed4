/*
 * Pause dialog over a category detail. Opening it stops effects and plays one sound. Continue
 * restores sound, the tagged video, the time scale and the detail controller's step, then removes
 * the dialog. Quit restores time and audio and unloads the detail after a short wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class CategoryQuitPanel : MonoBehaviour
{
    public Button QuitButton;
    public Button ContinueButton;

    private CategoryDetailController gameManager;

    private void Awake()
    {
        // The controller is found in Awake so it is already set when Start registers the button
        // handlers.
        gameManager = FindObjectOfType<CategoryDetailController>();
    }

    private void Start()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);

        ContinueButton.onClick.AddListener(() =>
        {
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxAndMusic();
            if (GameObject.FindGameObjectWithTag("Video") != null)
                GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<VideoPlayer>().Play();
            Time.timeScale = 1f;
            if (gameManager)
            {
                gameManager.OnStepResume();
            }
            Destroy(this.gameObject);
        });
        QuitButton.onClick.AddListener(() =>
        {
            SoundManager.instance.StopfxSource();
            StartCoroutine(DelayTime());
        });
    }

    public IEnumerator DelayTime()
    {
        // The time scale is reset before the wait, because WaitForSeconds runs on scaled time and
        // would never finish with a time scale of zero.
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        yield return new WaitForSeconds(0.1f);
        gameManager.UnloadCategoryDetail();
    }
}
