using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parent area: the learning results ("kết quả học tập"), the VIP order page ("đăng ký
/// mua") and the logged-in devices ("quản lý thiết bị"), each opened from its menu.
/// </summary>
public class PanelAccountDetail : MonoBehaviour
{
    /// <summary>The learning results page, a child of the parent area (off until opened).</summary>
    public GameObject panelKetQuaHocTap;
    public Text textSoBaiHoc;
    public Text textSoTuVung;
    public Text textSoMauCau;

    /// <summary>The VIP order page, a prefab (RegisterPanelCtrl) opened over the parent area.</summary>
    public GameObject PanelDangKyMuaPrefab;
    /// <summary>The devices list, a prefab (PanelQuanLyThietBi) opened over the parent area.</summary>
    public GameObject PanelQuanLyThietBiPrefab;

    private GameObject panelDangKyMua;

    /// <summary>
    /// Opens the order page; chanel names where it was opened from.
    /// </summary>
    public void OnClickDangKyMua(bool isBackHome, string chanel)
    {
        Debug.Log("Order page opened from " + chanel + (isBackHome ? ", back to the map" : ""));
        panelKetQuaHocTap.SetActive(false);
        // The page closes itself (RegisterPanelCtrl.OnQuit), so one is open at a time.
        if (panelDangKyMua == null)
        {
            panelDangKyMua = Instantiate(PanelDangKyMuaPrefab, transform);
            panelDangKyMua.GetComponent<RegisterPanelCtrl>().Init(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("RegisterABOptimizeIAP").StringValue);
        }
    }

    /// <summary>
    /// Shows the lessons finished and the words and sentences learned, as the lesson reports of
    /// this session counted them.
    /// </summary>
    public void OnClickKetQuaHocTap()
    {
        textSoBaiHoc.text = HomeManager.instance.lessonFinished.ToString();
        textSoTuVung.text = HomeManager.instance.totalWordLearned.ToString();
        textSoMauCau.text = HomeManager.instance.totalSentenceLearned.ToString();
        panelKetQuaHocTap.SetActive(true);
    }

    public void OnClickQuanLyThietBi()
    {
        Instantiate(PanelQuanLyThietBiPrefab, transform);
    }

    /// <summary>
    /// The back button: from the learning results back to the parent area's menu, from the menu
    /// back to the map.
    /// </summary>
    public void OnClickBack()
    {
        if (panelKetQuaHocTap.activeSelf)
        {
            panelKetQuaHocTap.SetActive(false);
            return;
        }
        HomeManager.instance.OnClickBackInfoParent();
    }
}
