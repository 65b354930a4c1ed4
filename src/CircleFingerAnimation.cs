/*
 * On start, switches on the first three children one after another (after 0.4 s, then two 0.2 s
 * gaps) and loops each one scaling to full size while fading out over 1.375 s, so they pulse in a
 * staggered ripple. Each child needs a ProceduralImage component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.UI;

public class CircleFingerAnimation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(AnimationFinger());
    }

    IEnumerator AnimationFinger()
    {
        yield return new WaitForSeconds(0.4f);
        transform.GetChild(0).gameObject.SetActive(true);
        // SetLoops(-1) repeats forever, and each loop restarts from the starting scale and alpha.
        transform.GetChild(0).DOScale(Vector3.one, 1.375f).SetLoops(-1);
        transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0f, 1.375f).SetLoops(-1);

        yield return new WaitForSeconds(0.2f);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(1).DOScale(Vector3.one, 1.375f).SetLoops(-1);
        transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0f, 1.375f).SetLoops(-1);

        yield return new WaitForSeconds(0.2f);
        transform.GetChild(2).gameObject.SetActive(true);
        transform.GetChild(2).DOScale(Vector3.one, 1.375f).SetLoops(-1);
        transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0f, 1.375f).SetLoops(-1);
    }
}
