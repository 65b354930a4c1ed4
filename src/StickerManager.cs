/// <summary>
/// Sticker state shared between scenes.
/// </summary>
public class StickerManager
{
    public static StickerManager Instance = new StickerManager();

    /// <summary>
    /// True when a Babi call has just unlocked a sticker; Home then shows the new sticker once.
    /// </summary>
    public bool mIsUnlockStickerFromBabiCall;
}
