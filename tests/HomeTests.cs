/*
 * Drives the home map of a signed-in AppRun and checks it in two ways: by reading screen lines,
 * and through the lesson buttons held by the HomeManager singleton. Server data is seeded before
 * SignIn in one of two ways. The constructor callback rewrites a seed JSON file by name, or the
 * test edits app.Server directly. The static helpers turn each lesson button into the values the
 * tests compare: map order, locked state and lit-star count.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HomeTests
    {
        /// <summary>The lesson buttons of the map, in map order.</summary>
        static Home_Lesson[] Lessons() => HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>()).ToArray();

        /// <summary>
        /// A lesson is locked only when its LockAndStar holder is shown and that holder's second
        /// child (index 1) is active, so a lesson whose holder is hidden never counts as locked.
        /// </summary>
        static bool Locked(Home_Lesson l) => l.LockAndStar.activeSelf && l.LockAndStar.transform.GetChild(1).gameObject.activeSelf;

        /// <summary>
        /// Counts direct children of StarEnable that are active in the hierarchy, so a star
        /// switched on under a hidden parent is not counted.
        /// </summary>
        static int Stars(Home_Lesson l) => l.StarEnable.transform.Cast<Transform>().Count(t => t.gameObject.activeInHierarchy);

        [Fact]
        public void AfterSignInTheMapShowsTheLevelsUnitsWithTheFirstLessonOpen()
        {
            using var app = new AppRun().SignIn();

            // Each unit name is the text between the first pair of double quotes of its screen
            // line, which is what Split('"')[1] returns.
            Assert.Equal(new[] { "HELLO", "MY FAMILY", "COLOURS" },
                app.Lines("/UnitName").Select(l => l.Split('"')[1]).ToArray());
            Assert.Contains(app.Lines("/NameLesson"), l => l.EndsWith("\"Xin chào!\""));
            var lessons = Lessons();
            Assert.Equal(13, lessons.Length);
            Assert.False(Locked(lessons[0]));
            Assert.True(lessons.Skip(1).All(Locked));
        }

        [Fact]
        public void FinishedLessonsShowStarsByTheirPointsAndTheNextOpens()
        {
            // The callback receives every seed file's name and parsed JSON and returns the JSON to
            // use. Only users.json is changed here: its first user gets three finished lessons of
            // level 24.
            using var app = new AppRun((file, json) =>
            {
                if (file == "users.json")
                    json[0]["levelInfos"] = JObject.Parse(@"{ ""24"": { ""isFinishedLevel"": false,
                        ""lessonFinished"": [""1001"", ""1002"", ""1003""],
                        ""lessonPoints"": { ""1001"": 30, ""1002"": 79.5, ""1003"": 80 }, ""partPoints"": {}, ""unitPoints"": {} } }");
                return json;
            }).SignIn();

            var lessons = Lessons();
            // Points of 30, 79.5 and 80 must give 1, 2 and 3 stars, so 79.5 stays below the
            // three-star mark and 80 reaches it.
            Assert.Equal(new[] { 1, 2, 3 }, lessons.Take(3).Select(Stars).ToArray());
            // Lesson index 3, the first one not finished, is open: its lock holder is hidden and
            // the second child of its parent shows instead.
            Assert.False(lessons[3].LockAndStar.activeSelf);
            Assert.True(lessons[3].transform.parent.GetChild(1).gameObject.activeSelf);
            Assert.True(lessons.Skip(4).All(Locked));
        }

        [Fact]
        public void ChoosingALevelReloadsHomeWithItsUnits()
        {
            using var app = new AppRun().SignIn();
            // The last click opens the learner-type list, whose Level2 entry must show 180 and 90.
            app.Do("click BtnCloseIntro", "click BtnLevel", "wait 1", "click BtnDoiTuongHoc");
            Assert.Contains(app.Lines("Level2/TuVung"), l => l.EndsWith("\"180\""));
            Assert.Contains(app.Lines("Level2/MauCau"), l => l.EndsWith("\"90\""));

            // Choosing Level2 reloads home. The three-second wait lets the reload finish before
            // the level text and idLevel 25 are read.
            app.Do("click Level2", "wait 3");
            Assert.Equal(new[] { "SCHOOL THINGS" }, app.Lines("/UnitName").Select(l => l.Split('"')[1]).ToArray());
            Assert.Equal("2", HomeManager.instance.TextLevel.text);
            Assert.Equal(25, HomeManager.idLevel);
        }

        [Fact]
        public void AnItemOfTheLevelDetailMovesTheMapToItsUnitsBus()
        {
            using var app = new AppRun().SignIn();
            app.Do("click BtnCloseIntro", "click BtnLevel", "wait 1", "click UnitItem(Clone)[2]", "wait 1");

            var map = HomeManager.instance.ListUnitParent.GetComponent<RectTransform>();
            // Single fails unless exactly one child of the map has a name label reading MY FAMILY.
            // Children without a label are skipped by Name?.text.
            var bus = map.Cast<RectTransform>().Single(t => t.GetComponent<Home_Unit>().Name?.text == "MY FAMILY");
            // The map is centred on the bus when the map's x equals the bus's x negated, compared
            // to one decimal place.
            Assert.Equal(-bus.anchoredPosition.x, map.anchoredPosition.x, 1);
            Assert.True(HomeManager.instance.PanelUnit.activeSelf);
        }
    
        [Fact]
        public void AFreeUserFinishingALevelsLastLessonGetsTheReportAndTheStickerBookOpensTheLevelsTopic()
        {
            // level 24 finished; of level 25 (lessons 2001 and 2002) all but the last part of its last lesson, which the child plays
            var level24 = Enumerable.Range(1001, 13).Select(i => i.ToString()).ToArray();
            using var app = new AppRun();
            // Adds a fourth topic unlocked at level 30, which this run never reaches, so it must
            // stay locked.
            app.Server.Stickers.Add(JObject.Parse(@"{ ""id"": 34, ""name"": ""Âm nhạc"", ""levelUnlock"": 30, ""stickers"": [{ ""id"": 331 }] }"));
            var user = app.Server.Users[0];
            user.userInfo["users"][0]["starting_level"] = 2;
            user.levelInfos["24"] = JObject.FromObject(new { isFinishedLevel = true, lessonFinished = level24, lessonPoints = level24.ToDictionary(l => l, l => 100), partPoints = new { }, unitPoints = new { } });
            // Level 25 has lesson 2001 finished and parts 20021 and 20022 scored. That leaves only
            // the third part of lesson 2002, which BtnPart[3] opens.
            user.levelInfos["25"] = JObject.FromObject(new { isFinishedLevel = false, lessonFinished = new[] { "2001" }, lessonPoints = new JObject { ["2001"] = 100 },
                partPoints = new JObject { ["20021"] = 100, ["20022"] = 100 }, unitPoints = new { } });
            app.SignIn().Do("click BtnLevel", "wait 1", "click BtnDoiTuongHoc", "click Level2", "wait 3", "click LessonButton[2]", "wait 3", "click BtnPart[3]");
            LessonTests.BackToParts(LessonTests.PlayPart(app)).Do("wait 3");
            Assert.Contains("PanelLessonReport(Clone)", app.Screen);
            Assert.DoesNotContain("Exception", app.Log.ToString());
            // Closing the report, the add-sticker popup and the part list in turn returns home,
            // where BtnSticker opens the sticker book.
            app.Do("click BtnBackReport", "wait 1", "click BtnCloseAddSticker", "click BtnBackPart", "wait 3", "click BtnSticker", "wait 2");

            Assert.Equal(new[] { "Động vật", "Đồ ăn", "Phương tiện", "Âm nhạc" }, app.Lines("Topic(Clone)/Name").Select(l => l.Split('"')[1]).ToArray());
            var topics = HomeManager.instance.TopicStickerParent.GetComponentsInChildren<TopicSticker>();
            Assert.Equal(new[] { false, false, false, true }, topics.Select(t => t.imgLock.activeSelf).ToArray());

            app.Do("click Topic(Clone)[4]");
            Assert.DoesNotContain("TopicDetail", app.Screen);
            app.Do("click Topic(Clone)[3]");
            // Each sticker name is the last path segment of its screen line, cut before the
            // two-space "  [" component tag. Lock overlay lines are dropped first.
            Assert.Equal(new[] { "Sticker321", "Sticker322" }, app.Lines("TopicDetail/Stickers/").Where(l => !l.Contains("/Lock")).Select(l => l.Split("  [")[0].Split('/').Last()).ToArray());
        }
    }
}
