/// <summary>
/// Static resource names: the folder paths join rootFolder with a subfolder, so bgFolder becomes
/// "midAutumnEvent/BG"; the other fields hold bare asset names. The joined paths are computed once,
/// when the type initializes, so changing rootFolder afterwards does not update them. rootFolder
/// must stay declared above them, because static initializers run in textual order.
/// </summary>
public class ResourcesLocation
{
    public static string rootFolder = "midAutumnEvent";

    public static string bgFolder = string.Format("{0}/{1}", rootFolder, "BG");
    public static string btnFolder = string.Format("{0}/{1}", rootFolder, "button");
    public static string carFolder = string.Format("{0}/{1}", rootFolder, "car");
    //BACKGROUND
    public static string bg_Home_long = "Home_BG_long";

    public static string bg_Lesson = "BG_Lesson_Loading";
    public static string bg_Sticker = "BG_Stiker";
    public static string bg_Get_Sticker = "BG_get_Stiker";
    public static string bg_Liveclass_List = "BG_Live_Class_1";
    public static string bg_Liveclass_Detail = "11";

    //BUTTON AND ANOTHER ICON
    public static string car_size_3 = "car_3";

    public static string car_size_4 = "car_4";
    public static string car_size_5 = "car_5";
    public static string car_activity = "kiosk_body";

    public static string icon_infomation_normal = "3";
    public static string icon_infomation_vip = "3_vip";
    public static string icon_sticker = "box sticker home";
    public static string icon_report = "1";
    public static string icon_level = "2";
    public static string icon_liveclass_btn_back = "button back";

    //Music
    public static string music_bg = string.Format("{0}/{1}", rootFolder, "theme_bg_music");
}
