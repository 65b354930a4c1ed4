using UnityEngine;

/// <summary>
/// The listening part of an iSpeak game; the Game scene sets its step id and its kind.
/// </summary>
public class GameSpeechController : MonoBehaviour
{
    public int gameId;

    /// <summary>True for the first kind of iSpeak game, false for the second.</summary>
    public bool ISpeakLoai1;
}
