using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spinner shown while the app waits for the server; one object kept across scenes.
/// </summary>
public static class WaitingCycle
{
    private static GameObject cycle;

    public static void WaitingForResponse(object arg)
    {
        if (cycle == null)
        {
            cycle = new GameObject("WaitingCycle", typeof(RectTransform), typeof(Image));
            cycle.GetComponent<Image>().sprite = Resources.Load<Sprite>("loading");
            Object.DontDestroyOnLoad(cycle);
        }
        cycle.SetActive(true);
    }

    public static void HideCycle()
    {
        if (cycle != null)
        {
            cycle.SetActive(false);
        }
    }
}
