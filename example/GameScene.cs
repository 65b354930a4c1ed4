// The host's part: the "Game" scene where a part's steps play (StatusManagerWhilePlayingGame), its
// prefabs (the quit panel, the video step), the "MiniGame" pack asset (a multiple-choice mini game),
// and the "PartRating" scene with the part's stars.
using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
    /// <summary>
    /// Builds the game scene and the part-rating scene, plus Canvas and Games, which the library's
    /// detail scene also calls.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The manager object stays inactive until its fields, canvas and games are set, so its
        /// components wake up fully wired.
        /// </summary>
        public static void Build()
        {
            var prefabs = Ui.Node(null, "Prefabs");
            prefabs.SetActive(false);

            var managerGo = Ui.Node(null, "GameManager");
            managerGo.SetActive(false);
            var game = managerGo.AddComponent<StatusManagerWhilePlayingGame>();
            var loading = managerGo.AddComponent<LoadingPanelController>();
            // The game manager and the loading controller reference each other both ways, through
            // loadingPanelController and gameplayController.
            game.loadingPanelController = loading;
            game.customSpeechRecognizer = managerGo.AddComponent<CustomSpeechRecognizer>();
            loading.gameplayController = game;

            var canvas = Canvas("GameCanvas", game, loading);
            // The PanelGamePlay tag must be declared in the project for this assignment to
            // succeed; the same canvas is kept as mDefaultCanvas.
            canvas.gameObject.tag = "PanelGamePlay";
            game.mDefaultCanvas = canvas.gameObject;
            // The live-class panel is a separate scene-root object, hidden at start.
            game.PanelLiveClass = Ui.Node(null, "PanelLiveClass", typeof(LiveClassController));
            game.PanelLiveClass.SetActive(false);

            var quit = Ui.Node(prefabs.transform, "PanelQuit", typeof(Canvas));
            quit.tag = "PanelQuit";
            Ui.Label(quit.transform, "Text", "Con có muốn dừng học không?");
            // Both quit buttons first call OnClickPauseGame and then resume the step or quit.
            // HomeManager.instance is read when the button is clicked, not while building, so a
            // Home manager has to exist by then.
            Ui.Button(quit.transform, "BtnContinue", "Học tiếp", () => { HomeManager.instance.OnClickPauseGame(); game.OnStepResume(); });
            Ui.Button(quit.transform, "BtnQuit", "Thoát", () => { HomeManager.instance.OnClickPauseGame(); game.OnClickQuitGame(); });
            game.panelQuitPrefab = quit;

            Games(prefabs.transform, canvas, game);
            managerGo.SetActive(true);
        }

        /// <summary>The canvas of the games: their root, the pause and skip buttons, the loading panel.</summary>
        internal static Transform Canvas(string name, StatusManagerWhilePlayingGame game, LoadingPanelController loading)
        {
            var canvas = Ui.Canvas(name);
            game.gameRoot = Ui.Node(canvas, "GameRoot").transform;
            game.canvas_2 = Ui.Node(canvas, "Canvas2").transform;
            // The pause and skip buttons get no handler here.
            game.buttonPause = Ui.Button(canvas, "BtnPause", "Tạm dừng", null).gameObject;
            game.mCheatNextBtn = Ui.Button(canvas, "BtnCheatNext", "Bỏ qua", null).gameObject;
            var panel = Ui.Node(canvas, "PanelLoading").AddComponent<PanelLoading>();
            panel._slider = Ui.Add<Slider>(panel.transform, "Slider");
            panel.textLoading = Ui.Label(panel.transform, "TextLoading", "");
            loading.panelLoading = panel;
            // DefaultCamera is created at the scene root, outside the canvas.
            game.mDefaultCamera = Ui.Node(null, "DefaultCamera", typeof(Camera));
            // The render texture is 1280 by 720 with a depth of 0, so it has no depth buffer.
            game.videoTexture = new RenderTexture(1280, 720, 0);
            return canvas;
        }

        /// <summary>The games a step can be: the video prefab, the pack assets, and the input the speech stand-in hears.</summary>
        internal static void Games(Transform prefabs, Transform canvas, StatusManagerWhilePlayingGame game)
        {
            // a video step: kept inactive until the part reaches it
            var video = Ui.Node(prefabs, "VideoGame");
            // The template is tagged "Video" and carries VideoGame, with a child holding the
            // VideoPlayer and ChildVideo.
            video.SetActive(false);
            video.tag = "Video";
            var videoGame = video.AddComponent<VideoGame>();
            Ui.Node(video.transform, "Video", typeof(VideoPlayer), typeof(ChildVideo));
            videoGame.buttonSkip = Ui.Button(video.transform, "BtnSkip", "Bỏ qua", null);
            // The list is built from an eight-slot array, so it already holds 8 null entries; an
            // empty list would throw on the indexer below. Only the video slot is filled.
            game.GameType = new List<GameObject>(new GameObject[8]);
            game.GameType[(int)eGamePlatform.G_PLATFORM_VIDEO] = video;

            // Both pack objects are built once under the inactive holder and registered under the
            // names "MiniGame" and "StoryGameCtrl".
            AssetBundle.RegisterAsset("MiniGame", MiniGame(prefabs));
            AssetBundle.RegisterAsset("StoryGameCtrl", Story(prefabs));
            // what the child reads aloud: the speech stand-in hears the phrase typed here
            game.customSpeechRecognizer.mInput = Ui.Add<InputField>(canvas, "InputSpeech");
        }

        /// <summary>Two turns: a question and two answers each; an answer is a button.</summary>
        static GameObject MiniGame(Transform prefabs)
        {
            var root = Ui.Node(prefabs, "MiniGame");
            var edu = root.AddComponent<EduMiniGame>();
            // Both the rule type and the score type are set to choose-the-correct-object.
            edu.mGameRuleType = eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ;
            edu.mScoreType = eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ;
            // Two turns and a base score of 2, matching the two Turn calls below.
            edu.mTotalTurn = edu.mTotalBaseScore = 2;
            // There is one entry per turn, in turn order. Each is that turn's correct answer text:
            // "Hello" for turn 1 and "Red" for turn 2.
            edu.mListTurnContents = new List<string> { "Hello", "Red" };
            edu.mEndingPhaseDuration = 1;
            // The question, guiding and tutorial times are all 60; the ending phase is 1.
            edu.mTimeToShowQuestion = edu.mTimeToShowGuilding = edu.mTimeToShowTut = 60;
            edu.mLeftCountdown = Ui.Add<Slider>(root.transform, "LeftCountdown");
            edu.mRightCountdown = Ui.Add<Slider>(root.transform, "RightCountdown");

            // The intro sequence is tagged MGame_GP_Object and runs in State_Intro after a delay
            // of 1. With mStartPlayWhenDone set, it starts play when it finishes.
            var intro = Ui.Node(root.transform, "Intro").AddComponent<ActionSequence>();
            intro.tag = "MGame_GP_Object";
            intro.mRunOnState = GameState.State_Intro;
            intro.mDelay = new DelayActionAttribute { mDelayTime = 1 };
            intro.mStartPlayWhenDone = true;

            // The correct answer is first in turn 1 and second in turn 2, so its position is not
            // fixed.
            Turn(root.transform, 1, "Câu 1: Which one means \"Xin chào\"?", ("Hello", true), ("Goodbye", false));
            Turn(root.transform, 2, "Câu 2: Which colour is \"màu đỏ\"?", ("Blue", false), ("Red", true));
            return root;
        }

        /// <summary>A story: its pages (a front with the text, a back with the picture) and the page buttons.</summary>
        static GameObject Story(Transform prefabs)
        {
            // The page template carries a Canvas and an AudioSource, StoryPageCtrl for its faces
            // and TextFocusCtrl for the story text on the front.
            var page = Ui.Node(prefabs, "Page", typeof(Canvas), typeof(AudioSource));
            var p = page.AddComponent<StoryGame.StoryPageCtrl>();
            var focus = page.AddComponent<StoryGame.TextFocusCtrl>();
            p.mFrontPage = Ui.Node(page.transform, "Front");
            focus.mTextObj = (TMPro.TextMeshProUGUI)Ui.TmpLabel(p.mFrontPage.transform, "TextStory");
            p.mBackPage = Ui.Node(page.transform, "Back");
            Ui.Image(p.mBackPage.transform, "Image");
            p.mPageNumberTxt = (TMPro.TextMeshProUGUI)Ui.TmpLabel(page.transform, "PageNumber");
            p.mReadingPartObjs = Ui.Node(page.transform, "ReadingPart");
            // The cover, with story name and author, lives under the front page and starts hidden.
            p.mCoverpageUI = Ui.Node(p.mFrontPage.transform, "Cover");
            p.mStoryName = (TMPro.TextMeshProUGUI)Ui.TmpLabel(p.mCoverpageUI.transform, "StoryName");
            p.mAuthor = (TMPro.TextMeshProUGUI)Ui.TmpLabel(p.mCoverpageUI.transform, "Author");
            p.mCoverpageUI.SetActive(false);
            // The record control sits under ReadingPart, and its "Recording" mic icon starts
            // hidden.
            p.mRecordBtn = Ui.Node(p.mReadingPartObjs.transform, "Record").AddComponent<StoryGame.RecordButtonCtrl>();
            Ui.Image(p.mRecordBtn.transform, "Recording", "icon_mic").gameObject.SetActive(false);
            Ui.Button(page.transform, "BtnListen", "Nghe lại", p.UserClickPlayAudio);
            // Three star images under a starFxController form a separate template in the holder,
            // referenced by the page as ParticleStarPrefab.
            var stars = Ui.Node(prefabs, "ParticleStar").AddComponent<StoryGame.starFxController>();
            for (int i = 1; i <= 3; i++) Ui.Image(stars.transform, "Star" + i, "star");
            p.ParticleStarPrefab = stars.gameObject;
            p.mStransitionDuration = 0.5f;
            p.mTimeToNext = 1;
            // Each field name doubles as the clip's path under "story/", so mRetryAudio loads
            // "story/mRetryAudio". A missing clip loads as null.
            foreach (var f in new[] { "mGoodJobAudio", "mNotBadAudio", "mPerfectAudio", "mExellentAudio", "mRetryAudio", "mPageTransAudio" })
                Ui.Set(p, f, Resources.Load<AudioClip>("story/" + f));

            var root = Ui.Node(prefabs, "StoryGameCtrl");
            var story = root.AddComponent<StoryGame.StoryCtrl>();
            // mPagePrefab is the page component built above, and mPagesParent is the Pages object
            // under the story root.
            story.mPagePrefab = p;
            story.mPagesParent = Ui.Node(root.transform, "Pages").transform;
            var bar = Ui.Node(root.transform, "PageButtons");
            // The page bar's buttons call the story controller's PreviousPage and NextPage.
            Ui.Button(bar.transform, "BtnPrevPage", "Trang trước", story.PreviousPage);
            Ui.Button(bar.transform, "BtnNextPage", "Trang sau", story.NextPage);
            return root;
        }

        static void Turn(Transform root, int turn, string question, params (string text, bool correct)[] answers)
        {
            // The question and its answers are siblings under the game root, tied to their turn
            // only by mTurn.
            var q = Ui.Node(root, "Question" + turn).AddComponent<ActionSequence>();
            q.mTurn = turn;
            Ui.Label(q.transform, "Text", question);
            // Only turn 1's question and answers start active; later turns start hidden.
            q.gameObject.SetActive(turn == 1);
            int n = 0;
            foreach (var (text, correct) in answers)
            {
                // n++ is read before it increments, so answers are named by turn and letter:
                // Answer1A, Answer1B, then Answer2A, Answer2B.
                var a = Ui.Node(root, "Answer" + turn + (char)('A' + n++), typeof(Image), typeof(Button)).AddComponent<ActionSequence>();
                a.mTurn = turn;
                // Each answer carries whether it is correct, and its click calls its own OnClick.
                a.mIsCorrect = correct;
                Ui.Label(a.transform, "Text", text);
                a.GetComponent<Button>().onClick.AddListener(a.OnClick);
                a.gameObject.SetActive(turn == 1);
            }
        }

        /// <summary>The stars of the part just played.</summary>
        public static void BuildPartRating()
        {
            // The panel is built hidden with every star off, then activated once complete.
            var canvas = Ui.Canvas("PartRatingCanvas");
            var rating = Ui.Node(canvas, "PanelRatingPart");
            rating.tag = "PanelRatingPart";
            rating.SetActive(false);
            var stars = rating.AddComponent<AnimtionStarRatingPart>();
            Ui.Label(rating.transform, "Text", "Giỏi lắm!");
            // Star1 to Star3 fill the stars array in that order.
            stars.stars = new[] { 1, 2, 3 }.Select(i => Ui.Image(rating.transform, "Star" + i, "star").gameObject).ToArray();
            foreach (var st in stars.stars) st.SetActive(false);
            rating.SetActive(true);
        }
    }
}
