/*
 * Plays lessons and their parts through the UI of an AppRun and checks the scene state, the
 * HomeManager panels and the progress stored on the server. PlayPart and BackToParts are shared
 * with other test classes. A part is played by calling PlayPart and then BackToParts, because the
 * part list returns only after the PartRating scene unloads. Progress asks the server's units API
 * for profile 2001 at level 24. Some tests change fields of the running EduMiniGame or PlayerPrefs
 * partway through the flow, so the order of the steps matters.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class LessonTests
    {
        /// <summary>
        /// Signs in, closes the intro and opens the first lesson. The three-second wait gives its
        /// part list time to load.
        /// </summary>
        static AppRun OpenFirstLesson() => new AppRun().SignIn().Do("click BtnCloseIntro", "click LessonButton[1]", "wait 3");

        /// <summary>Answers the part's mini game (after its video, if any) until the rating shows.</summary>
        internal static AppRun PlayPart(AppRun app) =>
            app.WaitFor("Answer1A").Do("wait 2", "click Answer1A").WaitFor("Answer2B").Do("wait 1", "click Answer2B").WaitFor("PanelRatingPart");

        /// <summary>Lets the rating pass and the part list come back.</summary>
        internal static AppRun BackToParts(AppRun app)
        {
            // Steps up to 300 times by 0.1 s, about 30 s of game time, while PartRating is still
            // loaded. If it never unloads the method still returns, and the caller's next
            // assertion is what fails.
            for (int i = 0; i < 300 && SceneManager.GetSceneByName("PartRating").isLoaded; i++) app.Do("wait 0.1");
            return app;
        }

        /// <summary>
        /// Returns the level-24 object from the units response, which holds lessonFinished,
        /// lessonPoints and partPoints.
        /// </summary>
        static JToken Progress(AppRun app) =>
            app.Api("units", ("levelId", "24"), ("profileId", "2001"))["profile"]["data"]["levelInfos"]["24"];

        [Fact]
        public void AnOpenLessonListsItsPartsWithTheFirstOpenAndALockedOneSaysSo()
        {
            // The second lesson is locked for a new user, so clicking it gives a popup text and no
            // part panel.
            using var app = new AppRun().SignIn().Do("click BtnCloseIntro", "click LessonButton[2]", "wait 1");
            Assert.Contains("PopUp2/Text", app.Screen);
            Assert.False(HomeManager.instance.PanelPart.activeSelf);
            // The second part of the first lesson is still locked, so clicking it shows the lock
            // popup and the Game scene is never loaded.
            app.Do("click BtnClose", "click LessonButton[1]", "wait 3", "click BtnPart[2]", "wait 1");
            Assert.Contains("PopUpPartLock(Clone)/PopUp1/Text", app.Screen);
            Assert.False(SceneManager.GetSceneByName("Game").isLoaded);

            Assert.Contains(app.Lines("PanelPart/NameLesson"), l => l.EndsWith("\"Hello!\""));
            Assert.Contains(app.Lines("PanelPart/DesLesson"), l => l.EndsWith("\"Bài học: Xin chào!\""));
            Assert.Equal(new[] { "Nghe và xem", "Luyện tập", "Thử thách" }, app.Lines("Part(Clone)/Name").Select(l => l.Split('"')[1]).ToArray());
            Assert.Equal(new[] { "1", "2", "3" }, app.Lines("Part(Clone)/Number").Select(l => l.Split('"')[1]).ToArray());
            // Two of the three parts carry a lock; only the first is open.
            Assert.Equal(2, app.Lines("BtnPart/PartLock").Length);
        }

        [Fact]
        public void ALessonWithMorePartsThanColoursListsThemAllAndLoads()
        {
            using var app = new AppRun();
            // The lesson's parts are a JArray on the server. Adding ids 10014 to 10016 before
            // SignIn gives six parts, which must all be numbered and loaded.
            var parts = (JArray)app.Server.Parts["1001"]["parts"];
            for (int i = 4; i <= 6; i++) parts.Add(new JObject { ["id"] = 10010 + i, ["name"] = "Phần " + i, ["partCode"] = "L1U01B01P" + i, ["imgPart"] = "" });
            app.SignIn().Do("click BtnCloseIntro", "click LessonButton[1]", "wait 3");
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, app.Lines("Part(Clone)/Number").Select(l => l.Split('"')[1]).ToArray());
            // Loadding1 being hidden shows the longer list finished loading.
            Assert.False(HomeManager.instance.Loadding1.activeSelf);
        }

        [Fact]
        public void APlayedPartIsRatedItsScoreKeptAndTheNextPartOpens()
        {
            using var app = OpenFirstLesson();
            app.Do("click BtnPart[1]", "wait 2");
            Assert.True(SceneManager.GetSceneByName("Game").isLoaded);
            PlayPart(app).Do("wait 1");
            Assert.Equal(3, app.Lines("PanelRatingPart/Star").Length);
            // The server stores 100 points for part 10011 as soon as the rating shows.
            Assert.Equal(100f, (float)Progress(app)["partPoints"]["10011"]);

            BackToParts(app).Do("wait 1");
            // The played part shows three stars on its row, and only one lock remains.
            Assert.Equal(3, app.Lines("Part(Clone)/Star/Stars/Star").Length);
            Assert.Single(app.Lines("BtnPart/PartLock"));
        }

        [Fact]
        public void PauseFreezesThePartContinueResumesAndQuitReturnsToTheParts()
        {
            using var app = OpenFirstLesson();
            // Pausing stops game time by setting timeScale to 0, and Continue brings it back to 1.
            app.Do("click BtnPart[1]", "wait 2", "click BtnPause");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("PanelQuit(Clone)/BtnQuit", app.Screen);

            app.Do("click BtnContinue");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("PanelQuit", app.Screen);

            // Escape followed by BtnPause leaves time running and no quit panel, so the two cancel
            // each other out.
            app.Do("key Escape", "click BtnPause");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("PanelQuit", app.Screen);

            // Quitting restores timeScale 1, unloads the Game scene and brings back the three part
            // rows.
            app.Do("click BtnPause", "click BtnQuit", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
            Assert.Equal(3, app.Lines("Part(Clone)/Name").Length);
        }

        [Fact]
        public void ATimedGameWhoseTurnsRunOutPlaysEachTurnThenEnds()
        {
            using var app = OpenFirstLesson();
            app.Do("click BtnPart[1]").WaitFor("Answer1A");
            var game = Object.FindObjectOfType<MiniGameFrameWork.EduMiniGame>();
            // Both fields are changed after the first answer appears but before any click, giving
            // 3 s turns and a base score of 1.
            game.mLimitTime = 3;
            game.mTotalBaseScore = 1;
            // 1 s of intro, then turn 1 runs out at 4 s and turn 2 at 7 s
            Assert.Contains("Answer2B", app.Do("wait 6").Screen);
            // No answer is ever clicked, yet the rating must still arrive once both turns run out.
            app.WaitFor("PanelRatingPart");
        }

        [Fact]
        public void AWrongAnswerInAOneChoiceGameEndsItsTurnAndTheNextIsPlayed()
        {
            using var app = OpenFirstLesson();
            app.Do("click BtnPart[1]").WaitFor("Answer1A");
            var game = Object.FindObjectOfType<MiniGameFrameWork.EduMiniGame>();
            // Both flags are set true, so the wrong Answer1B ends turn one instead of allowing a
            // retry.
            game.mOneChoose = game.IncorrectAnswersAllowed = true;
            app.Do("wait 2", "click Answer1B").WaitFor("Answer2B").Do("wait 1", "click Answer2B").WaitFor("PanelRatingPart");
            // With one turn wrong and one right, step 100112 is stored at 50 points.
            Assert.Equal(50, APIRequest.instance.upPoint.steps["100112"].point);
        }

        [Fact]
        public void LeavingAnUnfinishedFirstLessonWarnsThenGoesBackToTheMap()
        {
            using var app = OpenFirstLesson();
            app.Do("key Escape", "wait 1");
            Assert.Contains("PopupWarningKQHT(Clone)/BtnRoiDi", app.Screen);

            app.Do("click BtnRoiDi", "wait 3");
            Assert.True(HomeManager.instance.PanelUnit.activeSelf);
            Assert.False(HomeManager.instance.PanelPart.activeSelf);
        }

        [Fact]
        public void AfterTheLessonsLastPartTheLessonIsFinishedAndTheNextOpensOnTheMap()
        {
            using var app = OpenFirstLesson();
            app.Do("click BtnPart[1]");
            // BtnPart[1] is clicked only once, so the loop also checks that each part leads
            // straight into the next after its rating.
            for (int part = 1; part <= 3; part++) BackToParts(PlayPart(app));
            app.Do("wait 1");

            Assert.Contains("1001", Progress(app)["lessonFinished"].Select(x => (string)x));
            var lessons = HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>()).ToArray();
            // Stars are counted with activeSelf here, unlike the activeInHierarchy count in the
            // home tests.
            Assert.Equal(3, lessons[0].StarEnable.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            Assert.False(lessons[1].LockAndStar.activeSelf);
            Assert.True(HomeManager.instance.PanelPart.activeSelf);
            Assert.False(HomeManager.instance.PanelUnit.activeSelf);
        }
    
        [Fact]
        public void AFreeUserPastTheDaysNewPartsGetsTheFreeUserNoticeInsteadOfThePart()
        {
            using var app = new AppRun().SignIn();
            // Both keys end in the level id 24. They set the day's part limit to index 2 and the
            // unlock time to today, and must be written before the part is opened.
            PlayerPrefs.SetInt("IndexPartMax24", 2);
            PlayerPrefs.SetString("TimeUnlockPart24", System.DateTime.Now.Date.ToString());
            app.Do("click BtnCloseIntro", "click LessonButton[1]", "wait 3", "click BtnPart[1]", "wait 2");

            Assert.Contains("PopUpUserFree(Clone)/Text", app.Screen);
            Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
        }
    
        [Fact]
        public void AVipUserStartingAtLevelTwoPlaysAPartOfItsFirstLesson()
        {
            using var app = new AppRun();
            // 30 VIP days and starting level 2 are set on the server before SignIn so the profile
            // loads with them.
            app.Server.Users[0].userInfo["info"]["days_vip"] = 30;
            app.Server.Users[0].userInfo["users"][0]["starting_level"] = 2;
            app.SignIn().Do("click BtnCloseIntro", "click BtnLevel", "wait 1", "click BtnDoiTuongHoc", "click Level2", "wait 3",
                "click LessonButton[1]", "wait 3", "click BtnPart[1]", "wait 2");

            Assert.True(SceneManager.GetSceneByName("Game").isLoaded);
            Assert.DoesNotContain("Exception", app.Log.ToString());
        }

        [Fact]
        public void ALessonPastTheConfiguredLimitSendsTheUserToTheCategories()
        {
            // API_LESSON_LIMIT of 1 for level 1, which LEVEL_LOCK_LESSON (1) locks, stops at the first lesson
            using var app = new AppRun((file, json) =>
            {
                // The config value is stored as a string, so the limit is "1", not a number.
                if (file == "config.json") json["configs"].First(c => (string)c["key"] == "API_LESSON_LIMIT")["value"] = "1";
                return json;
            }).SignIn().Do("click BtnCloseIntro", "click LessonButton[1]", "wait 1");
            Assert.Contains("PopUpToCategory(Clone)/BtnToCategory", app.Screen);
            Assert.False(HomeManager.instance.PanelPart.activeSelf);
            // BtnToCategory must lead to the category screen, shown by its first video row name
            // appearing.
            app.Do("click BtnToCategory").WaitFor("CategoryCanvas/ListDefault/TypeVideo/Row1/Name");
        }
    
        [Fact]
        public void AfterALessonTheReportShowsItsCountsRankAndSkillRowsAndBackGivesTheSticker()
        {
            using var app = OpenFirstLesson();
            app.Do("click BtnPart[1]");
            for (int part = 1; part <= 3; part++) BackToParts(PlayPart(app));
            app.Do("wait 3");

            Assert.Contains(app.Lines("PanelLessonReport(Clone)/Khen"), l => l.Contains("100% các bạn"));
            Assert.Contains(app.Lines("PanelLessonReport(Clone)/SoMauCau"), l => l.EndsWith("\"2\""));
            // Each report row gives two quoted lines, a title and a score. The video step is
            // listed under Listen and the answer-choosing step under Reading.
            Assert.Equal(new[] { "Hello! - video", "100" }, app.Lines("Listen/Rows/LineReport(Clone)/").Select(l => l.Split('"')[1]).ToArray());
            Assert.Equal(new[] { "Hello! - chọn đáp án", "100" }, app.Lines("Reading/Rows/LineReport(Clone)/").Select(l => l.Split('"')[1]).ToArray());
            Assert.Equal(5, app.Lines("Scroll/Listen/Star").Length);
            // No part was spoken, so no Speaking section is built.
            Assert.DoesNotContain("Scroll/Speaking", app.Screen);

            app.Do("click BtnBackReport", "wait 1");
            Assert.DoesNotContain("PanelLessonReport(Clone)", app.Screen);
            // Going back from the report opens the add-sticker panel in its place.
            Assert.Contains("PanelAddSticker(Clone)/Text", app.Screen);
        }
    }
}
