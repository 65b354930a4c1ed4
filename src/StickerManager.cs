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

    /// <summary>
    /// The sticker topic with this id from the list Home fetched, or null.
    /// </summary>
    public StickerTopic GetTopic(int idTopic)
    {
        if (APIRequest.instance.dataListStickerTopic == null)
        {
            return null;
        }
        return APIRequest.instance.dataListStickerTopic.Find(t => t.id == idTopic);
    }
}
