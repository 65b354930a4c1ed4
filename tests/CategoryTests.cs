/*
 * End-to-end tests of the library screen. Each test starts an AppRun against its fake server and
 * drives the app with typed commands ("click path", "wait seconds") and WaitFor on object paths.
 * It then checks four things: the dumped screen lines, the log, files under the persistent data
 * path, and the points the server recorded for its first user. OpenCategories seeds level-24
 * progress and the tutorial flag, then waits until the library has drawn its second row. A failing
 * network is made by Player.MapHost, which sends a host to port 1 on the local machine. Mapping
 * the API host fails requests, while mapping the static host fails only downloads.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class CategoryTests
    {
        /// <summary>
        /// Signs in (the seeded user having seen the first-time intro, which hides the library button,
        /// and finished the given units of level 24) and opens the library.
        /// </summary>
        static AppRun OpenCategories(params string[] finishedUnits)
        {
            var app = new AppRun();
            // Progress is replaced only when units are given, so the no-argument form keeps the
            // seeded user's level-24 info as it is. Each finished unit gets one point, as in
            // {"101": 1, "102": 1}.
            if (finishedUnits.Length > 0)
                app.Server.Users[0].levelInfos["24"] = JObject.FromObject(new { lessonFinished = new string[0], lessonPoints = new { },
                    partPoints = new { }, unitPoints = finishedUnits.ToDictionary(u => u, u => 1) });
            PlayerPrefs.SetInt("Tutorial", 1);
            // Waiting for a row-2 title means the category data has loaded and been laid out
            // before any test reads the screen.
            return app.SignIn().Do("click BtnCategory").WaitFor("Row2/Content/ItemVideoAndStory(Clone)/TitleBox/Title");
        }

        /// <summary>
        /// Keeps the first quoted piece of each line. For example, `…/Title  [Text]  "Tom's
        /// family"` split on '"' gives "Tom's family" at index 1, in screen order.
        /// </summary>
        static string[] Texts(AppRun app, string path) => app.Lines(path).Select(l => l.Split('"')[1]).ToArray();

        /// <summary>How many objects the screen shows at the path.</summary>
        static int Count(AppRun app, string path) => app.Lines(path).Count(l => l.Split("  [")[0].EndsWith(path));

        /// <summary>Lets the rating pass and the detail scene close.</summary>
        static AppRun BackToList(AppRun app)
        {
            // Polls every 0.1 s for at most 300 rounds, which is about 30 s. It returns as soon as
            // the CategoryDetail scene is unloaded, and also returns if the scene never closes.
            for (int i = 0; i < 300 && SceneManager.GetSceneByName("CategoryDetail").isLoaded; i++) app.Do("wait 0.1");
            return app;
        }

        [Fact]
        public void TheLibraryShowsEachTypesRowsOpensAGiftAndGoesBackHome()
        {
            using var app = OpenCategories();
            Assert.Equal(new[] { "Bài hát tiếng Anh", "Hoạt hình" }, Texts(app, "TypeVideo/Row1/Name").Concat(Texts(app, "TypeVideo/Row2/Name")));
            // Row 1 mixes plain item tiles with the show-all tile, so both kinds are counted
            // toward the 7.
            Assert.Equal(7, Count(app, "Row1/Content/ItemVideoAndStory(Clone)") + Count(app, "Row1/Content/ItemShowDetail(Clone)"));
            Assert.Equal(new[] { "Tom's family", "A red balloon" }, Texts(app, "Row2/Content/ItemVideoAndStory(Clone)/TitleBox/Title"));
            Assert.Equal(new[] { "03:30", "04:00" }, Texts(app, "Row2/Content/ItemVideoAndStory(Clone)/DurationBox/Duration"));
            Assert.Contains("Row1/Content/ItemShowDetail(Clone)/Text", app.Screen);
            // Exactly one row-2 tile carries a gift before it is opened.
            Assert.Single(app.Lines("Row2/Content/ItemVideoAndStory(Clone)/Gift"));

            app.Do("click Row2/Content/ItemVideoAndStory(Clone)[1]", "wait 3");
            // Opening the gifted tile and waiting leaves three titles in the row and no gift, with
            // "Tom says hello" now first.
            Assert.Equal(new[] { "Tom says hello", "Tom's family", "A red balloon" }, Texts(app, "Row2/Content/ItemVideoAndStory(Clone)/TitleBox/Title"));
            Assert.Empty(app.Lines("Row2/Content/ItemVideoAndStory(Clone)/Gift"));

            app.Do("click BtnStory");
            Assert.Equal(new[] { "Truyện kể" }, Texts(app, "TypeStory/Row1/Name"));
            // Each type button swaps the whole panel, so no video path remains once stories are
            // shown.
            Assert.DoesNotContain("TypeVideo", app.Screen);
            app.Do("click BtnGame");
            Assert.Equal(3, Count(app, "TypeGame/Row1/Content/ItemGame(Clone)"));

            app.Do("click ListDefault/BtnBack").WaitFor("Canvas/PanelHome/PanelUnit/TopBar/BtnCategory");
        }

        [Fact]
        public void WithNoAnswerFromTheServerHomeSaysTheNetworkIsLost()
        {
            using var app = new AppRun();
            PlayerPrefs.SetInt("Tutorial", 1);
            app.SignIn();
            // The host is remapped after SignIn, so sign-in succeeds and only the library request
            // fails.
            Player.MapHost("api.learnapp.example", "127.0.0.1:1");
            app.Do("click BtnCategory", "wait 2");
            Assert.Contains(app.Lines("PopUpThongBao(Clone)/PopUp1/Text"), l => l.Contains("Mất kết nối mạng"));
            // The failure is shown on home with the popup, and the Categories scene is never
            // loaded.
            Assert.False(SceneManager.GetSceneByName("Categories").isLoaded);
        }

        [Fact]
        public void ALevelWhoseVideoCategoriesHaveNoItemsYetOpensTheLibraryWithItsStories()
        {
            using var app = new AppRun((file, json) =>
            {
                // The served categories.json is edited: every category in the first entry of level
                // 24 gets an empty item list. The library must still open, without the
                // back-to-home panel, and its stories must still work.
                if (file == "categories.json") foreach (var c in json["levels"]["24"][0]["items"]) c["items"] = new JArray();
                return json;
            });
            PlayerPrefs.SetInt("Tutorial", 1);
            app.SignIn().Do("click BtnCategory", "wait 2");
            Assert.DoesNotContain("PanelBackToHome", app.Screen);
            app.Do("click BtnStory");
            Assert.Equal(new[] { "Truyện kể" }, Texts(app, "TypeStory/Row1/Name"));
        }

        [Fact]
        public void ARowOfSixOrMoreItemsCoversItsFirstTileAndTwoOthersWithGifts()
        {
            using var app = OpenCategories();
            for (int i = 0; i < 12; i++)
            {
                // Twelve rounds of switching away and back must give exactly three gift images
                // every time the video row is rebuilt.
                app.Do("click BtnStory", "click BtnVideo");
                Assert.Equal(3, app.Lines("TypeVideo/Row1/Content/ItemVideoAndStory(Clone)/Gift(Clone)/GiftImage").Length);
            }
        }

        [Fact]
        public void ShowAllListsTheItemsOfFinishedUnitsTwentyAPage()
        {
            // The items of finished units 101 and 102 fill two pages. Page 1 shows 20 items and
            // page 2 shows 2, hence "1/2", then "2/2".
            using var app = OpenCategories("101", "102");
            app.Server.Categories["levels"]["24"][0]["items"][0]["items"][0]["thumbnailPath"] = "/thumbs/7001.gif";
            app.Do("click TypeVideo/Row1/Content/ItemShowDetail(Clone)").WaitFor("DetailList/TxtPage").Do("wait 1");
            Assert.Equal(new[] { "Bài hát tiếng Anh" }, Texts(app, "DetailList/Title"));
            Assert.Equal(new[] { "1/2" }, Texts(app, "DetailList/TxtPage"));
            Assert.Equal(20, Count(app, "ScrollCommon/Content/ItemVideoAndStory(Clone)"));
            // On the first page there is no previous button, and on the last page there is no next
            // button.
            Assert.DoesNotContain("BtnPreviousCommon", app.Screen);
            // a thumbnail the server has not got is not kept as one, so it is asked for again next time
            Assert.False(System.IO.File.Exists(Application.persistentDataPath + "/thumbs/7001.gif"));

            app.Do("click BtnNextCommon", "wait 1");
            Assert.Equal(new[] { "2/2" }, Texts(app, "DetailList/TxtPage"));
            Assert.Equal(2, Count(app, "ScrollCommon/Content/ItemVideoAndStory(Clone)"));
            Assert.DoesNotContain("BtnNextCommon", app.Screen);
            Assert.DoesNotContain("\"Hello goodbye\"", app.Screen);

            app.Do("click BtnBackDetail");
            Assert.DoesNotContain("DetailList", app.Screen);
            // Back from the list returns to the video rows, not to home.
            Assert.Contains("TypeVideo/Row1", app.Screen);
        }

        [Fact]
        public void ShowAllBeforeAnyUnitOfTheLevelIsFinishedListsNothing()
        {
            using var app = OpenCategories();
            app.Do("click TypeVideo/Row1/Content/ItemShowDetail(Clone)", "wait 2");
            Assert.Equal(new[] { "Bài hát tiếng Anh" }, Texts(app, "DetailList/Title"));
            // With no finished unit in level 24, the detail list opens with its title but no
            // items.
            Assert.Equal(0, Count(app, "ScrollCommon/Content/ItemVideoAndStory(Clone)"));

            // a failed request leaves the library as it is
            Player.MapHost("api.learnapp.example", "127.0.0.1:1");
            app.Do("click BtnBackDetail", "click TypeVideo/Row1/Content/ItemShowDetail(Clone)", "wait 2");
            Assert.Contains("TypeVideo/Row1", app.Screen);
            // Besides the screen staying on the rows, no exception text may reach the log.
            Assert.DoesNotContain("Exception", app.Log.ToString());
        }

        [Fact]
        public void AGameTopicListsItsGamesAndOneOfThemPlaysAndSendsItsPoint()
        {
            using var app = OpenCategories();
            app.Server.Categories["topics"]["103"][0]["thumbnailPath"] = "/thumbs/g7304.gif";
            // The third game tile opens the topic whose id is 103. Its first thumbnail is pointed
            // at a file the server lacks, and the check at 475 expects that file not to be saved.
            app.Do("click BtnGame", "click TypeGame/Row1/Content/ItemGame(Clone)[3]").WaitFor("ListGameUnit/Title").Do("wait 1");
            Assert.Equal(new[] { "COLOURS" }, Texts(app, "ListGameUnit/Title"));
            Assert.Equal(3, app.Lines("ListGameUnit/ScrollGame/Content/ItemGameUnit(Clone)").Length);
            Assert.False(System.IO.File.Exists(Application.persistentDataPath + "/thumbs/g7304.gif"));

            app.Do("click ItemGameUnit(Clone)[2]").WaitFor("DetailCanvas/GameRoot/MiniGame/Answer1A");
            // Starting a game must leave no popup open.
            Assert.False(GameObject.FindWithTag("PopupRoot"));
            // Each answer is clicked only after a wait. The chain ends when the rating panel's
            // third star appears.
            app.Do("wait 2", "click Answer1A").WaitFor("Answer2B").Do("wait 1", "click Answer2B").WaitFor("PanelRatingPart/Star3");
            BackToList(app);
            // The point is stored under item 7305 and tagged with its topic's unit id. After the
            // rating, the app is back on that topic's game list.
            var point = app.Server.Users[0].categoryPoints["7305"];
            Assert.Equal("103", (string)point["unitId"]);
            Assert.Contains("ListGameUnit/Title", app.Screen);

            // a topic whose request fails gets the failed view, not the last topic's games
            Player.MapHost("api.learnapp.example", "127.0.0.1:1");
            // Another topic is opened while the API host fails. The list must show the retry text
            // and the back button, with none of the previous topic's game items left over.
            app.Do("click BtnBackGameUnit", "click TypeGame/Row1/Content/ItemGame(Clone)[2]", "wait 2");
            Assert.Contains("ListGameUnit/Retry/Text  [Text]  \"Chưa tải được trò chơi, con thử lại nhé!\"", app.Screen);
            Assert.Contains("ListGameUnit/BtnBackGameUnit", app.Screen);
            Assert.DoesNotContain("ItemGameUnit(Clone)", app.Screen);
            Assert.DoesNotContain("Exception", app.Log.ToString());
        }

        [Fact]
        public void AVideoDownloadsPlaysShowsTheStarsAndComesBackLearned()
        {
            using var app = OpenCategories();
            // The loading text appears before the VideoGame object does. The download is then
            // played from the CategoryDetail folder under the persistent data path.
            app.Do("click Row2/Content/ItemVideoAndStory(Clone)[2]").WaitFor("TextLoading  [Text]  \"Loading...");
            app.WaitFor("DetailCanvas/GameRoot/VideoGame(Clone)").WaitFor("PanelRatingPart/Star3");
            Assert.Contains("[Video] play " + Application.persistentDataPath + "/CategoryDetail/7102.mp4", app.Log.ToString());
            // Watching to the end records 100 points for item 7102 on the server.
            Assert.Equal(100, (int)app.Server.Users[0].categoryPoints["7102"]["point"]);
            BackToList(app);
            // Back on the list, the second status line of row 2 shows the learned icon. The
            // downloaded videos folder is deleted.
            Assert.Equal("[Image:icon_learned]", app.Lines("Row2/Content/ItemVideoAndStory(Clone)/Status")[1].Split("  ")[1]);
            Assert.False(System.IO.Directory.Exists(Application.persistentDataPath + "/CategoryDetail"));
        }

        [Fact]
        public void OfflineForHalfAMinuteWhileAnItemLoadsSaysTheNetworkIsLostOnce()
        {
            using var app = OpenCategories();
            // Only the static host fails, so the item's download hangs while the API still
            // answers.
            Player.MapHost("static.learnapp.example", "127.0.0.1:1");
            app.Do("click Row2/Content/ItemVideoAndStory(Clone)[2]").WaitFor("TextLoading");
            // Reachability is turned off, then 31 s pass. This is just over the half minute in the
            // test's name.
            Application.internetReachability = NetworkReachability.NotReachable;
            app.Do("wait 31");
            // Assert.Single checks that the network-lost popup appears once and not repeatedly.
            // The detail scene must have been closed.
            Assert.Contains("Mất kết nối mạng", Assert.Single(app.Lines("PopUpThongBao(Clone)/PopUp1/Text")));
            Assert.False(SceneManager.GetSceneByName("CategoryDetail").isLoaded);
        }

        [Fact]
        public void PauseAsksToContinueOrQuitAndQuitReturnsToTheListWithoutAPoint()
        {
            using var app = OpenCategories();
            app.Do("click Row2/Content/ItemVideoAndStory(Clone)[3]").WaitFor("DetailCanvas/GameRoot/VideoGame(Clone)");
            // After 10 s of pause, the quit panel is still open.
            app.Do("click BtnPause", "wait 10");
            Assert.Contains("Canvas2/PanelQuit(Clone)/BtnQuit", app.Screen);
            app.Do("click BtnContinue");
            Assert.DoesNotContain("PanelQuit", app.Screen);
            Assert.Contains("GameRoot/VideoGame(Clone)", app.Screen);

            // Quitting closes the detail scene and returns to the video rows. No category point is
            // sent.
            app.Do("click BtnPause", "click BtnQuit", "wait 1");
            Assert.False(SceneManager.GetSceneByName("CategoryDetail").isLoaded);
            Assert.Contains("TypeVideo/Row2", app.Screen);
            Assert.Empty(app.Server.Users[0].categoryPoints);
        }
    }
}
