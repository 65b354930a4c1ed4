/*
 * Checks reminder scheduling through the log. Signing in schedules #200 and #206; starting part
 * one cancels #200, leaves #207 alone and schedules #300.
 */
using Xunit;

namespace Tests
{
    public class ReminderTests
    {
        [Fact]
        public void ANewLearnersRemindersAreScheduledAndLearningPartOneMovesToTheNextSeries()
        {
            using var app = new AppRun().SignIn().Do("wait 2");
            var log = app.Log.ToString();
            Assert.Contains("scheduled #200 \"Bài học đầu tiên đang chờ con\"", log);
            Assert.Contains("scheduled #206 ", log);

            app.Do("click BtnCloseIntro", "click LessonButton[1]", "wait 3", "click BtnPart[1]", "wait 2");
            log = app.Log.ToString();
            // Carriage returns are stripped so the match works with either line ending. The
            // trailing newline keeps ids that start with 200 from matching.
            Assert.Contains("cancel #200\n", log.Replace("\r", ""));
            Assert.DoesNotContain("cancel #207", log);
            Assert.Contains("scheduled #300 \"Con sắp xong phần 1 rồi\"", log);
        }
    }
}
