using UnityEngine;

/// <summary>
/// The star rating shown after a part ("PartRating" scene).
/// </summary>
public class AnimtionStarRatingPart : MonoBehaviour
{
    /// <summary>
    /// Stars earned, 1 to 3; set before the scene loads.
    /// </summary>
    public static int NumberStar;

    /// <summary>
    /// The three stars; the first NumberStar of them show.
    /// </summary>
    public GameObject[] stars;

    void Start()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < NumberStar);
        }
    }
}
