namespace MiniGameFrameWork
{
    /// <summary>
    /// How a mini game scores: the share of correct answers (choose), or the mean of the per-turn
    /// scores (drag, find object).
    /// </summary>
    public enum eGameScoreType
    {
        GAME_RULE_NONE,
        GAME_RULE_CHOOSE_CORRECT_OBJ,
        GAME_SCORE_DRAG,
        GAME_SCORE_FIND_OBJECT
    }
}
