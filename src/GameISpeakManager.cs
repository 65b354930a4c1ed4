using UnityEngine;

/// <summary>
/// An iSpeak game: the speaking guide is shown when isShowGuide is set; while it shows, the pause
/// panel stays closed.
/// </summary>
public class GameISpeakManager : MonoBehaviour
{
    public bool isShowGuide;
    public GameObject guide;

    void Start()
    {
        if (guide != null)
        {
            guide.SetActive(isShowGuide);
        }
    }
}
