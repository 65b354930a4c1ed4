using UnityEngine;

/// <summary>
/// The parent gate ("bố mẹ") in front of the parent area.
/// </summary>
public class PanelBoMe : MonoBehaviour
{
    /// <summary>
    /// Which page of the parent area to open once the gate is passed (1: order page, 2: learning
    /// results, 10: from a locked lesson).
    /// </summary>
    public int indexChild;
}
