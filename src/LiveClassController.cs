using UnityEngine;

/// <summary>
/// The live classes panel; it shows the information page of one class at a time.
/// </summary>
public class LiveClassController : MonoBehaviour
{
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
}
