using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notice popup ("thông báo"); the caller turns on one of its two faces: popUp1, a message in
/// textPopUp1, or popUp2, the offer to unlock lessons.
/// </summary>
public class PanelPopUpThongBaoUnLock : MonoBehaviour
{
    public GameObject popUp1;
    public GameObject popUp2;
    public Text textPopUp1;

    /// <summary>
    /// The close button: the popup is removed.
    /// </summary>
    public void OnClickClose()
    {
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }
}
