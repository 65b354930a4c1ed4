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

    /// <summary>
    /// The VIP order form opened; fromWhich names the button or popup that opened it.
    /// </summary>
    public void OpenRegisterPopup(string fromWhich, string abKey)
    {
        FirebaseAnalytics.LogEvent("open_register_popup", new Parameter("from", fromWhich ?? ""),
            new Parameter("ab_key", abKey ?? ""));
    }

    /// <summary>
    /// The order form closed: whether any field was focused and how many submits failed validation.
    /// </summary>
    public void CloseRegisterPopup(string trackingLine, string abKey, bool isFocused, int numOfTry)
    {
        FirebaseAnalytics.LogEvent("close_register_popup", new Parameter("from", trackingLine ?? ""),
            new Parameter("ab_key", abKey ?? ""), new Parameter("is_focused", isFocused ? 1 : 0),
            new Parameter("num_of_try", numOfTry));
    }

    /// <summary>
    /// An order submit: value 1 the request was sent, 0 the validation failed.
    /// </summary>
    public void SendRegisterRequest(string trackingLine, string abKey, int value)
    {
        FirebaseAnalytics.LogEvent("send_register_request", new Parameter("from", trackingLine ?? ""),
            new Parameter("ab_key", abKey ?? ""), new Parameter("value", value));
    }

    /// <summary>
    /// The order's answer: 0 success, 1 rejected by the server, 2 request failed.
    /// </summary>
    public void RegisterResult(string trackingLine, string abKey, int result)
    {
        FirebaseAnalytics.LogEvent("register_result", new Parameter("from", trackingLine ?? ""),
            new Parameter("ab_key", abKey ?? ""), new Parameter("result", result));
    }

    /// <summary>
    /// The keep-user prompt was answered: action "close" or "contiue" (sent as written).
    /// </summary>
    public void UserInteractRemindPopup(string action, string abKey)
    {
        FirebaseAnalytics.LogEvent("user_interact_remind_popup", new Parameter("action", action),
            new Parameter("ab_key", abKey ?? ""));
    }

    /// <summary>
    /// Logs an event by its name alone, e.g. "COD_confirm2_success".
    /// </summary>
    public void SendTrackingEvent(string eventName)
    {
        FirebaseAnalytics.LogEvent(eventName);
    }

    /// <summary>
    /// Logs an iSpeak event with one parameter, e.g. ("Ispeak_RealPoint_0", "ISpeakResponse", "Empty").
    /// </summary>
    public void ISpeak_Tracking(string eventName, string paramName, string value)
    {
        FirebaseAnalytics.LogEvent(eventName, new Parameter(paramName, value ?? ""));
    }

    public void JalnenixCategoryPlayVideo()
    {
        FirebaseAnalytics.LogEvent("category_play_video");
    }

    public void JalnenixCategoryPlayStory()
    {
        FirebaseAnalytics.LogEvent("category_play_story");
    }

    public void JalnenixCategoryPlayGame()
    {
        FirebaseAnalytics.LogEvent("category_play_game");
    }

    public void JalnenixCategoryOpenTopicGame()
    {
        FirebaseAnalytics.LogEvent("category_open_topic_game");
    }

    public void JalnenixCategoryVideoList()
    {
        FirebaseAnalytics.LogEvent("category_video_list");
    }

    public void JalnenixCategoryStoryList()
    {
        FirebaseAnalytics.LogEvent("category_story_list");
    }

    public void JalnenixCategoryTopicList()
    {
        FirebaseAnalytics.LogEvent("category_topic_list");
    }
}
