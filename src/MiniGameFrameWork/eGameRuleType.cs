namespace MiniGameFrameWork
{
    /// <summary>
    /// When a mini game ends: choose and pairing games after their last turn, the others once enough
    /// answers are correct.
    /// </summary>
    public enum eGameRuleType
    {
        GAME_RULE_NONE,
        GAME_RULE_CHOOSE_CORRECT_OBJ,
        GAME_RULE_PAIRING
    }
}
