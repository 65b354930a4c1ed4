using UnityEngine;

/// <summary>
/// The select game; the Game scene sets its step id.
/// </summary>
public class BindingDatasGame12 : MonoBehaviour
{
    public int gameID;
}
