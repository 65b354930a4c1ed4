/*
 * Level panel that switches between a detail view and a list of levels, and copies labels from the
 * level buttons into its own text fields. setValue reads, for each of the first five buttons, the
 * text under child 3 into lvBaihat and the text under child 2 into lvTuvung. Both arrays and
 * listbuttonLevel therefore need at least five entries. Enabling the panel always resets it to the
 * detail view.
 */
using TMPro;
using UnityEngine;

public class PanelLevel : MonoBehaviour
{
    public GameObject PanelLevelDetail;
    public GameObject PanelListLevel;
    public GameObject[] listbuttonLevel;
    public TMP_Text[] lvBaihat;
    public TMP_Text[] lvTuvung;
    public TMP_Text[] lvPercent;

    void Start()
    {
        setValue();   
    }

    private void setValue()
    {
        lvBaihat[0].text = listbuttonLevel[0].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;
        lvBaihat[1].text = listbuttonLevel[1].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;
        lvBaihat[2].text = listbuttonLevel[2].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;
        lvBaihat[3].text = listbuttonLevel[3].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;
        lvBaihat[4].text = listbuttonLevel[4].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;

        lvTuvung[0].text = listbuttonLevel[0].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
        lvTuvung[1].text = listbuttonLevel[1].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
        lvTuvung[2].text = listbuttonLevel[2].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
        lvTuvung[3].text = listbuttonLevel[3].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
        lvTuvung[4].text = listbuttonLevel[4].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
    }

    /// <summary>
    /// Escape from the detail view runs OnclickBack, which refreshes the labels before making the
    /// same HomeManager call used from the list view.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PanelLevelDetail.activeSelf)
            {
                OnclickBack();
            }
            else
                HomeManager.instance.OnClickBackLevel();
        }
    }

    void OnEnable()
    {
        Debug.Log("aaa");
        PanelLevelDetail.SetActive(true);
        setValue();
        PanelListLevel.SetActive(false);
    }

    public void OnclickDoiTuongHoc()
    {
        setValue();
        PanelLevelDetail.SetActive(false);
        PanelListLevel.SetActive(true);
    }
    public void OnclickBack()
    {
        setValue();
        HomeManager.instance.OnClickBackLevel();
    }
}
