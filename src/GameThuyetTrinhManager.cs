using UnityEngine;

/// <summary>
/// The discovery (presentation) game; the Game scene sets its step id.
/// </summary>
public class GameThuyetTrinhManager : MonoBehaviour
{
    public int gameID;
}
