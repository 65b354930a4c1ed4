namespace MiniGameFrameWork
{
    /// <summary>
    /// The states a mini game goes through: Init and Idle when it starts, Intro when its step is shown,
    /// GamePlay once the intro ends, Result when the last answer is in, Quit when the step ends.
    /// </summary>
    public enum GameState
    {
        State_None,
        State_Init,
        State_Idle,
        State_Intro,
        State_GamePlay,
        State_Result,
        State_Quit
    }
}
