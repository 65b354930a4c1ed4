using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;

/// <summary>
/// The app's analytics events, each logged through Firebase Analytics.
/// </summary>
public class UsingFirebaseAnalytic
{
    public static UsingFirebaseAnalytic instance = new UsingFirebaseAnalytic();

    public void ResetPassword()
    {
        FirebaseAnalytics.LogEvent("reset_password");
    }

    public void HomeScreenView()
    {
        FirebaseAnalytics.LogEvent("home_screen_view");
    }

    public void ParentScreenView()
    {
        FirebaseAnalytics.LogEvent("parent_screen_view");
    }

    public void EnterStickerList()
    {
        FirebaseAnalytics.LogEvent("enter_sticker_list");
    }

    public void PartStart(string partCode)
    {
        FirebaseAnalytics.LogEvent("part_start", new Parameter("part_code", partCode));
    }

    public void CompletedPart(string partCode, float point)
    {
        FirebaseAnalytics.LogEvent("completed_part", new Parameter("part_code", partCode),
            new Parameter("point", point));
    }

    public void CompletedLesson(string lessonCode, double point)
    {
        FirebaseAnalytics.LogEvent("completed_lesson", new Parameter("lesson_code", lessonCode),
            new Parameter("point", point));
    }

    public void CompletedUnit(string unit, string lessonCode)
    {
        FirebaseAnalytics.LogEvent("completed_unit", new Parameter("unit", unit),
            new Parameter("lesson_code", lessonCode));
    }

    public void LevelUp(string from, string to)
    {
        FirebaseAnalytics.LogEvent("level_up", new Parameter("from", from), new Parameter("to", to));
    }

    /// <summary>
    /// The lesson report is shared; lesson is its label, e.g. "L2U5B3".
    /// </summary>
    public void LessonReportShare(string lesson)
    {
        FirebaseAnalytics.LogEvent("lesson_report_share", new Parameter("lesson", lesson));
    }

    public void ShowPopUpRate()
    {
        FirebaseAnalytics.LogEvent("show_popup_rate");
    }

    public void TeachersConnect()
    {
        FirebaseAnalytics.LogEvent("teachers_connect");
    }

    public void BabilalaCallClick(int value)
    {
        FirebaseAnalytics.LogEvent("babilala_call_click", new Parameter("value", value));
    }

    public void BabilalaCategoryListDefault()
    {
        FirebaseAnalytics.LogEvent("babilala_category_list_default");
    }

    /// <summary>
    /// A game file failed to download: its URL, the HTTP code and the error text.
    /// </summary>
    public void DowloadFileError(string content, int code, string error)
    {
        FirebaseAnalytics.LogEvent("download_file_error", new Parameter("content", content),
            new Parameter("code", code), new Parameter("error", error));
    }

    /// <summary>
    /// Logs an event by name with the given parameters (none when content is null).
    /// </summary>
    public void TriggerEvents(string eventName, Dictionary<string, string> content)
    {
        Parameter[] parameters = content == null
            ? new Parameter[0]
            : content.Select(p => new Parameter(p.Key, p.Value)).ToArray();
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }
}
