using UnityEngine;

/// <summary>
/// The number drag-and-drop game (prefab Resources "GameVietChuNew_Resource"); the Game scene sets its step id.
/// </summary>
public class NumberController : MonoBehaviour
{
    public int gameId;
}
