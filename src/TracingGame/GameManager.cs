using UnityEngine;

namespace TracingGame
{
    /// <summary>
    /// The tracing game, an extra game loaded from its pack ("TracingGame"); its end ends its step. It keeps what ExtraGame holds.
    /// </summary>
    public class GameManager : ExtraGame
    {
        public void SetBundleData(AssetBundle bundle)
        {
            mBundle = bundle;
        }
    }
}
