using UnityEngine;

/// <summary>
/// The parent area: the VIP order page ("đăng ký mua") and the learning results ("kết quả học
/// tập"), one shown at a time.
/// </summary>
public class PanelAccountDetail : MonoBehaviour
{
    public GameObject panelDangKyMua;
    public GameObject panelKetQuaHocTap;

    /// <summary>
    /// Shows the order page; chanel names where it was opened from.
    /// </summary>
    public void OnClickDangKyMua(bool isBackHome, string chanel)
    {
        Debug.Log("Order page opened from " + chanel + (isBackHome ? ", back to the map" : ""));
        panelKetQuaHocTap.SetActive(false);
        panelDangKyMua.SetActive(true);
    }

    public void OnClickKetQuaHocTap()
    {
        panelDangKyMua.SetActive(false);
        panelKetQuaHocTap.SetActive(true);
    }
}
