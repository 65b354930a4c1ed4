// Stand-in of the Unity UI Extensions plug-in (UnityEngine.UI.Extensions): HorizontalScrollSnap keeps the
// current page of a horizontal ScrollRect; changing page moves the scroll position at once (the
// plug-in's eased scroll is not drawn here).
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int CurrentPage { get; private set; }

        /// <summary>Goes to a page (0-based); a page outside the ScrollRect's content is ignored.</summary>
        public void ChangePage(int page)
        {
            var scroll = GetComponent<ScrollRect>();
            int pages = scroll != null && scroll.content != null ? scroll.content.childCount : -1;
            if (page < 0 || (pages >= 0 && page >= pages)) return;
            CurrentPage = page;
            if (pages > 0) scroll.horizontalNormalizedPosition = pages > 1 ? (float)page / (pages - 1) : 0;
        }
    }
}
