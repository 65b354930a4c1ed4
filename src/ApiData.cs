/*
 * Plain data classes that hold the server's answers, each with public get/set properties and no
 * logic. They nest in a few chains: DataHome holds Level entries, DataUnit holds Unit entries
 * (each with InfoUnit, lessons and activities), ProfileUser leads through ProfileData to
 * LevelInfo, and UpPoint leads through StepInfo to InfoPerRound. Property names and casing stay as
 * they are, snake_case in DeviceItem included, because renaming one changes the shape the screens
 * read.
 */
using System.Collections.Generic;

/// <summary>
/// The server's answers that APIRequest keeps for the screens (the shapes the screens read).
/// </summary>
public class DataHome
{
    public List<Level> data { get; set; }
}

/// <summary>
/// A level: id is the server's level id (e.g. 24), levelId the number shown (1 to 5).
/// </summary>
public class Level
{
    public int id { get; set; }
    public int levelId { get; set; }
    public string vocabulary { get; set; }
    public string spSentences { get; set; }
}

public class DataUnit
{
    public List<Unit> data { get; set; }
}

public class Unit
{
    /// <summary>
    /// A unit carries its InfoUnit plus separate lists of lessons and activities.
    /// </summary>
    public InfoUnit info { get; set; }
    public List<Lesson> lessons { get; set; }
    public List<Activity> activities { get; set; }
}

public class InfoUnit
{
    public int id { get; set; }
    public int levelId { get; set; }
    public string name { get; set; }
    public string nameVi { get; set; }
    public string description { get; set; }
    public string descEn { get; set; }
}

/// <summary>
/// type: 0 normal, 1 mix, 2 babi call, 3 AR, 4 call file, 5 big.
/// </summary>
public class Lesson
{
    public int id { get; set; }
    public string name { get; set; }
    public string nameVi { get; set; }
    public int type { get; set; }
    public string imgLearned { get; set; }
    public LessonSticker sticker { get; set; }
}

public class LessonSticker
{
    public int id { get; set; }
    public int topicId { get; set; }
    public string filePath { get; set; }
}

public class Activity
{
    public int id { get; set; }
    public int unitId { get; set; }
    public string name { get; set; }
    public string nameVi { get; set; }
    public int type { get; set; }
    public string imgLearned { get; set; }
}

public class ProfileUser
{
    public ProfileData data { get; set; }
}

public class ProfileData
{
    /// <summary>
    /// Progress per server level id.
    /// </summary>
    public Dictionary<string, LevelInfo> levelInfos { get; set; }
}

public class LevelInfo
{
    public bool isFinishedLevel { get; set; }
    public List<string> lessonFinished { get; set; }
    /// <summary>
    /// Points are float here and keyed by string ids. unitPoints values are untyped objects.
    /// </summary>
    public Dictionary<string, float> lessonPoints { get; set; }
    public Dictionary<string, float> partPoints { get; set; }
    public Dictionary<string, object> unitPoints { get; set; }
}

public class DataPart
{
    public PartInfo info { get; set; }
    public List<PartItem> parts { get; set; }
}

public class PartInfo
{
    public string lessonCode { get; set; }
    public string name { get; set; }
    public string description { get; set; }
}

public class PartItem
{
    public int id { get; set; }
    public string name { get; set; }
    public string partCode { get; set; }
    public string imgPart { get; set; }
}

public class DataListGame
{
    public List<Data> games { get; set; }
}

public class Question
{
    // A story page (level-3 story step): its text, narration, picture, word timing and
    // whether the child reads it aloud.
    public string text { get; set; }
    public string audio { get; set; }
    public string image { get; set; }
    public string focus { get; set; }
    public bool reading { get; set; }
}

public class Answer
{
}

public class Character
{
}

public class AdditionalItems
{
}

public class StickerTopic
{
    public int id { get; set; }
    public string name { get; set; }
    public string background { get; set; }
    public string icon { get; set; }
    public string icon2 { get; set; }
    public int levelUnlock { get; set; }
    /// <summary>
    /// The stickers of a topic. StickerItem carries only an id.
    /// </summary>
    public List<StickerItem> stickers { get; set; }
}

public class StickerItem
{
    public int id { get; set; }
}

public class LessonReport
{
    public LessonReportData data { get; set; }
}

public class LessonReportData
{
    /// <summary>
    /// The report's rank and totals, plus one list per skill: listening, speaking, reading and
    /// writing.
    /// </summary>
    public int rank { get; set; }
    public int totalWord { get; set; }
    public int totalSentence { get; set; }
    public List<SkillItem> listens { get; set; }
    public List<SkillItem> speaks { get; set; }
    public List<SkillItem> reads { get; set; }
    public List<SkillItem> writes { get; set; }
}

public class SkillItem
{
    public string content { get; set; }
    public float point { get; set; }
    public string mp3OfSystem { get; set; }
}

/// <summary>
/// The points of a part's steps, sent with ApiUpPoint: steps by step id.
/// </summary>
public class UpPoint
{
    public Dictionary<string, StepInfo> steps { get; set; }
}

public class StepInfo
{
    /// <summary>
    /// A step's point is an int. result holds one InfoPerRound per round, keyed by string, each
    /// with its content and int point.
    /// </summary>
    public int point { get; set; }
    public Dictionary<string, InfoPerRound> result { get; set; }
}

public class InfoPerRound
{
    public string content { get; set; }
    public int point { get; set; }
}

public class DeviceListData
{
    public List<DeviceItem> devices { get; set; }
}

public class DeviceItem
{
    /// <summary>
    /// Device fields use snake_case, unlike the camelCase used in the other classes.
    /// </summary>
    public string device_id { get; set; }
    public string device_model { get; set; }
}
