using System;
using UnityEngine;

namespace StoryGame
{
    /// <summary>
    /// A level-3 story, loaded from its pack ("StoryGameCtrl"). It keeps its pack, its step id, the
    /// speech recogniser and the Game scene's callbacks, and whether the part is paused.
    /// </summary>
    public class StoryCtrl : MonoBehaviour
    {
        public CustomSpeechRecognizer customSpeechRecognizer;
        public AssetBundle mBundle;
        public int mGameId;
        public bool mIsPaused;
        public Action<int> mEndGameCallback;
        public Action<int, int, string, int> mUpPointHandler;
        public Action<int, int> mUpFinalPointHandler;

        public void AssignBundle(AssetBundle bundle)
        {
            mBundle = bundle;
        }

        public void SetGameID(int id)
        {
            mGameId = id;
        }

        public void RegisterEndgame(Action<int> cb)
        {
            mEndGameCallback = cb;
        }

        public void RegisterUpPointHandler(Action<int, int, string, int> cb)
        {
            mUpPointHandler = cb;
        }

        public void RegisterUpFinalPointHandler(Action<int, int> cb)
        {
            mUpFinalPointHandler = cb;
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
