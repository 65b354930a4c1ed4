using UnityEngine;

/// <summary>
/// Where the app's files live: the static file servers and the local folders of downloaded games.
/// </summary>
public static class LocalPathUtils
{
    /// <summary>
    /// The static file server; Home switches it by language (the Thai one is gstatic).
    /// </summary>
    public static string domain = "https://static.learnapp.example";

    /// <summary>
    /// The static file server of the native mobile build (HomeManager.isBuildAndroidNative_IOS).
    /// </summary>
    public static string domainSollabex = "https://static.learnapp.example";

    /// <summary>
    /// The downloaded video of a step, kept in its lesson's folder under VideoGame, so that
    /// HomeManager.ClearAllDataGamesWithout can drop the folders of other lessons.
    /// </summary>
    public static string GetVideoInGame(string lessonId, string stepId)
    {
        return Application.persistentDataPath + "/VideoGame/" + lessonId + "/" + stepId + ".mp4";
    }

    /// <summary>
    /// The folder of the category item being played; it is deleted when the item closes.
    /// </summary>
    public static string GetCategoryDetailFolder()
    {
        return Application.persistentDataPath + "/CategoryDetail";
    }

    /// <summary>
    /// The downloaded pack of a category item (its video adds ".mp4").
    /// </summary>
    public static string GetCategoryDetailItemData(string exerciseId)
    {
        return GetCategoryDetailFolder() + "/" + exerciseId;
    }
}
