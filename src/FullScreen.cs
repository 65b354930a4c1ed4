using UnityEngine;

/// <summary>
/// Turns the screen between the landscape map and the portrait parent area.
/// </summary>
public class FullScreen : MonoBehaviour
{
    /// <summary>
    /// Short side over long side of the screen, e.g. 0.5625 for 16:9; above 0.6 (tablet-like) the
    /// report panels fit the height.
    /// </summary>
    public float ratioPotaint;

    private void Awake()
    {
        UpdateRatio();
    }

    /// <summary>
    /// Landscape (left) when true, portrait when false.
    /// </summary>
    public void ShowLandScapeLeft(bool isLandscape)
    {
        Screen.orientation = isLandscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        UpdateRatio();
        Debug.Log("[Screen] " + Screen.orientation);
    }

    private void UpdateRatio()
    {
        ratioPotaint = (float)Mathf.Min(Screen.width, Screen.height) / Mathf.Max(Screen.width, Screen.height);
    }
}
