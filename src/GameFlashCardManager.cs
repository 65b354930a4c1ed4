using UnityEngine;

/// <summary>
/// The flash-card game; the Game scene sets its step id.
/// </summary>
public class GameFlashCardManager : MonoBehaviour
{
    public int gameID;
}
