using UnityEngine;

namespace StoryGame
{
    /// <summary>
    /// A level-3 story, loaded from its pack ("StoryGameCtrl"). It keeps its pack, its step id, the
    /// speech recogniser and the Game scene's callbacks, and whether the part is paused.
    /// </summary>
    public class StoryCtrl : ExtraGame
    {
        public CustomSpeechRecognizer customSpeechRecognizer;
        public bool mIsPaused;

        public void AssignBundle(AssetBundle bundle)
        {
            mBundle = bundle;
        }

        public void OnPauseGame()
        {
            mIsPaused = true;
        }

        public void OnResumeGame()
        {
            mIsPaused = false;
        }
    }
}
