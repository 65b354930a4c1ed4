using UnityEngine;

/// <summary>
/// The tracing game; the Game scene sets its step id.
/// </summary>
public class Game2NewController : MonoBehaviour
{
    public int gameId;
}
