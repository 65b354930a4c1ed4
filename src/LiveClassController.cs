using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The live classes panel; it shows the information page of one class at a time. In the Game scene it
/// stands instead of the first step of a live-class part.
/// </summary>
public class LiveClassController : MonoBehaviour
{
    /// <summary>The score of the last step played in a live class (live-class scores are not uploaded).</summary>
    public static int scroreLiveClass;

    public GameObject[] listInfoLiveClass;

    /// <summary>
    /// Shows the information page of class type (an index of listInfoLiveClass).
    /// </summary>
    public void OnClickListInfoLiveClass(int type)
    {
        for (int i = 0; i < listInfoLiveClass.Length; i++)
        {
            listInfoLiveClass[i].SetActive(i == type);
        }
    }

    /// <summary>
    /// Closes the panel; in the Game scene this leaves the part, back to Home.
    /// </summary>
    public void OnClickBackLiveClass()
    {
        gameObject.SetActive(false);
        if (gameObject.scene.name == "Game" && HomeManager.instance != null)
        {
            HomeManager.instance.PanelHome.SetActive(true);
            SceneManager.UnloadSceneAsync("Game");
        }
    }
}
