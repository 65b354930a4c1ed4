/*
 * Plays the story step that opens the second lesson of a user whose first lesson is finished. It
 * checks narration highlighting, page turns, pause and quit, a missing game pack, and how the
 * typed speech is scored. Stars are counted on the very frame the star effect appears, before
 * later frames can change them. The stored points come from APIRequest's step 100211.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class StoryTests
    {
        /// <summary>A run whose user has finished the first lesson, so the second lesson's first part, a story step, opens.</summary>
        static AppRun FirstLessonFinished()
        {
            var app = new AppRun();
            // Progress is seeded on the server before SignIn, so lesson 1002 loads unlocked.
            app.Server.Users[0].levelInfos["24"] = JObject.FromObject(new { lessonFinished = new[] { "1001" }, lessonPoints = new JObject { ["1001"] = 100 }, partPoints = new { }, unitPoints = new { } });
            return app;
        }

        /// <summary>Opens the second lesson's first part, a story step, once the first lesson is finished.</summary>
        static AppRun OpenStory() =>
            FirstLessonFinished().SignIn().Do("click LessonButton[2]", "wait 3", "click BtnPart[1]").WaitFor("StoryGameCtrl/Pages/Page(Clone)/Front/TextStory");

        /// <summary>Runs frame by frame until the reading page's star effect is made, and counts the stars it shows on that frame.</summary>
        static int StarsOnFirstFrame(AppRun app)
        {
            // Steps up to 1800 frames until a starFxController exists, then counts the star lines
            // on that same frame.
            for (int i = 0; i < 1800 && UnityEngine.Object.FindObjectOfType<StoryGame.starFxController>() == null; i++) UnityEngine.Player.Frame();
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<StoryGame.starFxController>());
            return app.Lines("ReadingPart/ParticleStar(Clone)/Star").Length;
        }

        [Fact]
        public void AStoryNarratesItsPagesWithHighlightedWordsTurnsThemAndScoresTheReadingAloud()
        {
            using var app = OpenStory();
            Assert.Contains(app.Lines("Cover/StoryName"), l => l.EndsWith("\"Tom và bạn mới\""));
            app.WaitFor("<color=#13c6f8>");
            // 1.5 s after the first highlight, the word "I" is the one coloured.
            Assert.Contains(app.Do("wait 1.5").Lines("Front/TextStory"), l => l.Contains("\"Hello, <color=#13c6f8>I</color> am Tom. \""));
            Assert.Contains(app.Lines("Page(Clone)/PageNumber"), l => l.EndsWith("\"1/2\""));

            // The p1.png back image marks the reading page. Typing the whole sentence gives three
            // stars, and the step is stored at 100 points.
            Assert.Equal(3, StarsOnFirstFrame(app.WaitFor("Back/Image  [Image:p1.png]").Do("type InputSpeech What is your name")));
            app.WaitFor("PanelRatingPart/Star3");
            Assert.Equal(100, APIRequest.instance.upPoint.steps["100211"].point);
        }

        [Fact]
        public void AStoryPausedAndResumedWithEscapeGoesOnAndOpensAgainAfterQuitting()
        {
            using var app = OpenStory();
            // Two presses of Escape pause and then resume, so the story goes on to its reading
            // page. Quitting and reopening the part shows the cover again.
            app.Do("key Escape", "key Escape").WaitFor("Back/Image  [Image:p1.png]");
            app.Do("click BtnPause", "click BtnQuit", "wait 2", "click BtnPart[1]").WaitFor("Cover/StoryName");
        }

        [Fact]
        public void AStoryWhosePackLacksItsGameLeavesThePartOpenWithoutError()
        {
            using var app = FirstLessonFinished();
            // An empty story.pack is written under the persistent data path for step 100211 before
            // SignIn. The part must still load with its pause button and no
            // NullReferenceException.
            var pack = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "GameData", "1002", "100211", "story.pack");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pack));
            System.IO.File.WriteAllText(pack, "");
            app.SignIn().Do("click LessonButton[2]", "wait 3", "click BtnPart[1]", "wait 3");
            Assert.DoesNotContain("NullReferenceException", app.Log.ToString());
            Assert.Contains("GameCanvas/BtnPause", app.Screen);
        }

        [Fact]
        public void HalfTheSentenceReadGivesTwoStarsAndBelowHalfIsTriedOnceMore()
        {
            using (var app = OpenStory())
            {
                // Two of the four words give two stars and 75 points. Half a second later the
                // rating still shows no third star.
                Assert.Equal(2, StarsOnFirstFrame(app.WaitFor("Back/Image  [Image:p1.png]").Do("type InputSpeech What is")));
                app.WaitFor("PanelRatingPart/Star2");
                Assert.Equal(75, APIRequest.instance.upPoint.steps["100211"].point);
                Assert.DoesNotContain("PanelRatingPart/Star3", app.Do("wait 0.5").Screen);
            }
            using (var app = OpenStory())
            {
                // Two matching words out of four give no stars. After nine seconds the rating has
                // still not loaded, and a full second try then scores 100.
                Assert.Equal(0, StarsOnFirstFrame(app.WaitFor("Back/Image  [Image:p1.png]").Do("type InputSpeech my cat")));
                app.Do("wait 9");
                Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("PartRating").isLoaded);
                app.Do("type InputSpeech What is your name").WaitFor("PanelRatingPart/Star3");
                Assert.Equal(100, APIRequest.instance.upPoint.steps["100211"].point);
            }
        }
    }
}
