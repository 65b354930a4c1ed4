/*
 * Warning popup placed under a PanelPartCtrl. On start it turns the parent's auto-show off and
 * pauses background music; on destroy it stops sound effects and resumes the music.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPopUpCanhBaoHocTap : MonoBehaviour
{
    void Start()
    {
        GetComponentInParent<PanelPartCtrl>().SetValueAutoShowWarningKQHT(false);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    public void OnClickRoiDi()
    {
        HomeManager.instance.OnClickBackPart(false);
    }

    public void DestroyObject()
    {
        HomeManager.instance.ChangeValueShowWarningKQHT(false);
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
    }
}
