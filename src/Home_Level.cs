/*
 * Saves the button's id under LevelId and levelId as text under TextLevel in PlayerPrefs, then has
 * HomeManager reload the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class Home_Level : MonoBehaviour
{
    public int id;
    public Text txtNameLevel;
    public int levelId;
    public TMP_Text numberVoca, numberSten, numberVocaInDetail, numberStenInDetail;
    public void OnClickButtonLevel()
    {
        PlayerPrefs.SetInt("LevelId", id);
        PlayerPrefs.SetString("TextLevel", levelId.ToString());
        HomeManager.instance.LoadSceneHome();

    }
}
