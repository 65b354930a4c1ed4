/*
 * Drives a scrolling registration page whose layout depends on HomeManager's IAP test variant,
 * chosen once in Start. The variant picks which body and bottom blocks show, which
 * RegisterPopupCtrl acts as the bottom form and which RectTransform scrolls. The detail, register
 * and keep-user popups call back into it: opening any of them pauses the video through OnExit, and
 * closing resumes it through OnEnter. Update runs the auto-scroll started by OnScrollToBottom,
 * pauses the video once the page scrolls out of range and toggles the new bottom bar. OnQuit
 * offers the keep-user popup once before the panel is destroyed.
 */
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class RegisterPanelCtrl : MonoBehaviour
{
    public GameObject mRegisterPopup;
    public GameObject mDetailPopup;
    public GameObject mKeepUserPopup;
    public GameObject mVideoPlayer;

    public GameObject mPos1Obj;
    public GameObject mPos6Obj;

    public GameObject mPopupImageObj;
    public GameObject mKeepUsetImageObj;

    public GameObject mBodyOLD;
    public GameObject mBodyNEWChangeTopImage;
    public GameObject mBodyNEWNotice;
    public GameObject mPopupNotice;

    public GameObject mKeepUserOLD;
    public GameObject mKeepUserNEW;

    public GameObject mBottomOLD;
    public GameObject mBottomNEW_Notice;
    public GameObject mHeader;

    public Image mImageBodyNEWChangeTopImage;
    public Image mImageNewNotice;

    public MyScrollRect scrollRect;
    public RectTransform transMain;
    /// <summary>
    /// Counts keep-user popups shown; OnQuit offers that popup only while this is zero.
    /// </summary>
    private int mUserLeftCounter;
    /// <summary>
    /// Test key set by Init and passed to every popup and to the bottom form for their analytics.
    /// </summary>
    private string mAB_Key;
    /// <summary>
    /// Set by OnUserRegistered after a successful purchase; once true, OnQuit no longer offers the
    /// keep-user popup.
    /// </summary>
    private bool mIsRegistered;
    public GameObject mScrollRect;

    public bool mIsAutoPlayVideo;

    /// <summary>
    /// Anchored y range of transMain within which the video may keep playing; outside it Update
    /// pauses the video.
    /// </summary>
    public float mLimitUpVideo;
    public float mLimitDownVideo;

    public RegisterPopupCtrl mBottomCore;
    public RegisterPopupCtrl mBottomChangeImage;
    public RegisterPopupCtrl mBottomNotice;
    /// <summary>
    /// Bottom form used by OnScrollToBottom. InitABTestingOptimizeIAP overwrites it with one of the
    /// three forms above, or leaves the inspector value for an unmatched variant.
    /// </summary>
    public RegisterPopupCtrl mBottomForm;

    private bool mIsActiveAutoScroll;

    /// <summary>
    /// Auto-scroll speed in anchored units per second, added to transMain's y each frame.
    /// </summary>
    public float mAutoScrollSpd;

    // Start is called before the first frame update
    private void Start()
    {
        // All popups start hidden; each one is shown only through its own OnEnter.
        mRegisterPopup.SetActive(false);
        mDetailPopup.SetActive(false);
        mKeepUserPopup.SetActive(false);
        if (mIsAutoPlayVideo && mVideoPlayer)
            mVideoPlayer.GetComponent<VideoPlayer>().Play();
        InitABTestingOptimizeIAP();
    }

    private void InitABTestingOptimizeIAP()
    {
        Debug.Log("HOME AB TEST: " + HomeManager.instance.abTestingIAP);

        // Each case turns on only the objects for its variant, and objects it does not mention
        // keep their scene state. An unmatched variant changes nothing, so transMain and
        // mBottomForm stay as assigned in the inspector.
        switch (HomeManager.instance.abTestingIAP)
        {
            case AB_TESTING_OPTIMIZE_IAP.UI_OLD:
                Debug.Log("40 % OLD");
                mBodyOLD.SetActive(true);
                mBodyNEWChangeTopImage.SetActive(false);
                mBodyNEWNotice.SetActive(false);

                mBottomOLD.SetActive(true);
                mBottomForm = mBottomCore;

                transMain = mBodyOLD.GetComponent<RectTransform>();
                break;
            case AB_TESTING_OPTIMIZE_IAP.UI_CHANGE_TOP_IMAGE:
                Debug.Log("20 % Job 1");
                mBottomForm = mBottomChangeImage;
                mBodyOLD.SetActive(false);
                mBodyNEWChangeTopImage.SetActive(true);
                // The new variants give their bottom form the body image of their own layout.
                mBottomForm.mImageBody = mImageBodyNEWChangeTopImage;
                mBodyNEWNotice.SetActive(false);
                mBottomOLD.SetActive(false);
                mBottomNEW_Notice.SetActive(true);
                transMain = mBodyNEWChangeTopImage.GetComponent<RectTransform>();
                break;
            case AB_TESTING_OPTIMIZE_IAP.UI_NOTICE:
                Debug.Log("20 % Job 2");
                mBottomForm = mBottomNotice;
                mBodyOLD.SetActive(false);
                mBodyNEWChangeTopImage.SetActive(false);
                mBottomForm.mImageBody = mImageNewNotice;
                mBodyNEWNotice.SetActive(true);
                // Only this variant turns on the cycling notice popup.
                mPopupNotice.SetActive(true);
                mBottomNEW_Notice.SetActive(true);
                transMain = mBodyNEWNotice.GetComponent<RectTransform>();
                break;
            case AB_TESTING_OPTIMIZE_IAP.UI_QUIT:
                Debug.Log("20 % Job 3");
                mBottomForm = mBottomCore;
                mBodyOLD.SetActive(true);
                mBodyNEWChangeTopImage.SetActive(false);
                mBodyNEWNotice.SetActive(false);
                // Same layout as UI_OLD, except that the keep-user content switches from the old
                // block to the new one.
                mKeepUserNEW.SetActive(true);
                mKeepUserOLD.SetActive(false);
                mBottomOLD.SetActive(true);
                transMain = mBodyOLD.GetComponent<RectTransform>();
                break;

            default:
                break;
        }

        // The chosen body becomes the scroll content, so dragging and the auto-scroll in Update
        // move the same RectTransform.
        scrollRect.content = transMain;
    }

    public void Init(string abTestKey)
    {
        mAB_Key = abTestKey;
    }

    private bool mIsVideoPlaying = true;

    /// <summary>
    /// Toggles play and pause. The video player's children are shown while paused and hidden while
    /// playing, acting as a paused overlay; OnEnter, OnExit and Update keep the same pairing.
    /// </summary>
    public void OnClickVideo()
    {
        mIsVideoPlaying = !mIsVideoPlaying;
        if (mIsVideoPlaying)
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Play();
            var childCount = mVideoPlayer.transform.childCount;
            for (int i = 0; i < childCount; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(false);
        }
        else
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Pause();
            var childCount = mVideoPlayer.transform.childCount;
            for (int i = 0; i < childCount; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void OnUserRegistered()
    {
        mIsRegistered = true;
    }

    /// <summary>
    /// Pauses the video first so it does not play behind the popup; from is the source the popup
    /// logs for tracking.
    /// </summary>
    public void OnShowRegisterPopup(string from = "null")
    {
        OnExit();
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(this, mAB_Key, from);
    }

    public void OnShowDetailPopup()
    {
        OnExit();
        mDetailPopup.GetComponent<DetailPopupCtrl>().OnEnter(this, mAB_Key);
    }

    /// <summary>
    /// Incrementing the counter here makes the popup a one-time offer, so a second OnQuit goes
    /// straight to ForceQuitPanel.
    /// </summary>
    public void OnShowKeepUserPopup()
    {
        OnExit();
        mUserLeftCounter++;
        mKeepUserPopup.GetComponent<KeepUserPopupCtrl>().OnEnter(this, mAB_Key);
    }

    /// <summary>
    /// Example: an unregistered user's first quit shows the keep-user popup. After that, or once
    /// the user has registered, the panel is destroyed.
    /// </summary>
    public void OnQuit()
    {
        if (mUserLeftCounter == 0 && !mIsRegistered)
        {
            OnShowKeepUserPopup();
            return;
        }
        ForceQuitPanel();
    }

    /// <summary>
    /// When HomeManager.isBackHome is set, this notifies HomeManager through OnClickBackInfoParent
    /// before destroying the panel; otherwise it only destroys the panel.
    /// </summary>
    public void ForceQuitPanel()
    {
        if (!HomeManager.instance.isBackHome)
        {
            Destroy(gameObject);
            return;
        }

        HomeManager.instance.OnClickBackInfoParent();

        Destroy(gameObject);
    }

    /// <summary>
    /// Resumes after a popup closes by marking the video as playing, playing it and hiding the
    /// overlay children; skipped when no video player is assigned.
    /// </summary>
    public void OnEnter()
    {
        if (mVideoPlayer)
        {
            mIsVideoPlaying = true;
            mVideoPlayer.GetComponent<VideoPlayer>().Play();
            var childCount = mVideoPlayer.transform.childCount;
            for (int i = 0; i < childCount; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnExit()
    {
        if (mVideoPlayer)
        {
            mIsVideoPlaying = false;
            mVideoPlayer.GetComponent<VideoPlayer>().Pause();
            var childCount = mVideoPlayer.transform.childCount;
            for (int i = 0; i < childCount; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Tags the bottom form with the tracking source and test key so its analytics use them. It
    /// then blocks manual vertical scrolling, which Update re-enables on reaching limitPos.
    /// </summary>
    public void OnScrollToBottom(string trackingLine = "null")
    {
        mBottomForm.SetTrackingLine(trackingLine);
        mBottomForm.SetABTest(mAB_Key);
        mScrollRect.GetComponent<MyScrollRect>().vertical = false;
        GetMaxPositionScrollView();
        mIsActiveAutoScroll = true;
    }

    private float limitPos = -1;
    /// <summary>
    /// Old layouts stop at the height of the scroll view's first child, and the new layouts stop at
    /// y = 5. For an unlisted variant limitPos keeps its previous value, initially -1, which Update
    /// treats as no limit.
    /// </summary>
    private void GetMaxPositionScrollView()
    {
        switch (HomeManager.instance.abTestingIAP)
        {
            case AB_TESTING_OPTIMIZE_IAP.UI_OLD:
            case AB_TESTING_OPTIMIZE_IAP.UI_QUIT:
                limitPos = mScrollRect.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
                break;
            case AB_TESTING_OPTIMIZE_IAP.UI_CHANGE_TOP_IMAGE:
            case AB_TESTING_OPTIMIZE_IAP.UI_NOTICE:
                limitPos = 5f;
                break;
        }
    }

    private void Update()
    {
        if (mIsActiveAutoScroll)
        {
            // Example: with mAutoScrollSpd 2000 and a 0.016 s frame, y rises by 32 per frame until
            // it passes limitPos. It is then clamped there, auto-scroll ends and manual scrolling
            // returns.
            var pos = transMain.anchoredPosition;
            pos.y += mAutoScrollSpd * Time.deltaTime;
            if (limitPos > 0 && pos.y > limitPos)
            {
                pos.y = limitPos;
                mIsActiveAutoScroll = false;
                mScrollRect.GetComponent<MyScrollRect>().vertical = true;
            }
            transMain.anchoredPosition = pos;
        }
        // Pauses once the content leaves the mLimitUpVideo–mLimitDownVideo range. Scrolling back
        // does not resume it; only OnClickVideo or OnEnter do.
        if (mIsVideoPlaying && mVideoPlayer)
        {
            var pos = transMain.anchoredPosition;
            if (pos.y < mLimitUpVideo || pos.y > mLimitDownVideo)
            {
                mIsVideoPlaying = false;
                mVideoPlayer.GetComponent<VideoPlayer>().Pause();
                var childCount = mVideoPlayer.transform.childCount;
                for (int i = 0; i < childCount; i++)
                    mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        // In the two new layouts the new bottom bar appears only after the content has scrolled
        // past y = 400.
        if (HomeManager.instance.abTestingIAP == AB_TESTING_OPTIMIZE_IAP.UI_NOTICE || HomeManager.instance.abTestingIAP == AB_TESTING_OPTIMIZE_IAP.UI_CHANGE_TOP_IMAGE)
        {
            mBottomNEW_Notice.SetActive(transMain.anchoredPosition.y > 400);
        }

    }
}
