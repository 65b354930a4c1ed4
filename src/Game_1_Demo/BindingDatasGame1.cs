using UnityEngine;

namespace Game_1_Demo
{
    /// <summary>
    /// The part-rating game; the Game scene sets its step id.
    /// </summary>
    public class BindingDatasGame1 : MonoBehaviour
    {
        public int gameID;
    }
}
