using UnityEngine;

namespace RacingGame
{
    /// <summary>
    /// The racing game, an extra game loaded from its pack ("GameExtra"); its end ends the whole part. It keeps what ExtraGame holds.
    /// </summary>
    public class GameManager : ExtraGame
    {
        public void SetBundleData(AssetBundle bundle)
        {
            mBundle = bundle;
        }
    }
}
