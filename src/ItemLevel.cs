using UnityEngine;
using TMPro;

public class ItemLevel : MonoBehaviour
{
    public TMP_Text textTitle;
    public TMP_Text textContent;
    public void OnClickItemLevel()
    {
        // The item's order among its siblings serves as the session index, so changing the child
        // order changes which session opens.
        int indexSession = transform.GetSiblingIndex();
        //Chọn bài Phiên
        AppConfig.GetInstance().indexSessionSelected = indexSession;

        HomeManager.instance.OnClickLessonInLevelDetail(indexSession);


    }
}
