using System.Collections.Generic;
using UnityEngine;

namespace MiniGameFrameWork
{
    /// <summary>
    /// A draggable object of a mini game: the places it may be dropped on.
    /// </summary>
    public class DragInteraction : MonoBehaviour
    {
        /// <summary>The drop places that count as correct; the guiding hand points at the first shown one.</summary>
        public List<GameObject> CorrectObjects = new List<GameObject>();
    }
}
