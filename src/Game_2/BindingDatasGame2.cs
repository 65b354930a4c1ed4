using UnityEngine;

namespace Game_2
{
    /// <summary>
    /// The speech game; the Game scene sets its step id.
    /// </summary>
    public class BindingDatasGame2 : MonoBehaviour
    {
        public int gameID;
    }
}
