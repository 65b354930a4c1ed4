/*
 * Runs one page of a flip-book story: front text, back image, narration, and optionally a timed
 * reading test scored by a speech teacher. Play flows PlayPage, then StartReadingPart after the
 * narration. Next comes StopSpeaking, from a 7 s timeout or the teacher's result, then
 * CaculateResult. From there it goes to RetryTurn or EndReadingPart, and finally PageDone notifies
 * listeners. Init, AssigneAudioPlayer and AssignTeacher must run before play, because those
 * members are used without checks. Page turns rotate the RectTransform with a DOTween tween and
 * swap faces at the 90° point.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace StoryGame
{
    public class StoryPageCtrl : MonoBehaviour
    {
        
        /// <summary>
        /// Shown in the page counter and passed to every registered callback.
        /// </summary>
        public int mPageId;
        public ePageStage mCurrentStage;
        /// <summary>
        /// Length in seconds of the flip rotation tween in DoTransition.
        /// </summary>
        public float mStransitionDuration;
        public TextMeshProUGUI mPageNumberTxt;
        /// <summary>
        /// Hidden in Start when no reading is required or on the cover page. It is also the parent
        /// of the spawned star effect.
        /// </summary>
        public GameObject mReadingPartObjs;
        public GameObject mFrontPage;
        public GameObject mBackPage;
        public RecordButtonCtrl mRecordBtn;

        string mStoryText;
        string mFocusConfigString;
        Sprite mStoryImage;
        AudioClip mAudio;

        public AudioClip mGoodJobAudio;
        public AudioClip mNotBadAudio;
        public AudioClip mPerfectAudio;
        public AudioClip mExellentAudio;
        public AudioClip mRetryAudio;
        public AudioClip mPageTransAudio;

        /// <summary>
        /// Set at the end of Start. Before that, SetStage only records the stage and leaves the
        /// faces untouched.
        /// </summary>
        bool mIsStarted = false;

        TextFocusCtrl mTextFocusCtrl;
        AudioSource mAudioPlayer;
        /// <summary>
        /// True from the start of a flip tween until its OnComplete, so TransitionPage ignores new
        /// requests in between.
        /// </summary>
        bool mIsTransitioning;
        bool mIsRequireReading = false;
        bool mIsCoverPage = false;
        bool mIsStudyDone = false;
        bool mIsPageStarted = false;
        /// <summary>
        /// While true, ManualStarPage does nothing and IsAllowAutoNext returns false. DoTransition
        /// clears it.
        /// </summary>
        bool mIsManualStartpage = false;

        /// <summary>
        /// Hides the front-page story text and shows the title and author UI instead.
        /// </summary>
        public void SetCoverInfor(string storyname, string author)
        {
            mFrontPage.transform.Find("TextStory").gameObject.SetActive(false);
            mCoverpageUI.SetActive(true);

            mStoryName.text = storyname;
            mAuthor.text = author;
        }

        public bool IsStudyDone()
        {
            return mIsStudyDone;
        }

        /// <summary>
        /// Auto-advance is allowed only if the page was not started by hand and the narration was
        /// not replayed by the user.
        /// </summary>
        public bool IsAllowAutoNext()
        {
            return !mIsManualStartpage && mAllowAutoNext;
        }

        public bool IsPageStartedPlay()
        {
            return mIsPageStarted;
        }

        /// <summary>
        /// Sets the manual flag, which blocks ManualStarPage and auto-advance until the next
        /// transition.
        /// </summary>
        public void TurnOffManualStartpage()
        {
            mIsManualStartpage = true;
        }

        /// <summary>
        /// Starts the page at most once per visit. It is ignored if PlayPage already ran, for
        /// example through the cover page's timed start.
        /// </summary>
        public void ManualStarPage()
        {
            if (mIsManualStartpage || mIsPageStarted)
            {
                return;
            }
            PlayPage();
            mIsManualStartpage = true; // Nếu click rồi thì không tự động next nữa
        }

        /// <summary>
        /// Replays narration only. It schedules nothing, so the page's timers are unaffected.
        /// </summary>
        public void UserClickPlayAudio()
        {
            mAllowAutoNext = false; // Nếu click rồi thì không tự động next nữa
            if (mAudio != null)
            {
                mAudioPlayer.PlayOneShot(mAudio);
            }
        }

        /// <summary>
        /// Registers OnReceiveFinalResult with the teacher. StartReadingPart registers it again
        /// before each listening turn.
        /// </summary>
        public void AssignTeacher(LorrorixSmartTeacherCtrl teacher)
        {
            mSmartTeacher = teacher;
            mSmartTeacher.RegisterReceiveResult(new LorrorixSmartTeacherCtrl.DelegateResult(OnReceiveFinalResult));
        }

        public void SetCoverPage(bool iscover)
        {
            mIsCoverPage = iscover;
        }

        #region transition callback

        public delegate void OnPageTransitionDone(int pageIndex, ePageTransition trans);
        /// <summary>
        /// Callback lists are invoked in registration order, null entries are skipped, and nothing
        /// is ever removed.
        /// </summary>
        List<OnPageTransitionDone> mListTranstionDoneCB = new List<OnPageTransitionDone>();

        public delegate void OnPageDone(int pageIndex);
        List<OnPageDone> mListPageDoneCB = new List<OnPageDone>();

        /// <summary>
        /// pageIndex-score-text
        /// </summary>
        public delegate void PageScoreCallback(int pageIndex, int score, string text);
        List<PageScoreCallback> mListPageScoreCB = new List<PageScoreCallback>();

        public void RegisterTrasnCB(OnPageTransitionDone cb)
        {
            mListTranstionDoneCB.Add(cb);
        }

        public void RegisterPageDoneCB(OnPageDone cb)
        {
            mListPageDoneCB.Add(cb);
        }

        public void RegisterPageScoreCB(PageScoreCallback cb)
        {
            mListPageScoreCB.Add(cb);
        }
        #endregion

        /// <summary>
        /// Nếu click trang đầu thì cho phép tự động next
        /// </summary>
        bool mAllowAutoNext = true;
        

        /// <summary>
        /// Init can run before Start, when mTextFocusCtrl is still null. Start therefore repeats
        /// the text, image and focus setup with whatever content Init stored.
        /// </summary>
        public void Start()
        {
            mTextFocusCtrl = gameObject.GetComponent<TextFocusCtrl>();
            
            if (mFrontPage)
            {
                mFrontPage.transform.Find("TextStory").gameObject.GetComponent<TextMeshProUGUI>().text=mStoryText;
               
            }
            if (mBackPage)
            {
                mBackPage.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = mStoryImage;
            }
            if (mTextFocusCtrl)
            {
                // The focus timing falls back to 1 s when there is no clip, unlike PlayPage's 0 s.
                float audioLength = 1f;
                if (mAudio)
                {
                    audioLength = mAudio.length;
                }
                mTextFocusCtrl.Init(mStoryText, mFocusConfigString,audioLength);
            }
            // The front face shows at Y rotation 180 and the back face at Y rotation 0.
            // DoTransition rotates between these two angles.
            switch (mCurrentStage)
            {
                case ePageStage.ePage_front:
                    gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
                    mFrontPage.SetActive(true);
                    mBackPage.SetActive(false);
                    break;
                case ePageStage.ePage_back:
                    gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
                    mFrontPage.SetActive(false);
                    mBackPage.SetActive(true);
                    break;
            }
            mIsStarted = true;

            // Start Page after 1.5s
            if (mIsCoverPage)
            {
                // Only the cover page plays by itself. Other pages wait for ManualStarPage or a
                // direct PlayPage call.
                Invoke("PlayPage", 1.5f);
            }

            // Shows the page number over the parent's child count minus one. For example, page 3
            // under a parent with 11 children reads "3/10".
            mPageNumberTxt.text =mPageId+"/"+ (gameObject.transform.parent.childCount-1);
            if(!mIsRequireReading || mIsCoverPage)
            {
                mReadingPartObjs.SetActive(false);
            }
        }

        public bool IsCoverPage()
        {
            return mIsCoverPage;
        }

        public void AssigneAudioPlayer(AudioSource source)
        {
            mAudioPlayer = source;
        }

        /// <summary>
        /// Schedules the next step after the narration. With a 4 s clip, a page without reading
        /// finishes at 6 s, and a reading page starts listening at 5.5 s.
        /// </summary>
        public void PlayPage()
        {
            mIsPageStarted = true;
            if (mAudio != null)
            {
                mAudioPlayer.PlayOneShot(mAudio);
            }

            if (mTextFocusCtrl && !mIsCoverPage)
            {
                mTextFocusCtrl.StartPlayAutoFocus();
            }

            float audioLength = mAudio != null ? mAudio.length : 0f;

            /// If Cover page the play page just play Audio without checking score
            if (!mIsRequireReading || mIsCoverPage)
            {
                // A fixed score of 100 is stored for pages without reading. PageDone still sends
                // nothing for the cover page.
                mScore = 100;
                Invoke("PageDone", audioLength + 2f);
            }
            else
            {
                Invoke("StartReadingPart", audioLength+1.5f);
            }
        }

        /// <summary>
        /// Zero means one retry is still available. PageDone resets it for the next visit.
        /// </summary>
        int mNumOfRetry=0;
        public float mTimeToNext;
        public GameObject mCoverpageUI;
        public TextMeshProUGUI mStoryName;
        public TextMeshProUGUI mAuthor;

        /// <summary>
        /// Makes sure CaculateResult starts once per listening turn, even when both the timeout and
        /// the teacher's result reach StopSpeaking.
        /// </summary>
        private bool mReceivedPoint;
        Coroutine mCaculateResultCoroutine;
        public GameObject ParticleStarPrefab;
        public GameObject _pointStarObj;
        /// <summary>
        /// The star count is written on the prefab asset itself before instantiating, so the copy
        /// gets it and the prefab keeps the last value.
        /// </summary>
        public void ShowStarEffect(int numOfStar)
        {
            
            ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
            _pointStarObj = Instantiate(ParticleStarPrefab, mReadingPartObjs.transform);
        }

        /// <summary>
        /// Reached either from the 7 s timeout scheduled in StartReadingPart or from
        /// OnReceiveFinalResult.
        /// </summary>
        void StopSpeaking()
        {
            mSmartTeacher.StopListion();

            // Use temp score
            if(HomeManager.instance.mIsWin7_Build && mScore == 0)
            {
                mScore = mSmartTeacher.GetTemScore();
            }

            // Unity cannot start a coroutine on an inactive object, so an inactive page skips
            // scoring entirely.
            if (gameObject.activeSelf && !mReceivedPoint)
            {
                mCaculateResultCoroutine = StartCoroutine(CaculateResult());
                mReceivedPoint = true;
            }

            
        }

        int mScore;
        bool isReceivedResult;
        #region LorrorixCallback  
        /// <summary>
        /// Cancelling the pending timeout first stops StopSpeaking from running a second time for
        /// the same turn.
        /// </summary>
        public void OnReceiveFinalResult(int totalScore, Dictionary<string, int> wordScores)
        {
            mScore = totalScore;
            Debug.Log(" Page OnReceiveFinalResult: " + totalScore);
            CancelInvoke("StopSpeaking");
            StopSpeaking();
            // This is set after StopSpeaking starts CaculateResult. It is still in place when
            // read, because CaculateResult waits 1 s before checking it.
            isReceivedResult = true;
        }
        #endregion


        /// <summary>
        /// Show an emotional expression depend on earn score
        /// </summary>
        IEnumerator CaculateResult()
        {
            mRecordBtn.StopRecording();
            yield return new WaitForSeconds(1f);
            Debug.Log("----CaculateResult listion----");
            
            // Clear focus word
            mTextFocusCtrl.ClearFocus();

            // Fix not return point if lorrorix record nothing
            if(mScore == 0)
            {
                mScore = mSmartTeacher.GetTemScore();
            }
            if(mScore == 0)
            {
                if (isReceivedResult)
                {
                    UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_RealPoint_0", "ISpeakResponse", "NotEmpty");
                }
                else
                {
                    UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_RealPoint_0", "ISpeakResponse", "Empty");
                }

                // Tracking Nội dung ghi âm trả về 0 điểm, nếu empty thì có nghĩa ghi âm bình thường, still 0 nghĩa là phiên trả về có nội dung khác hoặc không có nội dung
                // Service ok-cho phép ghi âm thì mới tracking được nội dung
                if (mSmartTeacher.mIsServiceOK && mSmartTeacher.mIsPermiosionOk)
                {
                    UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Content_Point0", "IspeakContent", this.mStoryText);
                }
            }

            // 75 or more gives 3 stars and 50 to 74 gives 2; both finish. 1 to 49 gives 1 star and
            // 0 gives none. Below 50, the first attempt retries once, so a score of 40 on both
            // attempts ends with 1 star.
            int stars = 0;
            if (mScore >= 50)
            {
                if (mScore >= 75)
                {
                    // 3 sao
                    ShowStarEffect(3);
                    stars = 3;
                }
                else
                {
                    ShowStarEffect(2);
                    stars = 2;
                }
                StartCoroutine(EndReadingPart(stars));
            }
            else
            {
                if (mScore>0)
                {
                    stars = 1;
                    ShowStarEffect(1);
                }
                else
                {
                    stars = 0;
                    ShowStarEffect(0);
                }
                
                if (mNumOfRetry == 0)
                {
                    mNumOfRetry++;
                    StartCoroutine(RetryTurn());
                }
                else
                {
                    StartCoroutine(EndReadingPart(stars));
                }
            }
        }

        /// <summary>
        /// Waits for the star effect, plays the retry prompt, waits its length plus 0.75 s, removes
        /// the stars and listens again. StartReadingPart resets the score.
        /// </summary>
        IEnumerator RetryTurn()
        {
            yield return new WaitForSeconds(1.05f);
            mAudioPlayer.PlayOneShot(mRetryAudio);

            yield return new WaitForSeconds(mRetryAudio.length+0.75f);

            /// Start play again
            mTextFocusCtrl.ClearFocus();
            mSmartTeacher.SetCorrectString(this.mStoryText);
            Destroy(_pointStarObj.gameObject);
            StartReadingPart();

        }

        /// <summary>
        /// 0 stars plays the "not bad" clip and 1 or 2 stars the "good job" clip. For 3 stars,
        /// Random.Range(0,2) returns 0 or 1, picking one of two clips with equal odds.
        /// </summary>
        IEnumerator EndReadingPart(int stars)
        {
            // Show a praise for lorrorix
            yield return new WaitForSeconds(1.5f);
            if (stars == 0)
            {
                mAudioPlayer.PlayOneShot(mNotBadAudio);
            }
            else if (stars == 1 || stars == 2)
            {
                mAudioPlayer.PlayOneShot(mGoodJobAudio);
            }
            else
            {
                if(UnityEngine.Random.Range(0,2) == 0)
                {
                    mAudioPlayer.PlayOneShot(mPerfectAudio);
                }
                else
                {
                    mAudioPlayer.PlayOneShot(mExellentAudio);
                }
                
            }
            yield return new WaitForSeconds(1.5f);
            PageDone();
        }


        /// <summary>
        /// After Start, this applies the same rotation and face setup as Start does. Before Start,
        /// it only stores the stage.
        /// </summary>
        public void SetStage(ePageStage newStage)
        {
            mCurrentStage = newStage;
            if (!mIsStarted)
                return;
            switch (mCurrentStage)
            {
                case ePageStage.ePage_front:
                    gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
                    mFrontPage.SetActive(true);
                    mBackPage.SetActive(false);
                    break;
                case ePageStage.ePage_back:
                    gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
                    mFrontPage.SetActive(false);
                    mBackPage.SetActive(true);
                    break;
            }
        }
        /// <summary>
        /// One false entry per space-separated word, refilled in Init and at every reading turn.
        /// </summary>
        List<bool> mDetailScore = new List<bool>();
        /// <summary>
        /// Init page
        /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        public void Init(string text, AudioClip Audio, Sprite image, string focusData)
        {
            mAudio = Audio;
            mStoryText = text;
            mStoryImage = image;
            mFocusConfigString = focusData;

            mDetailScore.Clear();
            foreach (string w in mStoryText.Split(' '))
            {
                mDetailScore.Add(false);
            }

            if (mFrontPage)
            {
                mFrontPage.transform.Find("TextStory").gameObject.GetComponent<TextMeshProUGUI>().text = text;
            }
            if (mBackPage)
            {
                mBackPage.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = mStoryImage;
            }
            if (mTextFocusCtrl)
            {
                float audioLength = 1f;
                if (mAudio)
                {
                    audioLength = mAudio.length;
                }
                mTextFocusCtrl.Init(mStoryText, mFocusConfigString, audioLength);
            }
        }

        /// <summary>
        /// Marks the page studied, resets retries, reports the score except on the cover page,
        /// notifies page-done listeners, then removes any star effect.
        /// </summary>
        void PageDone()
        {
            // Callback for page done
            mIsStudyDone = true;
            // Reset number of retry
            mNumOfRetry = 0;

            if (!mIsCoverPage)
            {
                SendPageScore();
            }

            /// Callback for page done
            foreach (OnPageDone cb in mListPageDoneCB)
            {
                if (cb != null)
                {
                    cb(mPageId);
                }
            }

            if (_pointStarObj)
            {
                Destroy(_pointStarObj.gameObject);
            }
        }

        /// <summary>
        /// Public, so the current score can also be reported outside PageDone, including the fixed
        /// 100 of non-reading pages.
        /// </summary>
        public void SendPageScore()
        {
            /// Callback for page result
            foreach (PageScoreCallback cb in mListPageScoreCB)
            {
                if (cb != null)
                {
                    cb(mPageId, mScore, mStoryText);
                }
            }
        }

        /// <summary>
        /// Returns false in every case.
        /// </summary>
        public bool IsDoneJob()
        {            
            return false;
        }

        public void OnGetResult()
        {
            
        }

        public void PlayAudio()
        {

        }

        LorrorixSmartTeacherCtrl mSmartTeacher;
        public void SetReadingRequired(bool isReadingRequired)
        {
            mIsRequireReading = isReadingRequired;            
        }

        #region reading part
        /// <summary>
        /// Rebuilds the word flags, sets the teacher's target sentence, zeroes the score and starts
        /// listening and recording. StopSpeaking is scheduled 7 s later as a timeout.
        /// </summary>
        void StartReadingPart()
        {
            mDetailScore.Clear();
            foreach(string w in mStoryText.Split(' '))
            {
                mDetailScore.Add(false);
            }

            // Send correct sentence
            mSmartTeacher.SetCorrectString(this.mStoryText);
            mScore = 0;

            // Register function for response handle
            mSmartTeacher.RegisterReceiveResult(new LorrorixSmartTeacherCtrl.DelegateResult(OnReceiveFinalResult));

            mSmartTeacher.StarListion();

            mRecordBtn.PlayRecording();

            // Both flags are cleared so the new turn can be scored afresh.
            isReceivedResult = false;
            mReceivedPoint = false;
            Invoke("StopSpeaking", 7f);
        }
        #endregion

        // Update is called once per frame
        public void Update()
        {
        }

        /// <summary>
        /// CancelInvoke drops every pending timer on this page: PlayPage, PageDone,
        /// StartReadingPart and StopSpeaking. It then stops audio, recording, listening, the
        /// highlight and the result coroutine.
        /// </summary>
        public void CancleAllTask()
        {
            CancelInvoke();

            if (mAudioPlayer.isPlaying)
            {
                mAudioPlayer.Stop();
            }

            if(_pointStarObj!=null)
                Destroy(_pointStarObj.gameObject);

            
            mRecordBtn.StopRecording();
            mSmartTeacher.StopListion();
            mTextFocusCtrl.ClearFocus();

            // The handle is cleared so a later cancel does not stop an already finished coroutine.
            if (mCaculateResultCoroutine != null)
            {
                StopCoroutine(mCaculateResultCoroutine);
                mCaculateResultCoroutine = null;
            }
        }
        #region navigation

        /// <summary>
        /// Clears the start flags for the new visit. Next rotates to Y 0 and Previous to Y 180.
        /// While the flip runs, the canvas sorting order is raised to 2 so this page draws above
        /// its neighbours, and it returns to 1 afterwards.
        /// </summary>
        void DoTransition(ePageTransition trans)
        {

            mIsPageStarted = false; // Reset Flag to normal state when do transition
            mIsManualStartpage = false; // Reset Flag to normal state when do transition
            mAllowAutoNext = true; // Reset Flag to normal state when do transition
            mAudioPlayer.PlayOneShot(mPageTransAudio);
            Vector3 eulerAngle = new Vector3(0, 0, 0);
            if (trans == ePageTransition.ePage_Next)
            {
                eulerAngle = new Vector3(0, 0, 0);
            }
            else if (trans == ePageTransition.ePage_Previous)
            {
                eulerAngle = new Vector3(0, 180, 0);
            }
            mIsTransitioning = true;
            gameObject.GetComponent<Canvas>().sortingOrder = 2;
            gameObject.GetComponent<RectTransform>().DOLocalRotate(eulerAngle, mStransitionDuration).OnUpdate(()=> 
            {
                
                if (trans == ePageTransition.ePage_Next)
                {
                    // A Next flip starts at Y 180 and falls toward 0. Once it passes 90, the back
                    // face replaces the front, and the stage check makes this happen once.
                    if (mCurrentStage == ePageStage.ePage_front&&gameObject.GetComponent<RectTransform>().localEulerAngles.y <= 90)

                    {
                        mCurrentStage = ePageStage.ePage_back;
                        mFrontPage.SetActive(false);
                        mBackPage.SetActive(true);
                    }
                }
                else if(trans == ePageTransition.ePage_Previous)
                {
                    // A Previous flip rises from 0 toward 180, so the front face returns once Y
                    // reaches 90.
                    if (mCurrentStage == ePageStage.ePage_back && gameObject.GetComponent<RectTransform>().localEulerAngles.y >= 90)
                    {
                    
                        mCurrentStage = ePageStage.ePage_front;
                        mFrontPage.SetActive(true);
                        mBackPage.SetActive(false);
                    }
                }
                
            }).OnComplete(() =>
            {
                gameObject.GetComponent<Canvas>().sortingOrder = 1;
                mIsTransitioning = false;

                // Callback for job requirement
                foreach (OnPageTransitionDone cb in mListTranstionDoneCB)
                {
                    if (cb != null)
                    {
                        cb(mPageId, trans);
                    }
                }
            });
        }

        /// <summary>
        /// Drops requests while a flip is running. Values other than Next and Previous are ignored.
        /// </summary>
        public void TransitionPage(ePageTransition trans)
        {
            if (mIsTransitioning)
            {
                return;
            }

            switch (trans)
            {
                case ePageTransition.ePage_Next:
                    {
                        DoTransition(trans);
                        break;
                    }
                case ePageTransition.ePage_Previous:
                    {
                        DoTransition(trans);
                        break;
                    }
            }
        }
        #endregion
    }
}
