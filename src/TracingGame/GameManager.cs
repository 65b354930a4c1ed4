using System;
using UnityEngine;

namespace TracingGame
{
    /// <summary>
    /// The tracing game, an extra game loaded from its pack ("TracingGame"); its end ends its step. It keeps its pack, its step id and the Game scene's callbacks.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public AssetBundle mBundle;
        public int mGameId;
        public Action<int> mEndGameCallback;
        public Action<int, int, string, int> mUpPointHandler;
        public Action<int, int> mUpFinalPointHandler;

        public void SetBundleData(AssetBundle bundle)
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
    }
}
