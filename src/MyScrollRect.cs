using UnityEngine.UI;

/// <summary>
/// The app's own scroll view; ControlScrollByArrow moves it ten times slower than a ScrollRect.
/// </summary>
public class MyScrollRect : ScrollRect
{
}
