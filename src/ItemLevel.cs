using UnityEngine;
using TMPro;

public class ItemLevel : MonoBehaviour
{
    public TMP_Text textTitle;
    public TMP_Text textContent;
    public void OnClickItemLevel()
    {
        // The item's order among its siblings is its unit's order; unitIndex gives that unit's bus
        // among the map's children, which also hold the activity kiosks.
        int indexSession = HomeManager.instance.unitIndex[transform.GetSiblingIndex()];
        //Chọn bài Phiên
        AppConfig.GetInstance().indexSessionSelected = indexSession;

        HomeManager.instance.OnClickLessonInLevelDetail(indexSession);


    }
}
