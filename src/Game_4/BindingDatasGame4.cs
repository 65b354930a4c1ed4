using UnityEngine;

namespace Game_4
{
    /// <summary>
    /// The free game; the Game scene sets its step id.
    /// </summary>
    public class BindingDatasGame4 : MonoBehaviour
    {
        public int gameID;
    }
}
