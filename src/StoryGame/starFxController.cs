using UnityEngine;

namespace StoryGame
{
    /// <summary>
    /// The star effect of a reading turn: shows the first ea of its child stars (0 to 3).
    /// </summary>
    public class starFxController : MonoBehaviour
    {
        public int ea;

        public void Awake()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i < ea);
            }
        }
    }
}
