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
}
