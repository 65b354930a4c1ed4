namespace MiniGameFrameWork
{
    /// <summary>
    /// What an AnimTransformAttribute tweens on its object: the local position, scale or rotation.
    /// </summary>
    public enum eTrasformType
    {
        MOVE,
        SCALE,
        ROTATE
    }
}
