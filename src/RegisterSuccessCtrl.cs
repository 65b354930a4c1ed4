using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Success screen. Closing it resumes the parent panel's video.
/// </summary>
public class RegisterSuccessCtrl : MonoBehaviour
{
    public TextMeshProUGUI mTextInfor;

    private RegisterPanelCtrl mParentPanle;

    // Start is called before the first frame update
    private void Start()
    {
    }

    public void OnEnter(RegisterPanelCtrl parrent)
    {
        mParentPanle = parrent;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        // The parent must have been set through OnEnter before closing, or the OnEnter call on it
        // fails.
        gameObject.SetActive(false);
        mParentPanle.OnEnter();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
