using Lean.Localization;
using UnityEngine;

/// <summary>
/// The app's sound: one looping background music and one source for effects and voice-overs.
/// Effects and voice-overs are clips under Resources/Sounds/vi or Resources/Sounds/en, picked by
/// name; the UPPER_CASE fields name the voice-overs. One SoundManager lives across scenes.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    /// <summary>
    /// The SoundManager of the scene, or a new one (kept across scenes) when no scene holds one.
    /// </summary>
    public static SoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("SoundManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<SoundManager>();
                }
                _instance.SetUpSources();
            }
            return _instance;
        }
    }

    // Voice-overs ("BM" = bố mẹ, the ones spoken to the parent)
    public string BM_CAI_DAT_QUYEN = "bm_cai_dat_quyen";
    public string BM_MO_KHOA = "bm_mo_khoa";
    public string BM_MO_KHOA_BAI_HOC = "bm_mo_khoa_bai_hoc";
    public string CON_HOAN_THANH_3_BH = "con_hoan_thanh_3_bh";
    public string GO_TO_CATEGORY_NOW = "go_to_category_now";
    public string KE_HOACH_HOC_TAP = "ke_hoach_hoc_tap";
    public string KHOA_BAI_HOC = "khoa_bai_hoc";
    public string KIEN_TRI_HOC = "kien_tri_hoc";
    public string NHO_BM_QUAY_VIDEO = "nho_bm_quay_video";
    public string XEM_KQHT = "xem_kqht";

    public AudioSource musicSource;
    public AudioSource fxSource;

    /// <summary>
    /// Folder of the effect and voice clips under Resources; ChangeMusicEn sets it by language.
    /// </summary>
    private string soundFolder = "Sounds/vi";

    /// <summary>
    /// True while a screen keeps the background music paused; new music then waits for it.
    /// </summary>
    private bool isPauseMusic;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        SetUpSources();
    }

    private void SetUpSources()
    {
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }
        musicSource.loop = true;
        if (fxSource == null)
        {
            fxSource = gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Picks the voice-overs of the current language: Vietnamese ones for Vietnamese, English
    /// ones otherwise.
    /// </summary>
    public void ChangeMusicEn()
    {
        soundFolder = LeanLocalization.CurrentLanguage.Equals("Vietnamese") ? "Sounds/vi" : "Sounds/en";
        Debug.Log("[Sound] voice-overs from " + soundFolder);
    }

    /// <summary>
    /// Plays an effect or voice-over by clip name, cutting off the one playing.
    /// </summary>
    public void PlayFxSound(string sound)
    {
        if (string.IsNullOrEmpty(sound))
        {
            return;
        }
        AudioClip clip = Resources.Load<AudioClip>(soundFolder + "/" + sound);
        if (clip == null)
        {
            Debug.LogWarning("[Sound] no clip " + soundFolder + "/" + sound);
            return;
        }
        fxSource.Stop();
        fxSource.clip = clip;
        fxSource.Play();
    }

    /// <summary>
    /// Plays a given clip (a voice-over held by the caller) on the effects source, cutting off the
    /// one playing. A missing clip plays nothing.
    /// </summary>
    public void PlayClip(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        fxSource.Stop();
        fxSource.clip = clip;
        fxSource.Play();
    }

    public void StopfxSource()
    {
        fxSource.Stop();
    }

    /// <summary>
    /// Loops the clip as background music; it starts now, or when the music is no longer paused.
    /// </summary>
    public void PlayMusicBackGround(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        musicSource.clip = clip;
        if (isPauseMusic)
        {
            musicSource.Stop();
            Debug.Log("[Sound] music " + clip.name + " waits: music is paused");
        }
        else
        {
            musicSource.Play();
        }
    }

    /// <summary>
    /// Pauses the background music (true) or carries it on (false).
    /// </summary>
    public void PauseIsPlayMusicBackGround(bool isPause)
    {
        isPauseMusic = isPause;
        if (isPause)
        {
            musicSource.Pause();
        }
        else
        {
            musicSource.UnPause();
            if (!musicSource.isPlaying && musicSource.clip != null)
            {
                musicSource.Play();
            }
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    /// <summary>
    /// Pauses everything while the game is paused.
    /// </summary>
    public void PauseFxAndMusic()
    {
        fxSource.Pause();
        musicSource.Pause();
    }

    /// <summary>
    /// Resumes what PauseFxAndMusic paused; the music stays paused if a screen paused it.
    /// </summary>
    public void PlayFxAndMusic()
    {
        fxSource.UnPause();
        if (!isPauseMusic)
        {
            musicSource.UnPause();
        }
    }

    public void StopFxAndMusic()
    {
        fxSource.Stop();
        musicSource.Stop();
    }
}
