using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading panel of a game scene: a progress bar and its "Loading...N%" text.
/// </summary>
public class PanelLoading : MonoBehaviour
{
    public Slider _slider;
    public Text textLoading;
}
