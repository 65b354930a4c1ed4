namespace MiniGameFrameWork
{
    /// <summary>
    /// How a looping AnimTransformAttribute repeats: from the start again, or back and forth.
    /// </summary>
    public enum eAnimTransformLoopType
    {
        Restart,
        Yoyo
    }
}
