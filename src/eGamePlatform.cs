/// <summary>
/// The kind of a game step: the number before the '.' of its platform_code ("7.1" is a video). Steps
/// without a pack file use the Game scene's prefab GameType[platform]; steps with a pack load from it
/// (100 and up are the extra games; other packed numbers, such as 8, are "MiniGame" packs).
/// </summary>
public enum eGamePlatform
{
    G_PLATFORM_PART_RATING = 0,
    G_PLATFORM_SPEECH = 1,
    G_PLATFORM_FREE = 2,
    G_PLATFORM_DRAG_N_DROP = 3,
    G_PLATFORM_ISPEAK = 4,
    G_PLATFORM_ISPEAK_LOAI2 = 5,
    /// <summary>Uses the prefab Resources "GameVietChuNew_Resource", not GameType.</summary>
    G_PLATFORM_NUMBER_DRAG_N_DROP = 6,
    G_PLATFORM_VIDEO = 7,
    G_PLATFORM_TRACING = 9,
    G_PLATFORM_SELECT = 10,
    G_PLATFORM_FLASH_CARD = 11,
    G_PLATFORM_DISCOVERY = 12,
    G_PLATFORM_STORY = 13,
    G_PLATFORM_EXTRA_RACING = 100,
    G_PLATFORM_STORY_LVL3 = 101,
    G_PLATFORM_EXTRA_TRACING = 102
}
