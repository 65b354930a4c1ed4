/*
 * Makes the object pulse while it is enabled, with two coroutines starting each other from tween
 * completion callbacks. Scale moves between 0.92 and 1.02 in 0.8-second steps, and the loop stops
 * once the object is inactive.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class EffectLeson : MonoBehaviour
{
    void OnEnable()
    {
        transform.DOScale(new Vector3(0.92f, 0.92f, 1f), 0f);
        GetComponent<UniformModifier>().Radius = 36;
        StartCoroutine(zoomOut());
    }

    IEnumerator zoomOut()
    {
        // Radius drops 0.75 every 0.05 seconds during the tween: about 16 steps, or roughly 12
        // units per phase.
        Tween _zoom = transform.DOScale(new Vector3(1.02f, 1.02f, 1f), 0.8f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(zoomIn());
            }
        });
        while (_zoom.IsActive())
        {
            GetComponent<UniformModifier>().Radius -= 0.75f;
            yield return new WaitForSeconds(0.05f);
        }
    }

    IEnumerator zoomIn()
    {
        Tween _zoom = transform.DOScale(new Vector3(0.92f, 0.92f, 1f), 0.8f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(zoomOut());
            }
        });
        while (_zoom.IsActive())
        {
            GetComponent<UniformModifier>().Radius += 0.75f;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
