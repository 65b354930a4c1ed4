using UnityEngine;

/// <summary>
/// Popup inviting a VIP user to the live class that is about to start or running.
/// </summary>
public class PopupJoinLiveClassNow : MonoBehaviour
{
    /// <summary>
    /// True once the user has answered the popup in this run, so Home does not show it again.
    /// </summary>
    public static bool interaction;
}
