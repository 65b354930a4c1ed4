using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace StoryGame
{
    /// <summary>
    /// A level-3 story, loaded from its pack ("StoryGameCtrl"). It keeps its pack, its step id, the
    /// speech recogniser and the Game scene's callbacks, and whether the part is paused.
    /// It builds one page per entry of the step's questions (text, audio url, image url, focus,
    /// reading), plays the current page, turns pages and reports the scores of the reading pages.
    /// </summary>
    public class StoryCtrl : ExtraGame
    {
        public CustomSpeechRecognizer customSpeechRecognizer;
        public bool mIsPaused;

        public StoryPageCtrl mPagePrefab;
        public Transform mPagesParent;
        public AudioSource mAudioPlayer;
        public LorrorixSmartTeacherCtrl mTeacher;

        List<StoryPageCtrl> mPages = new List<StoryPageCtrl>();
        Dictionary<int, int> mScores = new Dictionary<int, int>();
        int mCurrent;
        bool mIsEnded;

        public void AssignBundle(AssetBundle bundle)
        {
            mBundle = bundle;
        }

        public void OnPauseGame()
        {
            mIsPaused = true;
            CancelInvoke();
            StoryPageCtrl p = CurrentPage();
            if (p)
            {
                p.CancleAllTask();
                p.StopAllCoroutines();
            }
        }

        public void OnResumeGame()
        {
            mIsPaused = false;
            StoryPageCtrl p = CurrentPage();
            if (p && !p.IsStudyDone())
            {
                p.PlayPage();
            }
        }

        public void Start()
        {
            if (!mTeacher)
            {
                mTeacher = gameObject.AddComponent<LorrorixSmartTeacherCtrl>();
            }
            mTeacher.SetSpeechPlugin(customSpeechRecognizer);
            if (!mAudioPlayer)
            {
                mAudioPlayer = gameObject.AddComponent<AudioSource>();
            }
            StartCoroutine(BuildPages());
        }

        IEnumerator BuildPages()
        {
            Data data;
            if (!APIRequest.instance.dicData.TryGetValue(mGameId.ToString(), out data) || data.questions == null)
            {
                Debug.Log("[Story] no pages for step " + mGameId);
                EndStory();
                yield break;
            }
            // The media come first, so that all pages are added in one frame and each page counts
            // the others when it numbers itself.
            AudioClip[] clips = new AudioClip[data.questions.Count];
            Sprite[] images = new Sprite[data.questions.Count];
            for (int i = 0; i < data.questions.Count; i++)
            {
                Question q = data.questions[i];
                AudioClip clip = null;
                Sprite image = null;
                if (!string.IsNullOrEmpty(q.audio))
                {
                    using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(Url(q.audio), AudioType.MPEG))
                    {
                        yield return www.SendWebRequest();
                        if (!www.isNetworkError && !www.isHttpError)
                        {
                            clip = DownloadHandlerAudioClip.GetContent(www);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(q.image))
                {
                    using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(Url(q.image)))
                    {
                        yield return www.SendWebRequest();
                        Texture2D tex = (www.isNetworkError || www.isHttpError) ? null : DownloadHandlerTexture.GetContent(www);
                        if (tex)
                        {
                            image = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        }
                    }
                }

                clips[i] = clip;
                images[i] = image;
            }
            // Added last page first, so the first page is drawn on top.
            List<StoryPageCtrl> pages = new List<StoryPageCtrl>();
            for (int i = data.questions.Count - 1; i >= 0; i--)
            {
                Question q = data.questions[i];
                StoryPageCtrl page = Instantiate(mPagePrefab, mPagesParent);
                page.mPageId = i + 1;
                page.Init(q.text ?? "", clips[i], images[i], string.IsNullOrEmpty(q.focus) ? "Empty" : q.focus);
                page.SetReadingRequired(q.reading);
                page.SetStage(ePageStage.ePage_front);
                page.AssigneAudioPlayer(mAudioPlayer);
                page.AssignTeacher(mTeacher);
                page.RegisterTrasnCB(OnPageTransitionDone);
                page.RegisterPageDoneCB(OnPageDone);
                page.RegisterPageScoreCB(OnPageScore);
                pages.Insert(0, page);
            }
            // The cover (page 0) goes on top: the story's name and author; it plays by itself.
            StoryPageCtrl cover = Instantiate(mPagePrefab, mPagesParent);
            cover.mPageId = 0;
            cover.SetCoverPage(true);
            cover.Init(data.name ?? "", null, null, "Empty");
            cover.SetCoverInfor(data.name ?? "", data.description ?? "");
            cover.SetStage(ePageStage.ePage_front);
            cover.AssigneAudioPlayer(mAudioPlayer);
            cover.AssignTeacher(mTeacher);
            cover.RegisterTrasnCB(OnPageTransitionDone);
            cover.RegisterPageDoneCB(OnPageDone);
            cover.RegisterPageScoreCB(OnPageScore);
            pages.Insert(0, cover);
            mPages = pages;
            mCurrent = 0;
            // The cover plays itself once started.
        }

        static string Url(string url)
        {
            return url.Contains("https://") ? url : LocalPathUtils.domain + url;
        }

        StoryPageCtrl CurrentPage()
        {
            return mCurrent < mPages.Count ? mPages[mCurrent] : null;
        }

        /// <summary>The Next button: turns the current page over.</summary>
        public void NextPage()
        {
            StoryPageCtrl p = CurrentPage();
            if (mIsPaused || !p)
            {
                return;
            }
            CancelInvoke("NextPage");
            p.CancleAllTask();
            p.StopAllCoroutines();
            p.TransitionPage(ePageTransition.ePage_Next);
        }

        /// <summary>The Back button: turns the previous page back.</summary>
        public void PreviousPage()
        {
            if (mIsPaused || mIsEnded || mCurrent == 0 || mCurrent > mPages.Count)
            {
                return;
            }
            CancelInvoke("NextPage");
            StoryPageCtrl p = CurrentPage();
            if (p)
            {
                p.CancleAllTask();
                p.StopAllCoroutines();
            }
            mPages[mCurrent - 1].TransitionPage(ePageTransition.ePage_Previous);
        }

        void OnPageTransitionDone(int pageId, ePageTransition trans)
        {
            // A page's id is its place (the cover is 0); after Next the page below is current,
            // after Previous the page turned back is.
            mCurrent = trans == ePageTransition.ePage_Next ? pageId + 1 : pageId;
            StoryPageCtrl p = CurrentPage();
            if (!p)
            {
                EndStory();
            }
            else if (!mIsPaused)
            {
                p.PlayPage();
            }
        }

        void OnPageDone(int pageId)
        {
            StoryPageCtrl p = CurrentPage();
            // A page left before its turn ended may still report; only the current one counts.
            if (!p || p.mPageId != pageId || mIsPaused)
            {
                return;
            }
            if (p.IsAllowAutoNext())
            {
                Invoke("NextPage", p.mTimeToNext);
            }
        }

        void OnPageScore(int pageId, int score, string text)
        {
            if (mPages[pageId].IsCoverPage())
            {
                return;
            }
            if (mUpPointHandler != null)
            {
                mUpPointHandler(mGameId, pageId, text, score);
            }
            mScores[pageId] = score;
        }

        /// <summary>
        /// Final score: the mean of the page scores (a page without reading counts 100).
        /// </summary>
        void EndStory()
        {
            if (mIsEnded)
            {
                return;
            }
            mIsEnded = true;
            int sum = 0;
            foreach (int s in mScores.Values)
            {
                sum += s;
            }
            int final = mScores.Count == 0 ? 0 : sum / mScores.Count;
            if (mUpFinalPointHandler != null)
            {
                mUpFinalPointHandler(mGameId, final);
            }
            if (mEndGameCallback != null)
            {
                mEndGameCallback(mGameId);
            }
        }
    }
}
