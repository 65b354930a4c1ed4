using UnityEngine;

/// <summary>
/// Whether the device has a network connection at all (not whether the server answers).
/// </summary>
public static class CheckInternetConnection
{
    public static bool CheckConnectionNow()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
