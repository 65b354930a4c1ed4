namespace MiniGameFrameWork
{
    /// <summary>
    /// How the guiding hand points at the answer when the child waits too long.
    /// </summary>
    public enum eGuildingRuleType
    {
        GAME_RULE_NONE,
        GULDING_TRUEFAIL_DRAG,
        GULDING_OTHER_TAP,
        GULDING_TRUEFAIL_TAP,
        GULDING_OTHER_DRAG,
        GULDING_MULTIPLEDRAG,
        GUIDING_DRAG_DRAWING,
        GULDING_PAIRING_TAG
    }
}
