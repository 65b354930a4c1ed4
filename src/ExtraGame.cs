using System;
using UnityEngine;

/// <summary>
/// What the Game scene hands a game loaded from a pack (racing, tracing, story): its pack, its step
/// id and the callbacks for its end and its points.
/// </summary>
public class ExtraGame : MonoBehaviour
{
    public AssetBundle mBundle;
    public int mGameId;
    public Action<int> mEndGameCallback;
    public Action<int, int, string, int> mUpPointHandler;
    public Action<int, int> mUpFinalPointHandler;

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

    /// <summary>Lets the pack go with its game, so the game can be loaded from it again.</summary>
    void OnDestroy()
    {
        if (mBundle != null)
        {
            mBundle.Unload(false);
        }
    }
}
