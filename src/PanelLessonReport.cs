/*
 * Fills the lesson report panel once, in Start, from the report and home data already held by
 * APIRequest.instance and the running totals on HomeManager.instance. It shows the avatar, the day
 * count since sign-up, an overall star row with praise text, word and sentence counts, and level
 * progress. It then builds one block for each skill (listen, speak, read, write) that has
 * attempts. Each block groups attempts by content, truncates each content's mean, lists those
 * rows, averages them into a skill score, adds that score to HomeManager and lights one to five
 * stars. The other methods handle buttons, mouse-wheel scrolling and loading the avatar.
 */
using Lean.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelLessonReport : MonoBehaviour
{
    /// <summary>
    /// Skill sections, each switched on only when the report has at least one attempt for that
    /// skill; speaking rows are parented directly under Speaking.
    /// </summary>
    public GameObject Listen;
    public GameObject Speaking;
    public GameObject Writing;
    public GameObject Reading;

    /// <summary>
    /// Containers for the listen, write and read rows, which all use the LineListenReport prefab.
    /// </summary>
    public GameObject ListenParent;
    public GameObject WriteParent;
    public GameObject ReadParent;

    /// <summary>
    /// Three overall stars, lit according to HomeManager.instance.numberStarPartReport.
    /// </summary>
    public GameObject[] listStar;

    public Text textTitleLesson;    
    public Text textKhen;
    public Text textNumberTuVung;
    public Text textNumberMauCau;
    public Text textNumberSoSanh;
    public Text textDaHoc;
    public Text textLevel;
    public Text textNgayHoc;

    /// <summary>
    /// Row prefabs: child 0 shows the content and child 1 its score; speaking rows also carry a
    /// ButtonPhatAmChuan on child 3.
    /// </summary>
    public GameObject LineListenReport;
    public GameObject LineSpeakReport;

    /// <summary>
    /// Its first child holds the ProceduralImage whose fillAmount shows learned words over the
    /// level's vocabulary.
    /// </summary>
    public GameObject sliderHoc;

    /// <summary>
    /// Five stars per skill. Start only switches the first N on and never switches any off.
    /// </summary>
    public GameObject[] listStarListen;
    public GameObject[] listStarSpeak;
    public GameObject[] listStarWrite;
    public GameObject[] listStarRead;

    public GameObject imgAvarta;
    public ScrollRect scrRect;
    /// <summary>
    /// Child 0 is shown when vipDay is above zero and child 1 otherwise; Drag and Drop hide and
    /// show the whole button.
    /// </summary>
    public GameObject btnKhoeNgay;
    public GameObject BottomBanGiaoVu;
    /// <summary>
    /// Vietnamese-only labels, hidden together with BottomBanGiaoVu when the current language is
    /// anything else.
    /// </summary>
    public GameObject textListenVn;
    public GameObject textSpeakingVn;
    public GameObject textWritingVn;
    public GameObject textReadingVn;

    
    private void Start()
    {
        // Uses the first user in userInfo. LoadImage sets imgAvarta after the download finishes,
        // which is after Start has returned.
        StartCoroutine(LoadImage(APIRequest.instance.userInfo.users[0].avatar, imgAvarta));

        // The day count is inclusive: an account created earlier today gives Days 0 and shows 1,
        // and one created 30 hours ago gives Days 1 and shows 2.
        DateTime theDate = Convert.ToDateTime(APIRequest.instance.userInfo.users[0].created_at);
        System.TimeSpan day = DateTime.Now - theDate;

        int songay = day.Days;

        textNgayHoc.text = LeanLocalization.GetTranslationText("lessonReport/numberOfDays") + " " + (songay + 1).ToString();
        SoundManager.instance.PlayFxSound(SoundManager.instance.XEM_KQHT);

        if (!LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            BottomBanGiaoVu.SetActive(false);
            textListenVn.SetActive(false);
            textSpeakingVn.SetActive(false);
            textWritingVn.SetActive(false);
            textReadingVn.SetActive(false);
        }

        if (HomeManager.vipDay > 0)
        {
            btnKhoeNgay.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            btnKhoeNgay.transform.GetChild(1).gameObject.SetActive(true);
        }   

        textTitleLesson.text = HomeManager.instance.NameLesson.text;
        // Everything below needs the report data. With null data, only the title, avatar, day
        // count and button states above are set.
        if (APIRequest.instance.lessonReport.data != null)
        {
            // A rank of 0 is replaced by 28 for the praise text only; textNumberSoSanh below still
            // shows the raw rank followed by a percent sign.
            int Rank = APIRequest.instance.lessonReport.data.rank;
            if (Rank == 0)
            {
                Rank = 28;
            }
            // A value of 1 lights listStar[0] with the 3_star text and 2 lights two stars with the
            // 2_star text. Any other value, including 0 or 3, lights all three with the 1_star
            // text.
            if (HomeManager.instance.numberStarPartReport == 1)
            {
                listStar[0].SetActive(true);
                listStar[1].SetActive(false);
                listStar[2].SetActive(false);
                textKhen.text = LeanLocalization.GetTranslationText("lessonReport/3_star") + " " + Rank.ToString() + LeanLocalization.GetTranslationText("lessonReport/end_star");

            }
            else if (HomeManager.instance.numberStarPartReport == 2)
            {
                listStar[0].SetActive(true);
                listStar[1].SetActive(true);
                listStar[2].SetActive(false);
                textKhen.text = LeanLocalization.GetTranslationText("lessonReport/2_star") + " " + Rank.ToString() + LeanLocalization.GetTranslationText("lessonReport/end_star");

            }
            else
            {
                listStar[0].SetActive(true);
                listStar[1].SetActive(true);
                listStar[2].SetActive(true);
                textKhen.text = LeanLocalization.GetTranslationText("lessonReport/1_star") + " " + Rank.ToString() + LeanLocalization.GetTranslationText("lessonReport/end_star");

            }

            textNumberTuVung.text = APIRequest.instance.lessonReport.data.totalWord.ToString();

               textNumberMauCau.text = APIRequest.instance.lessonReport.data.totalSentence.ToString();

            textNumberSoSanh.text = APIRequest.instance.lessonReport.data.rank.ToString() + "%";

             // The saved TextLevel string is 1-based, so "3" gives index 2 into dataHome.data;
             // with nothing saved it defaults to "1" and index 0.
             int indexAPI = int.Parse(PlayerPrefs.GetString("TextLevel", "1")) - 1;

            // Totals grow only when this flag is set. This must run before textDaHoc and the
            // slider read totalWordLearned, so that both include this lesson.
            if (HomeManager.instance.isStartParUnlockNew)
            {
                //Cộng số điểm cho tổng số tự vựng đã đạt được 
                HomeManager.instance.totalWordLearned += APIRequest.instance.lessonReport.data.totalWord;
                HomeManager.instance.totalSentenceLearned += APIRequest.instance.lessonReport.data.totalSentence;
                HomeManager.instance.lessonFinished += 1;

            }
            textDaHoc.text = LeanLocalization.GetTranslationText("lessonReport/haveLearned") + " " +HomeManager.instance.totalWordLearned.ToString() + "/" +
             APIRequest.instance.dataHome.data[indexAPI].vocabulary + " " +  LeanLocalization.GetTranslationText("lessonReport/haveLearned_end") ;
            // The vocabulary is parsed as a float, so the division keeps its fraction: 150 learned
            // words against a vocabulary of "600" fills 0.25 of the slider.
            float percent = HomeManager.instance.totalWordLearned / (float.Parse(APIRequest.instance.dataHome.data[indexAPI].vocabulary));
            Debug.Log(percent);
            sliderHoc.transform.GetChild(0).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().fillAmount = percent;
            textLevel.text = "Level " + HomeManager.instance.TextLevel.text;



            // This block is the pattern repeated for speak, read and write: group points by
            // content, truncate each group's mean, add one row per content, then average the
            // truncated values.
            if (APIRequest.instance.lessonReport.data.listens.Count > 0)
            {
                Listen.SetActive(true);
                float pointChild = 0;
                Dictionary<string, List<float>> countPointListen = new Dictionary<string, List<float>>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.listens.Count; i++)
                {
                    List<float> countPoint = new List<float>();
                    // A content seen again keeps adding to the same list, so every attempt at that
                    // content counts toward its mean.
                    if (countPointListen.ContainsKey(APIRequest.instance.lessonReport.data.listens[i].content))
                    {
                        countPoint = countPointListen[APIRequest.instance.lessonReport.data.listens[i].content];
                        countPoint.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        countPointListen[APIRequest.instance.lessonReport.data.listens[i].content] = countPoint;
                    }
                    else
                    {
                        countPoint = new List<float>();
                        countPoint.Add(APIRequest.instance.lessonReport.data.listens[i].point);
                        countPointListen.Add(APIRequest.instance.lessonReport.data.listens[i].content, countPoint);

                    }
                }

                Dictionary<string, float> roundPoint = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> contentPoints in countPointListen)
                {
                    float pointSum = 0;
                    int round = 0;
                    for (int i = 0; i < contentPoints.Value.Count; i++)
                    {
                        pointSum += contentPoints.Value[i];
                    }

                    // The cast truncates toward zero: points 70 and 85 average 77.5, and 77 is
                    // stored.
                    round = (int)(pointSum / contentPoints.Value.Count);

                    roundPoint.Add(contentPoints.Key, round);
                }

                // pointChild sums the truncated per-content scores, so each content weighs the
                // same however many attempts it had.
                foreach (KeyValuePair<string, float> pair in roundPoint)
                {
                    GameObject itemListen = Instantiate(LineListenReport, ListenParent.transform);
                    Debug.Log("AA" + pointChild);
                    pointChild = pointChild + (pair.Value);
                    itemListen.transform.GetChild(0).GetComponent<Text>().text = pair.Key;
                    itemListen.transform.GetChild(1).GetComponent<Text>().text = pair.Value.ToString();
                }

                // Updates the container's layout within this frame, now that the rows have been
                // added.
                LayoutRebuilder.ForceRebuildLayoutImmediate(ListenParent.GetComponent<RectTransform>());

                // roundPoint has at least one entry here because listens.Count > 0, so the divisor
                // is never zero.
                float averageListenPoint = pointChild / roundPoint.Count;

                // Adds to HomeManager's running listen score rather than replacing it, so every
                // time this panel starts it adds again.
                HomeManager.instance.pointListen = HomeManager.instance.pointListen + averageListenPoint;
                Debug.Log("Point listen :" + averageListenPoint);

                // Bands of 20: below 20 lights one star, each further band lights one more, and 80
                // or above lights all five. An average of 65 lights four.
                if (averageListenPoint < 20)
                {
                    listStarListen[0].SetActive(true);
                }
                else if (averageListenPoint >= 20 && averageListenPoint < 40)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                }

                else if (averageListenPoint >= 40 && averageListenPoint < 60)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                }
                else if (averageListenPoint >= 60 && averageListenPoint < 80)
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                }
                else
                {
                    listStarListen[0].SetActive(true);
                    listStarListen[1].SetActive(true);
                    listStarListen[2].SetActive(true);
                    listStarListen[3].SetActive(true);
                    listStarListen[4].SetActive(true);
                }
            }

            // Same pattern as listening, plus one reference audio URL for each new content.
            if (APIRequest.instance.lessonReport.data.speaks.Count > 0)
            {
                Speaking.SetActive(true);
                float pointChildSpeak = 0;
                Dictionary<string, List<float>> countPointSpeak = new Dictionary<string, List<float>>();
                List<string> listUrlAudio = new List<string>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.speaks.Count; i++)
                {

                    List<float> countPoint = new List<float>();
                    if (countPointSpeak.ContainsKey(APIRequest.instance.lessonReport.data.speaks[i].content))
                    {
                        countPoint = countPointSpeak[APIRequest.instance.lessonReport.data.speaks[i].content];
                        countPoint.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        countPointSpeak[APIRequest.instance.lessonReport.data.speaks[i].content] = countPoint;
                    }
                    else
                    {
                        countPoint = new List<float>();
                        countPoint.Add(APIRequest.instance.lessonReport.data.speaks[i].point);
                        countPointSpeak.Add(APIRequest.instance.lessonReport.data.speaks[i].content, countPoint);
                        // Added only the first time a content appears, so listUrlAudio holds
                        // exactly one URL per dictionary key, in the order the keys were added.
                        listUrlAudio.Add(APIRequest.instance.lessonReport.data.speaks[i].mp3OfSystem);

                    }
                }

                Dictionary<string, float> roundPoint = new Dictionary<string, float>();
               
                        foreach (KeyValuePair<string, List<float>> contentPoints in countPointSpeak)
                {
                    

                    float pointSum = 0;
                    int round = 0;
                    for (int i = 0; i < contentPoints.Value.Count; i++)
                    {
                        pointSum += contentPoints.Value[i];
                    }

                    round = (int)(pointSum / contentPoints.Value.Count);

                    roundPoint.Add(contentPoints.Key, round);
                }

                int audioIndex = 0;
                // roundPoint keeps the order of countPointSpeak, so counter audioIndex picks the URL of
                // the first attempt for each content from listUrlAudio.
                foreach (KeyValuePair<string, float> pair in roundPoint)
                {
                    GameObject itemSpeak = Instantiate(LineSpeakReport, Speaking.transform);
                    Debug.Log("AA" + pointChildSpeak);
                    pointChildSpeak = pointChildSpeak + (pair.Value);
                    itemSpeak.transform.GetChild(0).GetComponent<Text>().text = pair.Key;
                    itemSpeak.transform.GetChild(1).GetComponent<Text>().text = pair.Value.ToString();

                    // The content text turns green only for scores above 60; a score of exactly 60
                    // keeps the prefab colour.
                    if (pair.Value > 60)
                        itemSpeak.transform.GetChild(0).GetComponent<Text>().color = new Color32(63, 212, 63, 255);

                    // Child 3's ButtonPhatAmChuan gets the URL taken from the first attempt at
                    // this content.
                    itemSpeak.transform.GetChild(3).GetComponent<ButtonPhatAmChuan>().urlAudio = listUrlAudio[audioIndex];
                    audioIndex++;
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(Speaking.GetComponent<RectTransform>());

                float averageSpeakPoint = pointChildSpeak / roundPoint.Count;

                // Adds to HomeManager's running speaking score.
                HomeManager.instance.pointSpeak = HomeManager.instance.pointSpeak + averageSpeakPoint;

                Debug.Log("Point Speak :" + averageSpeakPoint);

                if (averageSpeakPoint < 20)
                {
                    listStarSpeak[0].SetActive(true);
                }
                else if (averageSpeakPoint >= 20 && averageSpeakPoint < 40)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                }

                else if (averageSpeakPoint >= 40 && averageSpeakPoint < 60)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                }
                else if (averageSpeakPoint >= 60 && averageSpeakPoint < 80)
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                }
                else
                {
                    listStarSpeak[0].SetActive(true);
                    listStarSpeak[1].SetActive(true);
                    listStarSpeak[2].SetActive(true);
                    listStarSpeak[3].SetActive(true);
                    listStarSpeak[4].SetActive(true);
                }
            }

            // Same grouping and banding as listening; read rows reuse LineListenReport under
            // ReadParent.
            if (APIRequest.instance.lessonReport.data.reads.Count > 0)
            {
                Reading.SetActive(true);
                float pointChildRead = 0;
                Dictionary<string, List<float>> countPointRead = new Dictionary<string, List<float>>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.reads.Count; i++)
                {
                    List<float> countPoint = new List<float>();
                    if (countPointRead.ContainsKey(APIRequest.instance.lessonReport.data.reads[i].content))
                    {
                        countPoint = countPointRead[APIRequest.instance.lessonReport.data.reads[i].content];
                        countPoint.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                        countPointRead[APIRequest.instance.lessonReport.data.reads[i].content] = countPoint;
                    }
                    else
                    {
                        countPoint = new List<float>();
                        countPoint.Add(APIRequest.instance.lessonReport.data.reads[i].point);
                        countPointRead.Add(APIRequest.instance.lessonReport.data.reads[i].content, countPoint);

                    }
                }

                Dictionary<string, float> roundPoint = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> contentPoints in countPointRead)
                {
                    float pointSum = 0;
                    int round = 0;
                    for (int i = 0; i < contentPoints.Value.Count; i++)
                    {
                        pointSum += contentPoints.Value[i];
                    }

                    round = (int)(pointSum / contentPoints.Value.Count);

                    roundPoint.Add(contentPoints.Key, round);
                }

                foreach (KeyValuePair<string, float> pair in roundPoint)
                {
                    GameObject itemRead = Instantiate(LineListenReport, ReadParent.transform);
                    Debug.Log("AA" + pointChildRead);
                    pointChildRead = pointChildRead + (pair.Value);
                    itemRead.transform.GetChild(0).GetComponent<Text>().text = pair.Key;
                    itemRead.transform.GetChild(1).GetComponent<Text>().text = pair.Value.ToString();
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(ReadParent.GetComponent<RectTransform>());

                float averageReadPoint = pointChildRead / roundPoint.Count;

                // Adds to HomeManager's running reading score.
                HomeManager.instance.pointReads = HomeManager.instance.pointReads + averageReadPoint;

                Debug.Log("Point Read :" + averageReadPoint);

                if (averageReadPoint < 20)
                {
                    listStarRead[0].SetActive(true);
                }
                else if (averageReadPoint >= 20 && averageReadPoint < 40)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                }

                else if (averageReadPoint >= 40 && averageReadPoint < 60)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                }
                else if (averageReadPoint >= 60 && averageReadPoint < 80)
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                }
                else
                {
                    listStarRead[0].SetActive(true);
                    listStarRead[1].SetActive(true);
                    listStarRead[2].SetActive(true);
                    listStarRead[3].SetActive(true);
                    listStarRead[4].SetActive(true);
                }
            }

            // Same again for writing, with rows placed under WriteParent.
            if (APIRequest.instance.lessonReport.data.writes.Count > 0)
            {
                Writing.SetActive(true);
                float pointChildWrite = 0;
                Dictionary<string, List<float>> countPointWrite = new Dictionary<string, List<float>>();

                for (int i = 0; i < APIRequest.instance.lessonReport.data.writes.Count; i++)
                {

                    List<float> countPoint = new List<float>();
                    if (countPointWrite.ContainsKey(APIRequest.instance.lessonReport.data.writes[i].content))
                    {
                        countPoint = countPointWrite[APIRequest.instance.lessonReport.data.writes[i].content];
                        countPoint.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                        countPointWrite[APIRequest.instance.lessonReport.data.writes[i].content] = countPoint;
                    }
                    else
                    {
                        countPoint = new List<float>();
                        countPoint.Add(APIRequest.instance.lessonReport.data.writes[i].point);
                        countPointWrite.Add(APIRequest.instance.lessonReport.data.writes[i].content, countPoint);

                    }
                }

                Dictionary<string, float> roundPoint = new Dictionary<string, float>();

                foreach (KeyValuePair<string, List<float>> contentPoints in countPointWrite)
                {
                    float pointSum = 0;
                    int round = 0;
                    for (int i = 0; i < contentPoints.Value.Count; i++)
                    {
                        pointSum += contentPoints.Value[i];
                    }

                    round = (int)(pointSum / contentPoints.Value.Count);

                    roundPoint.Add(contentPoints.Key, round);
                }

                foreach (KeyValuePair<string, float> pair in roundPoint)
                {
                    GameObject itemWrite = Instantiate(LineListenReport, WriteParent.transform);
                    Debug.Log("AA" + pointChildWrite);
                    pointChildWrite = pointChildWrite + (pair.Value);
                    itemWrite.transform.GetChild(0).GetComponent<Text>().text = pair.Key;
                    itemWrite.transform.GetChild(1).GetComponent<Text>().text = pair.Value.ToString();
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(WriteParent.GetComponent<RectTransform>());

                float averageWritePoint = pointChildWrite / roundPoint.Count;

                // Adds to HomeManager's running writing score.
                HomeManager.instance.pointWrite = HomeManager.instance.pointWrite + averageWritePoint;

                Debug.Log("Point Wirite :" + averageWritePoint);

                if (averageWritePoint < 20)
                {
                    listStarWrite[0].SetActive(true);
                }
                else if (averageWritePoint >= 20 && averageWritePoint < 40)
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                }

                else if (averageWritePoint >= 40 && averageWritePoint < 60)
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                    listStarWrite[2].SetActive(true);
                }
                else if (averageWritePoint >= 60 && averageWritePoint < 80)
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                    listStarWrite[2].SetActive(true);
                    listStarWrite[3].SetActive(true);
                }
                else
                {
                    listStarWrite[0].SetActive(true);
                    listStarWrite[1].SetActive(true);
                    listStarWrite[2].SetActive(true);
                    listStarWrite[3].SetActive(true);
                    listStarWrite[4].SetActive(true);
                }
            }
        }
    }


    public void OnBackLessonReport()
    {
        HomeManager.instance.OnClickBackLessonReport(this.gameObject);

    }

    public void OnClickKetNoiGiaoVien()
    {
        HomeManager.instance.KetNoiGiaoVien();
    }

    public void OnClickKhoeNgay()
    {
        // The profile id falls back to -1 when none is saved, and that value still goes into the
        // link.
        string id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string idLesson = HomeManager.idLesson.ToString();

        // The analytics code joins the level, unit and lesson ids: level 1, unit 2 and lesson 5
        // give "L1U2B5".
        UsingFirebaseAnalytic.instance.LessonReportShare("L"+HomeManager.level+"U"+HomeManager.idUnit+"B"+ idLesson);

        string link = "";

        // Only Vietnamese gets lang=vi in the share link; every other language gets lang=en.
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            link = string.Format("https://app.lessonhub.example/lessonReport.html?profileid={0}&lessonid={1}&lang=vi", id, idLesson);
        } else
        {
            link = string.Format("https://app.lessonhub.example/lessonReport.html?profileid={0}&lessonid={1}&lang=en", id, idLesson);
        }


        Application.OpenURL(link);
    }

    public void OnClickBatDauKhoaHoc()
    {
        // Thai users are sent to an external page and skip the in-app flow.
        if (LeanLocalization.CurrentLanguage.Equals("Thai"))
        {
            Application.OpenURL("https://th.lessonhub.example/app");
            return;
        }

        // Records the banner source before the delayed HomeManager handler runs. The coroutine
        // runs on this panel, so destroying the panel stops it.
        APIRequest.source_banner = "report";
        StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1, "ClickReport", false));
    }

    private void Update()
    {
        // Each frame with wheel movement moves the scroll by a fixed 0.02 of the normalized range
        // in the wheel's direction, whatever the wheel speed.
        if(Input.mouseScrollDelta.y > 0)
        {
            scrRect.verticalNormalizedPosition += 0.02f;
        }
        if (Input.mouseScrollDelta.y < 0)
        {
            scrRect.verticalNormalizedPosition -= 0.02f;
        }
    }


    /// <summary>
    /// Null stays null, and a longer string gets only its first char upper-cased ("hello" becomes
    /// "Hello"). A one-char or empty string goes through ToUpper whole.
    /// </summary>
    public string FirstLetterToUpper(string str)
    {
        if (str == null)
            return null;
        if (str.Length > 1)
            return char.ToUpper(str[0]) + str.Substring(1);
        return str.ToUpper();
    }

    IEnumerator LoadImage(string urlImg, GameObject imageObject)
    {
        if (!urlImg.Contains(@"https://"))
            urlImg = LocalPathUtils.domain + urlImg;

        // The using block disposes the WWW request once the sprite has been built.
        using (WWW wwwImage = new WWW(urlImg))
        {
            yield return wwwImage;

            // The 1x1 texture is only a placeholder; LoadImageIntoTexture resizes it to the
            // downloaded image.
            Texture2D texTmp = new Texture2D(1, 1);

            wwwImage.LoadImageIntoTexture(texTmp);
            Debug.Log(urlImg);

            // The sprite covers the whole texture, with its pivot at the centre.
            var sp = Sprite.Create(texTmp, new Rect(0, 0, texTmp.width, texTmp.height), Vector2.one / 2);
            imageObject.GetComponent<Image>().sprite = sp;
            sp = null;
            texTmp = null;
        }
    }


    public void ControllerBtnKhoeNgay()
    {
    }

    /// <summary>
    /// Hides the share button while dragging; Drop shows it again.
    /// </summary>
    public void Drag()
    {
        btnKhoeNgay.gameObject.SetActive(false);
    }

    public void Drop()
    {
        btnKhoeNgay.gameObject.SetActive(true);
    }
}
