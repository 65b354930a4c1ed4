namespace StoryGame
{
    /// <summary>Which side of a story page is shown.</summary>
    public enum ePageStage
    {
        ePage_front,
        ePage_back
    }

    /// <summary>Which way a story page turns.</summary>
    public enum ePageTransition
    {
        ePage_Next,
        ePage_Previous
    }
}
