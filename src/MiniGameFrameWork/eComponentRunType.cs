namespace MiniGameFrameWork
{
    /// <summary>
    /// A moment of the game at which an ActionSequence can be asked to run.
    /// </summary>
    public enum eComponentRunType
    {
        /// <summary>The question is asked again after the player has waited.</summary>
        GAMEPLAY_SHOW_QUESTION
    }
}
