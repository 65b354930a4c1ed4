namespace MiniGameFrameWork
{
    /// <summary>
    /// A drag action of the player, passed on to the game's characters.
    /// </summary>
    public enum eDragAction
    {
        DRAG_END
    }
}
