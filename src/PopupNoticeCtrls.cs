/*
 * Cycles a small notice showing a name picked at random from a fixed list, a random minutes-ago
 * count and a localized alert, replaying the "open" animation each time. Enabling the object
 * starts the first round after a short delay, and every round then schedules the next.
 */
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PopupNoticeCtrls : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtName = default;
    [SerializeField] private TextMeshProUGUI txtTime = default;
    [SerializeField] private TextMeshProUGUI txtAlert = default;

    [SerializeField] private Animator animator = default;
    List<string> listUserNameFake = new List<string>() { "Kiran Bale", "Oren Tasky", "Mila Fenwick", "Ezra Quill", "Sola Redmark", "Ivo Brandt", "Lena Ostrow", "Taro Wilde", "Nadia Crell" };

    private int minutesAgo, indexRandomUserName;

    private void OnEnable()
    {
        StartCoroutine(OpenNoticeFirst());
    }

    IEnumerator OpenNoticeFirst()
    {
        // Random.Range with ints excludes the upper bound, so this first wait is 1 to 5 whole
        // seconds.
        yield return new WaitForSeconds(Random.Range(1, 6));
        StartCoroutine(OpenNotice());
    }

    IEnumerator OpenNotice()
    {
        // minutesAgo is 0 to 9, and the name index can reach every entry of the list.
        minutesAgo = Random.Range(0, 10);
        indexRandomUserName = Random.Range(0, listUserNameFake.Count);

        txtTime.text = minutesAgo + " " + LeanLocalization.GetTranslationText("optimizeIAP/minutesAgo");
        txtName.text = listUserNameFake[indexRandomUserName];
        txtAlert.text = LeanLocalization.GetTranslationText("optimizeIAP/registered");
        animator.Play("open");
        // Waits 6 to 10 seconds (5 plus 1–5) and then starts the next round as a new coroutine;
        // the loop has no exit and stops only when the object is disabled, which ends its
        // coroutines.
        yield return new WaitForSeconds(5 + Random.Range(1, 6));


        StartCoroutine(OpenNotice());
    }
}
