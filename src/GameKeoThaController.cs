using UnityEngine;

/// <summary>
/// The drag-and-drop game; the Game scene sets its step id.
/// </summary>
public class GameKeoThaController : MonoBehaviour
{
    public int gameId;
}
