using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The child's sticker state on this device, kept in PlayerPrefs as JSON.
/// </summary>
[Serializable]
public class LocalStickerProfile
{
    private const string KEY_PROFILE = "LocalStickerProfile";

    public static LocalStickerProfile Instance = new LocalStickerProfile();

    /// <summary>
    /// True to open the next lesson by itself when the map loads; Home clears it when it does.
    /// </summary>
    public bool mIsEnterLastLession;

    /// <summary>
    /// The sticker last unlocked and not yet pinned in the sticker book (0 for none).
    /// </summary>
    public int mUnpinedSticker;

    /// <summary>
    /// Every sticker unlocked so far, by id.
    /// </summary>
    public List<int> mUnlockedStickers = new List<int>();

    public void LoadProfile()
    {
        if (PlayerPrefs.HasKey(KEY_PROFILE))
        {
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(KEY_PROFILE), this);
        }
    }

    public void SaveProfile()
    {
        PlayerPrefs.SetString(KEY_PROFILE, JsonUtility.ToJson(this));
    }

    /// <summary>
    /// Unlocks the sticker of the lesson just finished (the one last tapped on the map).
    /// </summary>
    public void DoUnlockSticker()
    {
        mUnpinedSticker = HomeManager.instance.idSticker;
        if (mUnpinedSticker > 0 && !mUnlockedStickers.Contains(mUnpinedSticker))
        {
            mUnlockedStickers.Add(mUnpinedSticker);
        }
        SaveProfile();
    }

    public bool IsUnlocked(int idSticker)
    {
        return mUnlockedStickers.Contains(idSticker);
    }
}
